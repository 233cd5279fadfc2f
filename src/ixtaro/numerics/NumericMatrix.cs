/*
 * Dense two-dimensional matrix of NumericValue entries, stored as data[row, col], supporting
 * scalar scaling, addition, matrix products and vector-times-matrix products, plus reading a
 * single row or column as a NumericVector. Width is the column count and Height the row count,
 * both read from the backing array, so they always match it. Addition and products check the
 * shapes through assert.equals before building the result.
 */
using jalrofen.system;
using jalrofen.utils;
using static jalrofen.system.Conditions;

namespace ixtaro.numerics;

internal class NumericMatrix
{
    public NumericValue[,] data;

    public int Width => data.GetLength(1);
    public int Height => data.GetLength(0);

    public NumericValue this[int row, int col]
    {
        get => data[row, col];
        set => data[row, col] = value;
    }

    public NumericMatrix(NumericValue[,] data)
    {
        this.data = data;
    }

    /// <summary>
    /// Each double becomes an approx value, so every entry carries a rounding error in proportion
    /// to its magnitude instead of being treated as exact.
    /// </summary>
    public NumericMatrix(double[,] data)
    {
        this.data = new NumericValue[data.GetLength(0), data.GetLength(1)];
        for (var i = 0; i < Height; i++)
        for (var j = 0; j < Width; j++)
            this.data[i, j] = NumericValue.approx(data[i, j]);
    }

    /// <summary>
    /// The arguments come as width then height, but the backing array is allocated as [Height,
    /// Width]; a matrix 3 wide and 2 high gets a 2 by 3 array.
    /// </summary>
    public NumericMatrix(int Width, int Height) : this(new NumericValue[Height, Width]) {}
    

    #region MATRIX AND VECTOR OPERATIONS
    public static NumericMatrix operator *(NumericValue b, NumericMatrix a)
    {
        var res = new NumericMatrix(a.Width, a.Height);
        for (int j = 0, n = res.Height; j < n; j++)
        for (int i = 0, m = res.Width; i < m; i++)
            res[j, i] = a[j, i] * b;
        return res;
    }

    public static NumericVector operator *(NumericVector v, NumericMatrix T)
    {
        assert.equals(v.Length, T.Height, "Vector length does not match Matrix height.", 0, "nm-mult1");
        // The vector is lifted to a 1 by n matrix and multiplied, and the single row of the result
        // is read back; a length-2 vector times a 2 by 3 matrix gives a length-3 vector.
        return (v.toRowMatrix() * T).ToRowVector(0);
    }

    public static NumericMatrix operator +(NumericMatrix a, NumericMatrix b)
    {
        assert.equals(a.Width, b.Width, "Expected {0} but found {1}{2}", 0, "nm-add");
        assert.equals(a.Height, b.Height, "Expected {0} but found {1}{2}", 0, "nm-add");
        var res = new NumericMatrix(b.Width, a.Height);

        for (var r = 0; r < res.Height; r++)
        for (var c = 0; c < res.Width; c++)
            res[r, c] = a[r, c] + b[r, c];

        return res;
    }

    public static NumericMatrix operator *(NumericMatrix a, NumericMatrix b)
    {
        assert.equals(a.Width, b.Height, "Invalid Matrix multiplication", 0, "nm-mult2");
        var res = new NumericMatrix(b.Width, a.Height);
        int height = res.Height, width = res.Width, total = a.Width;
        for (var i = 0; i < height; i++)
        for (var j = 0; j < width; j++)
        {
            // Starting from an exact zero keeps the accumulated error equal to that of the summed
            // products alone.
            var sum = NumericValue.pure(0);
            for (var k = 0; k < total; k++)
                sum += a[i, k] * b[k, j];
            res[i, j] = sum;
        }
        return res;
    } //Only works with compatible matrices

    #endregion

    #region Conversion methods

    public NumericVector ToColumnVector(int column)
    {
        var vector = NumericVector.ofSize(Height);
        for (var i = 0; i < Height; i++)
            vector[i] = this[i, column];
        return vector;
    }

    public NumericVector ToRowVector(int row)
    {
        var vector = NumericVector.ofSize(Width);
        for (var i = 0; i < Width; i++)
            vector[i] = this[row, i];
        return vector;
    }

    #endregion
}

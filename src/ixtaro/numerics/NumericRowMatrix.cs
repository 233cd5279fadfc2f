/*
 * Augmented linear system stored as NumericVector rows and solved by Gaussian elimination with
 * full pivoting. trySolve expects N rows of N+1 columns, the last holding the right-hand side. At
 * each step findMax picks the largest remaining coefficient, which is moved onto the diagonal by
 * swapping rows and columns, the pivot row is normalized and the column below is cleared. backward
 * then substitutes upward, and the shuffled permutation maps the results back to the original
 * unknowns.
 */
using System;
using System.Text;
using jalrofen.system;
using jalrofen.utils;
using static jalrofen.system.Conditions;

namespace ixtaro.numerics;

internal class NumericRowMatrix
{
    private readonly NumericVector[] Rows;
    public int Width { get; }

    public NumericValue this[int row, int column]
    {
        get => Rows[row][column];
        set => Rows[row][column] = value;
    }

    public NumericRowMatrix(NumericVector[] data)
    {
        Rows = data;
        if (data.Length == 0) return;
        Width = data[0].Length;
    }

    public NumericRowMatrix(int rows, int columns)
    {
        Rows = new NumericVector[rows];
        Width = columns;
        for (var i = 0; i < rows; i++)
            Rows[i] = NumericVector.ofSize(columns);
    }

    public NumericVector trySolve()
    {
        var height = Rows.Length;
        var width = Width - 1;
        
        assert.equals(height, width, "Matrix is not N by N+1", 0, "nrm-ts");
        var shuffled = new int[width];
        for (var i = 0; i < width; i++) shuffled[i] = i;

        for (var row = 0; row < height; row++)
        {
            var maxRes = findMax(row, width, height);
            // No coefficient above clean zero remains, so the system is singular within its error
            // bounds and null is returned.
            if (!maxRes.HasValue) return null;
            var max = maxRes.Value.Item2;
            MathUtils.swap(ref Rows[row], ref Rows[maxRes.Value.Item1]);
            // Columns are swapped in every row, reduced ones included, so all equations keep one
            // variable order; shuffled records it, e.g. swapping columns 0 and 2 gives [2, 1, 0].
            foreach (var r in Rows) (r[row], r[max]) = (r[max], r[row]);
            MathUtils.swap(ref shuffled[row], ref shuffled[max]);

            var a = Rows[row][row];
            // The pivot is set to an exact 1 instead of being divided by itself, which backward
            // relies on when it does not divide by the diagonal.
            Rows[row][row] = NumericsExtensions.pure(1);
            for (var i = row + 1; i < Rows[row].values.Length; i++)
                Rows[row].values[i] /= a;

            for (var i = row + 1; i < Rows.Length; i++)
            {
                var b = Rows[i][row];
                Rows[i][row] = NumericsExtensions.pure(0);

                for (var j = row + 1; j < Rows[i].values.Length; j++)
                    Rows[i].values[j] -= b * Rows[row].values[j];
            }
        }

        var unshuffled = NumericVector.ofValues(backward(Rows));
        var res = NumericVector.ofSize(unshuffled.Length);
        // Position i of the solved vector belongs to unknown shuffled[i]; with [2, 1, 0] the first
        // solved value is written to index 2.
        for (var i = 0; i < width; i++)
            res.values[shuffled[i]] = unshuffled.values[i];
        return res;
    }

    private NumericValue[] backward(NumericVector[] e)
    {
        if (e.Length == 0) return [];

        var height = e.Length;
        var width = e[0].Length;
        var res = new NumericValue[height];

        var sum = e[height - 1][width - 1] / e[height - 1][height - 1];
        res[height - 1] = sum;

        // Example: rows [1, 2 | 5] and [0, 1 | 1] give res[1] = 1, then res[0] = 5 - 2 * 1 = 3.
        for (var row = height - 2; row >= 0; row--)
        {
            var time = e[row][width - 1];
            for (var column = row + 1; height > column; column++)
                time -= e[row][column] * res[column];
            res[row] = time;
        }

        return res;
    }

    private (int, int)? findMax(in int r, in int width, in int height)
    {
        double max = 0;
        (int, int)? position = null;

        for (var row = r; row < height; row++)
        {
            NumericVector rowEquation = Rows[row];
            for (var column = r; column < width; column++)
            {
                var value = Math.Abs(rowEquation[column].cleanValue());
                // Because max starts at 0 and the test is strict, zero entries are never picked,
                // and position stays null when the whole block is zero.
                if (!(value > max)) continue;

                max = value;
                position = (row, column);
            }
        }

        return position;
    }

    public override string ToString()
    {
        var r = new StringBuilder();
        foreach (var row in Rows)
            r.AppendLine(row.ToString());
        return r.ToString();
    }
}

using System;

namespace jalrofen.vectors
{
    /// <summary>
    /// A dense matrix of doubles, indexed [row, column]. Vectors multiply it as row vectors.
    /// </summary>
    internal class Matrix
    {
        /// <summary>
        /// Dimension 0 is the row and dimension 1 the column.
        /// </summary>
        public double[,] data;

        public int Width => data.GetLength(1);
        public int Height => data.GetLength(0);

        public double this[int row, int col]
        {
            get => data[row, col];
            set => data[row, col] = value;
        }

        public Matrix(double[,] data)
        {
            this.data = data;
        }

        /// <summary>
        /// Width comes first here, but the array is allocated as [Height, Width].
        /// </summary>
        public Matrix(int Width, int Height) : this(new double[Height, Width]) { }

        /// <summary>
        /// Needs a.Width == b.Height; the result has a.Height rows and b.Width columns.
        /// </summary>
        public static Matrix operator *(Matrix a, Matrix b)
        {
            if (a.Width != b.Height) throw new ArgumentException("Invalid Matrix multiplication");
            var res = new Matrix(b.Width, a.Height);
            for (var i = 0; i < a.Height; i++)
                for (var j = 0; j < b.Width; j++)
                {
                    double sum = 0;
                    for (var k = 0; k < a.Width; k++) sum += a[i, k] * b[k, j];
                    res[i, j] = sum;
                }
            return res;
        }

        /// <summary> The inverse of a square matrix, by Gauss-Jordan elimination with partial pivoting. </summary>
        public Matrix Inverse
        {
            get
            {
                int n = Height;
                if (n != Width) throw new InvalidOperationException("Only a square matrix has an inverse.");
                // Works on a copy, so this matrix is left unchanged. inv starts as the identity
                // and receives every row operation applied to a.
                var a = (double[,])data.Clone();
                var inv = new double[n, n];
                for (var i = 0; i < n; i++) inv[i, i] = 1;
                for (var col = 0; col < n; col++)
                {
                    var pivot = col;
                    // Partial pivoting: the row with the largest entry in this column becomes the
                    // pivot, which limits rounding error. Only an exact zero counts as singular.
                    for (var r = col + 1; r < n; r++)
                        if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
                    if (a[pivot, col] == 0) throw new InvalidOperationException("The matrix is singular.");
                    // Rows are swapped in both matrices so inv keeps tracking a.
                    for (var c = 0; c < n; c++)
                    {
                        (a[col, c], a[pivot, c]) = (a[pivot, c], a[col, c]);
                        (inv[col, c], inv[pivot, c]) = (inv[pivot, c], inv[col, c]);
                    }
                    var p = a[col, col];
                    // Scales the pivot row so the pivot becomes 1.
                    for (var c = 0; c < n; c++) { a[col, c] /= p; inv[col, c] /= p; }
                    // Clears this column in every other row, above and below, so a ends as the
                    // identity and inv as the inverse.
                    for (var r = 0; r < n; r++)
                    {
                        if (r == col || a[r, col] == 0) continue;
                        var f = a[r, col];
                        for (var c = 0; c < n; c++) { a[r, c] -= f * a[col, c]; inv[r, c] -= f * inv[col, c]; }
                    }
                }
                return new Matrix(inv);
            }
        }

        public Vector ToRowVector(int row)
        {
            var vector = Vector.ofSize(Width);
            for (var i = 0; i < Width; i++) vector[i] = this[row, i];
            return vector;
        }

        /// <summary> A 4x4 translation by the vector's components (missing ones are zero), for row vectors. </summary>
        public static Matrix Translation(Vector offset)
        {
            var m = Identity;
            // Only the first three components are used; missing ones leave zero.
            for (var i = 0; i < Math.Min(3, offset.Length); i++) m[3, i] = offset[i];
            return m;
        }

        /// <summary>
        /// A fresh matrix is built on each call, so callers may modify the result.
        /// </summary>
        public static Matrix Identity => Scaling(Vector.ofValues(1, 1, 1));

        /// <summary> A 4x4 translation, for row vectors (the offset in the last row). </summary>
        public static Matrix Translation(double x, double y, double z)
        {
            // With row vectors, [x y z 1] times this matrix adds the last row to the point.
            var m = Identity;
            m[3, 0] = x;
            m[3, 1] = y;
            m[3, 2] = z;
            return m;
        }

        /// <summary> A 4x4 rotation about the z axis, for row vectors. </summary>
        public static Matrix RotationZ(double radians)
        {
            var m = Identity;
            var c = Math.Cos(radians);
            var s = Math.Sin(radians);
            // With row vectors, (1, 0, 0) maps to (c, s, 0) and (0, 1, 0) maps to (-s, c, 0).
            m[0, 0] = c;
            m[0, 1] = s;
            m[1, 0] = -s;
            m[1, 1] = c;
            return m;
        }

        /// <summary> A 4x4 scaling by the three factors of the vector. </summary>
        public static Matrix Scaling(Vector factors)
        {
            // Reads the first three factors, so the vector needs at least three elements. M44
            // stays 1 for homogeneous coordinates.
            var m = new Matrix(4, 4);
            m[0, 0] = factors[0];
            m[1, 1] = factors[1];
            m[2, 2] = factors[2];
            m[3, 3] = 1;
            return m;
        }

        /// <summary> A 4x4 matrix of zeros. </summary>
        public Matrix() : this(4, 4) { }

        public void setRow(int row, Vector values)
        {
            // Copies as many values as fit in the row. Extra values are ignored, and missing ones
            // leave the old entries.
            for (var i = 0; i < Math.Min(Width, values.Length); i++) this[row, i] = values[i];
        }

        /// <summary> The element of the fourth row and column. </summary>
        public double M44 { get => this[3, 3]; set => this[3, 3] = value; }

        /// <summary> A 4x4 translation in the plane, for row vectors. </summary>
        public static Matrix Translation(double x, double y) => Translation(x, y, 0);

        /// <summary> A 4x4 scaling by the three factors of the vector about the given point, for row vectors. </summary>
        public static Matrix ScalingAt(Vector factors, Vector center) => Translation(-center) * Scaling(factors) * Translation(center);

        /// <summary> A 4x4 rotation about the x axis, for row vectors. </summary>
        public static Matrix RotationX(double radians)
        {
            var m = Identity;
            var c = Math.Cos(radians);
            var s = Math.Sin(radians);
            // With row vectors, (0, 1, 0) maps to (0, c, s).
            m[1, 1] = c;
            m[1, 2] = s;
            m[2, 1] = -s;
            m[2, 2] = c;
            return m;
        }
    }
}

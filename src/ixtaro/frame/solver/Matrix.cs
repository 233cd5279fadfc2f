/*
 * Dense linear algebra for the frame solver, with every result in a new jagged array from
 * createMatrix, so no argument is changed. toMatrix and toVector move between a vector and a
 * one-column matrix, so a vector can pass through transpose, mul and add and come back; for
 * example, [1, 2] becomes [[1], [2]]. Shapes are taken from the arguments as given: mul reads its
 * inner size from the row count of b, and add sizes its result from a. trySolve works on its own
 * copy of the system.
 */
using ixtaro.numerics;

namespace ixtaro.frame.solver {
    /// <summary>
    /// Dense matrices of numeric values as jagged arrays [row][column], for the frame stiffness solver.
    /// A vector becomes a one-column matrix with toMatrix and back with toVector.
    /// </summary>
    internal static class Matrix {
        public static NumericValue[][] createMatrix(int rows, int columns) {
            var result = new NumericValue[rows][];
            for (int i = 0; i < rows; i++) {
                // Each row is a separate array, which lets trySolve swap whole rows by reference.
                result[i] = new NumericValue[columns];
            }
            return result;
        }

        public static NumericValue[][] toMatrix(this NumericValue[] vector) {
            var result = createMatrix(vector.Length, 1);
            for (int i = 0; i < vector.Length; i++) {
                result[i][0] = vector[i];
            }
            return result;
        }

        public static NumericValue[] toVector(this NumericValue[][] matrix) {
            var result = new NumericValue[matrix.Length];
            for (int i = 0; i < matrix.Length; i++) {
                result[i] = matrix[i][0];
            }
            return result;
        }

        public static NumericValue[][] transpose(this NumericValue[][] matrix) {
            int rows = matrix.Length;
            // An empty matrix has no first row to read a width from, so it transposes to an empty
            // one.
            int columns = rows == 0 ? 0 : matrix[0].Length;
            var result = createMatrix(columns, rows);
            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < columns; j++) {
                    result[j][i] = matrix[i][j];
                }
            }
            return result;
        }

        public static NumericValue[][] mul(this NumericValue[][] a, NumericValue[][] b) {
            int rows = a.Length;
            int inner = b.Length;
            // The inner size is the row count of b, and each row of a is read that far; for
            // example, a 2×3 times a 3×1 gives a 2×1.
            int columns = inner == 0 ? 0 : b[0].Length;
            var result = createMatrix(rows, columns);
            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < columns; j++) {
                    var sum = NumericValue.pure(0);
                    for (int k = 0; k < inner; k++) {
                        sum += a[i][k] * b[k][j];
                    }
                    result[i][j] = sum;
                }
            }
            return result;
        }

        public static NumericValue[][] add(this NumericValue[][] a, NumericValue[][] b) {
            var result = createMatrix(a.Length, a.Length == 0 ? 0 : a[0].Length);
            for (int i = 0; i < a.Length; i++) {
                for (int j = 0; j < a[i].Length; j++) {
                    result[i][j] = a[i][j] + b[i][j];
                }
            }
            return result;
        }

        /// <summary>
        /// Solves A x = b by Gaussian elimination with partial pivoting; null when A is singular
        /// (a pivot is zero within the error of the values), i.e. the frame is a mechanism.
        /// </summary>
        public static NumericValue[]? trySolve(in NumericValue[][] A, in NumericValue[] b) {
            int n = b.Length;
            // Only the leading n×n block of A is copied, with n the length of b, so A and b keep
            // their values.
            var a = createMatrix(n, n);
            var x = new NumericValue[n];
            for (int i = 0; i < n; i++) {
                for (int j = 0; j < n; j++) {
                    a[i][j] = A[i][j];
                }
                x[i] = b[i];
            }
            for (int col = 0; col < n; col++) {
                int pivot = col;
                for (int r = col + 1; r < n; r++) {
                    // Takes the row with the largest absolute value in this column, at or below
                    // the diagonal, which keeps each factor f at most 1 in size.
                    if (a[r][col].Abs().value > a[pivot][col].Abs().value) pivot = r;
                }
                if (a[pivot][col].isZero()) return null;
                if (pivot != col) {
                    (a[col], a[pivot]) = (a[pivot], a[col]);
                    (x[col], x[pivot]) = (x[pivot], x[col]);
                }
                var p = a[col][col];
                for (int r = col + 1; r < n; r++) {
                    // A row that is already exactly zero in this column needs no elimination.
                    if (a[r][col].value == 0) continue;
                    var f = a[r][col] / p;
                    for (int c = col; c < n; c++) {
                        a[r][c] -= f * a[col][c];
                    }
                    x[r] -= f * x[col];
                }
            }
            for (int i = n - 1; i >= 0; i--) {
                var sum = x[i];
                for (int j = i + 1; j < n; j++) {
                    sum -= a[i][j] * x[j];
                }
                // Each diagonal entry is a pivot that passed the zero check, so the division is
                // defined, and each x[i] uses the x[j] already solved below it.
                x[i] = sum / a[i][i];
            }
            return x;
        }
    }
}

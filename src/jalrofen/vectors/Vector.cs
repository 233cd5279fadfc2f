/*
 * Implements a dense vector of doubles used for geometry, colour conversion, element-wise
 * arithmetic and simple numeric analysis of evenly spaced samples. Most operators and derived
 * properties allocate a zero-filled result through ofSize and fill it in a loop, leaving their
 * inputs unchanged. The in-place members (add, mul, withValue, Normalize, Cross(B), SetData, the
 * Transform methods and the setters) write into this vector's own values array instead. The params
 * constructor, Wrap, the double[] conversions and SetData adopt arrays without copying, and _3d,
 * _2d and withMaxMagnitude can return this itself, so an in-place write can show through other
 * references. Comparing against a scalar yields a Bector mask that the Vector*Bector operator
 * applies, while Vector-to-Vector comparisons return one bool that holds only when the relation
 * holds at every index.
 */
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
namespace jalrofen.vectors {
    /// <summary>
    /// Components live in the inherited values array; Length, X, Y, Z, First, Last, the indexer and
    /// assertEqualLengths are not declared here, and assertEqualLengths returns the shared length
    /// that the binary operations loop over.
    /// </summary>
    internal class Vector : AbstractVector<double> {

        /// <summary>
        /// Component order is R, G, B, A, so index 3 holds alpha and is the same slot that T reads
        /// and writes.
        /// </summary>
        public Vector(color c) : this(new double[] { c.R, c.G, c.B, c.A }) {

        }
        /// <summary>
        /// Lets a color be passed wherever a Vector is expected; each conversion allocates a new
        /// four-component vector.
        /// </summary>
        public static implicit operator Vector(color c) {
            return new Vector(c);
        }
        /// <summary>
        /// Reads components 0 to 3 as R, G, B, A and passes each through MathUtils.clamp with
        /// bounds 0 and 255 before the int cast drops any fraction, so the vector needs at least
        /// four components.
        /// </summary>
        public color ToColor() {
            int A = (int)MathUtils.clamp(values[3], 0, 255);
            int R = (int)MathUtils.clamp(values[0], 0, 255);
            int G = (int)MathUtils.clamp(values[1], 0, 255);
            int B = (int)MathUtils.clamp(values[2], 0, 255);
            return color.FromArgb(A, R, G, B);
        }

        public Vector(point p) : this(new double[] { p.X, p.Y }) {

        }
        /// <summary>
        /// Uses only the first two components; any third or later component is dropped in the
        /// conversion.
        /// </summary>
        public static implicit operator point(Vector V) {
            return new point(V[0], V[1]);
        }
        public static implicit operator Vector(point pt) {
            return new Vector(new double[] { pt.X, pt.Y });
        }
        /// <summary>
        /// Goes through the implicit point conversion above.
        /// </summary>
        public point ToPoint() {
            return this;
        }

        /// <summary>
        /// Gets and sets component 3 directly, the same slot the color constructor fills with
        /// alpha.
        /// </summary>
        [JsonIgnore]
        public double T { get { return values[3]; } set { values[3] = value; } }
        /// <summary>
        /// The int casts truncate toward zero, so an X of -1.7 reads as -1 and 2.9 reads as 2; the
        /// setter stores the whole number back as a double.
        /// </summary>
        [JsonIgnore]
        public int Xint { get { return (int)X; } set { X = value; } }
        [JsonIgnore]
        public int Yint { get { return (int)Y; } set { Y = value; } }
        [JsonIgnore]
        public int Zint { get { return (int)Z; } set { Z = value; } }

        /// <summary>
        /// Float views narrow X, Y and Z on read and widen them back to double on write.
        /// </summary>
        [JsonIgnore]
        public float Xf { get { return (float)X; } set { X = value; } }
        [JsonIgnore]
        public float Yf { get { return (float)Y; } set { Y = value; } }
        [JsonIgnore]
        public float Zf { get { return (float)Z; } set { Z = value; } }

        /// <summary>
        /// Euclidean length, the square root of SumOfSquares; for example &lt;3, 4&gt; gives 5.
        /// </summary>
        [JsonIgnore]
        public double Magnitude { get { return Math.Sqrt(SumOfSquares); } }
        /// <summary>
        /// Plain running total of every component; an empty vector gives 0 because the loop never
        /// runs.
        /// </summary>
        [JsonIgnore]
        public double Sum {
            get {
                double result = 0;
                int l = this.Length;
                for(int i=0;i<l;++i) {
                    result += values[i];
                }
                return result;
            }
        }
        [JsonIgnore]
        public double SumOfSquares {
            get {
                double result = 0;
                int l = this.Length;
                for(int i=0;i<l;++i) {
                    result += values[i] * values[i];
                }
                return result;
            }
        }

        /// <summary>
        /// Copies through the cloning constructor and rounds each copied component up, so this
        /// vector is left unchanged.
        /// </summary>
        [JsonIgnore]
        public Vector Ceiling {
            get {
                Vector result = new Vector(this);
                for (int i = 0; i < result.Length; ++i) {
                    result[i] = Math.Ceiling(result[i]);
                }
                return result;
            }
        }
        /// <summary>
        /// Same copy-then-round pattern as Ceiling, rounding each component down.
        /// </summary>
        [JsonIgnore]
        public Vector Floor {
            get {
                Vector result = new Vector(this);
                for (int i = 0; i < result.Length; ++i) {
                    result[i] = Math.Floor(result[i]);
                }
                return result;
            }
        }
        /// <summary>
        /// Math.Round without a mode rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4;
        /// Rounded produces the same values.
        /// </summary>
        public Vector Round() {
            Vector result = new Vector(this);
            for (int i = 0; i < result.Length; ++i) {
                result[i] = Math.Round(result[i]);
            }
            return result;
        }

        /// <summary>
        /// At length three this returns this same instance, so writes to the result change this
        /// vector; other lengths get a new vector padded with zeros or cut down to X, Y and Z.
        /// </summary>
        [JsonIgnore]
        public Vector _3d {
            get {
                int ln = this.Length;
                if (ln == 3) return this;

                if (ln == 0) return new Vector(new double[] { 0, 0, 0 });

                if (ln == 1) return new Vector(new double[] { X, 0, 0 });
                if (ln == 2) return new Vector(new double[] { X, Y, 0 });
                return new Vector(new double[] { X, Y, Z });
            }
        }

        /// <summary>
        /// Returns this itself at length two; any other length gets a new vector padded with zero
        /// or cut down to X and Y.
        /// </summary>
        [JsonIgnore]
        public Vector _2d {
            get {
                int ln = this.Length;
                if (ln == 2) return this;

                if (ln == 0) return new Vector(new double[] { 0, 0 });

                if (ln == 1) return new Vector(new double[] { X, 0 });
                return new Vector(new double[] { X, Y });
            }
        }

        public int shape { get { return Length; } }

        /// <summary>
        /// Starts with a zero-length values array.
        /// </summary>
        public Vector() {
            values = new double[0];
        }

        /// <summary>
        /// Clones the source array, so later writes to either vector stay separate.
        /// </summary>
        public Vector(Vector v) {
            values = (v.values.Clone() as double[]);
        }

        /// <summary>
        /// Adopts the given array without copying; a caller that keeps the array and writes to it
        /// changes this vector, and the implicit double[] conversion and ofValues both go through
        /// here.
        /// </summary>
        public Vector(params double[] Components) {
            values = Components;
        }

        /// <summary>
        /// Fills component i with f(i); for example length 3 with i =&gt; i * i gives &lt;0, 1,
        /// 4&gt;.
        /// </summary>
        public Vector(int length, Func<int, double> f) {
            values = new double[length];
            for (int i = 0; i < this.values.Length; ++i) {
                this.values[i] = f(i);
            }
        }

        /// <summary>
        /// Negation reuses double * Vector, which returns a new vector.
        /// </summary>
        public static Vector operator -(Vector a) {
            return -1 * a;
        }

        /// <summary>
        /// Element-wise sum over the length returned by assertEqualLengths, written into a fresh
        /// zero-filled vector from ofSize.
        /// </summary>
        public static Vector operator +(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            Vector result = ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = a.values[i] + b.values[i];
            }
            return result;
        }

        public static Vector operator -(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            Vector result = ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = a.values[i] - b.values[i];
            }
            return result;
        }

        /// <summary>
        /// Component-wise product, not a dot product; Dot sums this result.
        /// </summary>
        public static Vector operator *(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            Vector result = ofSize(length);
            var aval = a.values;
            var bval = b.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = aval[i] * bval[i];
            }
            return result;
        }

        /// <summary>
        /// Component-wise division; a zero divisor gives infinity or NaN under double arithmetic
        /// rather than an exception.
        /// </summary>
        public static Vector operator /(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            Vector result = ofSize(length);
            var aval = a.values;
            var bval = b.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = aval[i] / bval[i];
            }
            return result;
        }

        public static Vector operator +(Vector a, double b) {
            int length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = aval[i] + b;
            }
            return result;
        }

        public static Vector operator -(Vector a, double b) {
            int length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = aval[i] - b;
            }
            return result;
        }

        public static Vector operator *(Vector a, double b) {
            int length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = aval[i] * b;
            }
            return result;
        }

        public static Vector operator /(Vector a, double b) {
            int length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = aval[i] / b;
            }
            return result;
        }

        /// <summary>
        /// Addition and multiplication by a scalar commute, so these forward to the Vector-first
        /// forms, while the subtraction and division below compute b - a[i] and b / a[i] directly.
        /// </summary>
        public static Vector operator +(double b, Vector a) {
            return a + b;
        }

        /// <summary>
        /// Subtracts each component from the scalar, so 10 - &lt;1, 4&gt; gives &lt;9, 6&gt;.
        /// </summary>
        public static Vector operator -(double b, Vector a) {
            int length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var rval = result.values;
            for(int i = 0; i< length; ++i) {
                rval[i] = b - aval[i];
            }
            return result;
        }

        public static Vector operator *(double b, Vector a) {
            return a * b;
        }

        /// <summary>
        /// Divides the scalar by each component, so 1 / &lt;2, 4&gt; gives &lt;0.5, 0.25&gt;.
        /// </summary>
        public static Vector operator /(double b, Vector a) {
            int length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var rval = result.values;
            for (int i = 0; i < length;++i) {
                rval[i] = b / aval[i];
            }
            return result;
        }

        /// <summary>
        /// Applies a Bector as a mask: where the mask is true the component of a is copied,
        /// elsewhere the zero from ofSize stays, so &lt;5, 6, 7&gt; masked by true, false, true
        /// gives &lt;5, 0, 7&gt;.
        /// </summary>
        public static Vector operator *(Vector a, Bector b) {
            int length = assertEqualLengths(a, b);
            Vector result = ofSize(length);
            for (int i = 0; i < length; ++i) {
                if (b.values[i]) result.values[i] = a.values[i];
            }
            return result;
        }

        public static Vector operator *(Bector b, Vector a) {
            return a * b;
        }

        /// <summary>
        /// Scalar comparisons return a per-component Bector rather than one bool, which the masking
        /// operator accepts; (v &gt; 0) * v keeps only the positive components.
        /// </summary>
        public static Bector operator >(Vector a, double b) {
            int length = a.Length;
            var result = Bector.ofSize(length);
            for(int i = 0; i < length; ++i) {
                result.values[i] = a.values[i] > b;
            }
            return result;
        }

        public static Bector operator <(Vector a, double b) {
            int length = a.Length;
            var result = Bector.ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = a.values[i] < b;
            }
            return result;
        }

        /// <summary>
        /// The scalar-first forms flip the operands, so b &gt; a is computed as the component test
        /// a[i] &lt; b.
        /// </summary>
        public static Bector operator >(double b, Vector a) {
            return a < b;
        }

        public static Bector operator <(double b, Vector a) {
            return a > b;
        }

        public static Bector operator >=(Vector a, double b) {
            int length = a.Length;
            var result = Bector.ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = a.values[i] >= b;
            }
            return result;
        }

        public static Bector operator <=(Vector a, double b) {
            int length = a.Length;
            var result = Bector.ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = a.values[i] <= b;
            }
            return result;
        }

        public static Bector operator >=(double b, Vector a) {
            return a <= b;
        }

        public static Bector operator <=(double b, Vector a) {
            return a >= b;
        }

        /// <summary>
        /// Exact per-component comparison of doubles, so a component holding 0.1 + 0.2 does not
        /// match 0.3.
        /// </summary>
        public static Bector operator ==(Vector a, double b) {
            int length = a.Length;
            var result = Bector.ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = a.values[i] == b;
            }
            return result;
        }

        public static Bector operator !=(Vector a, double b) {
            int length = a.Length;
            var result = Bector.ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = a.values[i] != b;
            }
            return result;
        }

        /// <summary>
        /// Equal only for another Vector of the same length whose components are exactly equal; the
        /// cast to object makes the null test a reference check rather than one of the overloaded
        /// == operators.
        /// </summary>
        public override bool Equals(object obj) {
            Vector v = obj as Vector;
            if ((object)v == null) return false;
            int length = v.Length;
            if (length != this.Length) return false;
            for (int i = 0; i < length; ++i) {
                if (values[i] != v.values[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// Folds the component hashes in order as h = 31 * h + hash, so the same values in a
        /// different order usually hash differently; an empty vector falls back to the base hash.
        /// </summary>
        public override int GetHashCode() {
            int l = this.Length;
            if (l <= 0) return base.GetHashCode();
            int h = 0;
            for (int i=0;i<l;++i) {
                h = 31 * h + (values[i].GetHashCode());
            }
            return h;
        }

        /// <summary>
        /// Whole-vector comparisons hold only when the relation holds at every index, giving a
        /// partial order: for &lt;1, 3&gt; and &lt;2, 2&gt; none of &gt;, &lt;, &gt;= or &lt;= is
        /// true, while empty vectors satisfy all four.
        /// </summary>
        public static bool operator >(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            for (int i = 0; i < length; ++i) {
                if (a[i] <= b[i]) return false;
            }
            return true;
        }

        public static bool operator <(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            for (int i = 0; i < length; ++i) {
                if (a[i] >= b[i]) return false;
            }
            return true;
        }

        public static bool operator >=(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            for (int i = 0; i < length; ++i) {
                if (a[i] < b[i]) return false;
            }
            return true;
        }

        public static bool operator <=(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            for (int i = 0; i < length; ++i) {
                if (a[i] > b[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// When the length equals the matrix height, v becomes a one-row matrix multiplied by T. A
        /// two- or three-component vector against a four-wide matrix is instead treated as a point
        /// with an implied homogeneous 1, so the fourth row acts as translation and a two-component
        /// input comes back with three components. Other shapes go to the assertion helper.
        /// </summary>
        public static Vector operator *(Vector v, Matrix T) {
            if (v.Length == T.Height) {
                return (v.ToRowMatrix() * T).ToRowVector(0);
            }
            if ((v.Length == 2 || v.Length == 3) && T.Width == 4) {
                Vector result = new Vector(v);
                if (result.Length < 3) result = result._3d;
                result.TransformAsAPoint(T);
                return result;
            }
            return Conditions.assert.thisNeverReturns<Vector>("This never happens, seriously.", null);
        }

        /// <summary>
        /// Dividing by a matrix multiplies by T.Inverse, so it follows the same shape rules as the
        /// * operator.
        /// </summary>
        public static Vector operator /(Vector v, Matrix T) {
            return v * T.Inverse;
        }

        /// <summary>
        /// ^ is overloaded here as element-wise Math.Pow but keeps C#'s XOR precedence, below +, *
        /// and the comparisons, so a + b ^ c parses as (a + b) ^ c and needs parentheses.
        /// </summary>
        public static Vector operator ^(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            Vector result = ofSize(length);
            var r = result.values;
            for (int i = 0; i < length; ++i) {
                r[i] = Math.Pow(a.values[i], b.values[i]);
            }
            return result;
        }

        public static Vector operator ^(double a, Vector b) {
            int length = b.Length;
            Vector result = ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = Math.Pow(a, b.values[i]);
            }
            return result;
        }

        public static Vector operator ^(Vector a, double b) {
            int length = a.Length;
            Vector result = ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = Math.Pow(a.values[i], b);
            }
            return result;
        }

        /// <summary>
        /// Unlike the + operator, add writes into this vector and returns it for chaining, so
        /// anything sharing the same array sees the change.
        /// </summary>
        public Vector add(Vector b) {
            int length = assertEqualLengths(this, b);
            for (int i = 0; i < length; ++i) {
                this.values[i] += b.values[i];
            }
            return this;
        }
        public Vector mul(Vector b) {
            int length = assertEqualLengths(this, b);
            for (int i = 0; i < length; ++i) {
                this.values[i] *= b.values[i];
            }
            return this;
        }
        /// <summary>
        /// Scales in place and returns this, unlike the allocating Vector * double operator.
        /// </summary>
        public Vector mul(double b) {
            int length = this.Length;
            for (int i = 0; i < length; ++i) {
                this.values[i] *= b;
            }
            return this;
        }

        /// <summary>
        /// Both the zero origin from dim3 and this vector are transformed as points and subtracted,
        /// which cancels the translation row and leaves only the linear part of T; the difference's
        /// new array replaces this vector's own, and this vector needs three components to match
        /// the origin.
        /// </summary>
        public void TransformAsAVector(Matrix T) {
            Vector origin = dim3;
            origin.TransformAsAPoint(T);
            this.TransformAsAPoint(T);
            Vector result = this - origin;
            SetData(result);
        }

        /// <summary>
        /// Row-vector convention: new coordinate c is x*T[0,c] + y*T[1,c] + z*T[2,c] + T[3,c]. All
        /// three sums are computed before any is stored, because writing x first would corrupt the
        /// y and z sums. At least three components are needed, and any beyond index 2 are left
        /// untouched.
        /// </summary>
        public void TransformAsAPoint(Matrix T) {
            double x = values[0] * T.data[0, 0] + values[1] * T.data[1, 0] + values[2] * T.data[2, 0] + T.data[3, 0];
            double y = values[0] * T.data[0, 1] + values[1] * T.data[1, 1] + values[2] * T.data[2, 1] + T.data[3, 1];
            double z = values[0] * T.data[0, 2] + values[1] * T.data[1, 2] + values[2] * T.data[2, 2] + T.data[3, 2];
            values[0] = x;
            values[1] = y;
            values[2] = z;
        }

        /// <summary>
        /// Copies the components into row 0 through the Matrix indexer; the * Matrix operator
        /// relies on this and reads the product back with ToRowVector(0).
        /// </summary>
        public Matrix ToRowMatrix() {
            int length = Length;
            Matrix result = new Matrix(length, 1);
            for (int i = 0; i < length; ++i) {
                result[0, i] = this[i];
            }
            return result;
        }

        /// <summary>
        /// Counterpart that places the components in column 0.
        /// </summary>
        public Matrix ToColumnMatrix() {
            int length = Length;
            Matrix result = new Matrix(1, length);
            for (int i = 0; i < length; ++i) {
                result[i, 0] = this[i];
            }
            return result;
        }

        /// <summary>
        /// Trapezoid integral over the whole vector with unit spacing.
        /// </summary>
        [JsonIgnore]
        public double Integral {
            get { return Integrate(1); }
        }

        public double Integrate(double dx) {
            return Integrate(dx, 0, this.Length - 1);
        }
        /// <summary>
        /// Inverts Antiderivative: each step solves y[i] - y[i-1] = (f[i] + f[i-1]) / 2 for f[i],
        /// taking f[0] as 0 and not emitting it, so the result is one shorter. &lt;0, 1, 3&gt;
        /// gives &lt;2, 2&gt;, and Antiderivative of &lt;0, 2, 2&gt; gives back &lt;0, 1, 3&gt;.
        /// </summary>
        [JsonIgnore]
        public Vector Derivative { get {
                Vector Result = ofSize(this.Length - 1);
                int N = this.Length;
                double A = 0;
                double x1 = values[0];
                for (int i = 1; i < N; ++i) {
                    double x2 = values[i];
                    // Subtracting the previous A is what undoes the trapezoid averaging; without
                    // it each entry would just be twice the plain difference.
                    A = 2 * (x2 - x1) - A;
                    Result.values[i - 1] = A;
                    x1 = x2;
                }
                return Result;
            } }
        /// <summary>
        /// First differences x[i] - x[i-1], one shorter than the vector; &lt;0, 1, 3, 6&gt; gives
        /// &lt;1, 2, 3&gt;.
        /// </summary>
        [JsonIgnore]
        public Vector SimpleDerivative { get {
                Vector Result = ofSize(this.Length - 1);
                int N = this.Length;
                double x1 = values[0];
                for (int i = 1; i < N; ++i) {
                    double x2 = values[i];
                    Result.values[i - 1] = x2 - x1;
                    x1 = x2;
                }
                return Result;
            } }

        /// <summary>
        /// Cumulative trapezoid sum with unit spacing and the same length as the input: Result[0]
        /// stays 0 and each later entry adds the mean of two neighbouring samples, so &lt;0, 2,
        /// 2&gt; gives &lt;0, 1, 3&gt;.
        /// </summary>
        [JsonIgnore]
        public Vector Antiderivative { get {
                Vector Result = ofSize(this.Length);
                int N = Result.Length;
                double A = 0;
                for (int i = 1; i < N; ++i) {
                    A += 0.5 * (values[i] + values[i - 1]);
                    Result.values[i] = A;
                }
                return Result;
            } }
        /// <summary>
        /// Running sum with a leading 0, one longer than the input: &lt;1, 2, 3&gt; gives &lt;0, 1,
        /// 3, 6&gt;, which SimpleDerivative turns back into &lt;1, 2, 3&gt;.
        /// </summary>
        [JsonIgnore]
        public Vector SimpleAntiderivative { get {
                Vector Result = ofSize(this.Length + 1);
                int N = Result.Length;
                double A = 0;
                for (int i = 1; i < N; ++i) {
                    A += values[i-1];
                    Result.values[i] = A;
                }
                return Result;
            } }

        /// <summary>
        /// Trapezoid rule over an inclusive index range: interior samples count fully, the two end
        /// samples count half, and the total is multiplied by dx. &lt;1, 2, 3&gt; with dx 1 gives 2
        /// + 0.5 + 1.5 = 4. A range of zero or one sample contains no interval, so it returns 0.
        /// </summary>
        public double Integrate(double dx, int aInclusive, int bInclusive) {
            double result = 0;
            int length = bInclusive - aInclusive + 1;
            switch (length) {
                case 0: return 0;
                case 1: return 0;
                default:
                    for (int i = aInclusive + 1; i < aInclusive + length - 1; ++i) {
                        result += values[i];
                    }
                    result += values[aInclusive] / 2;
                    result += values[aInclusive + length - 1] / 2;
                    result *= dx;
                    return result;
            }
        }

        /// <summary>
        /// Running centroid: entry i is the area-weighted mean position of the trapezoids over
        /// samples 0 to i, each placed at its midpoint i - 0.5 and divided by N - 1 to give a
        /// fraction of the whole span. &lt;1, 1, 1&gt; gives &lt;0, 0.25, 0.5&gt;. Entry 0, and any
        /// entry while the running area B is still 0, stays 0.
        /// </summary>
        [JsonIgnore]
        public Vector Centroid {
            get {
                Vector Result = ofSize(this.Length);
                double B = 0;
                // This local X shadows the X property inside the getter.
                double X = 0;
                int N = Result.Length;
                switch (N) {
                    case 0: return Result;
                    case 1: return Result;
                    default:
                        for (int i = 1; i < N; ++i) {
                            X += 0.5 * (values[i] + values[i - 1]) * (i - 0.5);
                            B += 0.5 * (values[i] + values[i - 1]);
                            if (B != 0)
                                Result[i] = X / (B * (N - 1));
                        }
                        return Result;
                }
            }
        }
        public double GetCentroid(double dx) {
            return GetCentroid(dx, 0, this.Length - 1);
        }

        /// <summary>
        /// Area-weighted mean position of the trapezoids between the two inclusive indices,
        /// measured from aInclusive and scaled by dx. &lt;1, 1, 1&gt; with dx 1 gives X = 0.5 + 1.5
        /// = 2 and B = 2, so 1, the middle. Fewer than two samples return 0, and a zero total area
        /// B divides to infinity or NaN.
        /// </summary>
        public double GetCentroid(double dx, int aInclusive, int bInclusive) {
            double B = 0;
            double X = 0;
            int N = bInclusive - aInclusive + 1;
            switch (N) {
                case 0: return 0;
                case 1: return 0;
                default:
                    for (int i = aInclusive + 1; i < aInclusive + N; ++i) {
                        X += 0.5 * (values[i] + values[i - 1]) * (i - aInclusive - 0.5);
                        B += 0.5 * (values[i] + values[i - 1]);
                    }
                    return X / B * dx;
            }
        }

        /// <summary>
        /// Same values as Round(), with halves going to even, built straight from values instead of
        /// through the copy constructor.
        /// </summary>
        [JsonIgnore]
        public Vector Rounded {
            get {
                Vector V = ofSize(this.Length);
                for (int i = 0; i < V.Length; ++i) {
                    V.values[i] = Math.Round(this.values[i]);
                }
                return V;
            }
        }

        [JsonIgnore]
        public Vector Abs {
            get {
                return abs(this);
            }
        }

        /// <summary>
        /// Component-wise arctangent in radians, each within plus or minus π/2.
        /// </summary>
        [JsonIgnore]
        public Vector Atan {
            get {
                Vector result = ofSize(Length);
                for(int i = 0; i < result.Length; ++i) {
                    result.values[i] = Math.Atan(values[i]);
                }
                return result;
            }
        }

        /// <summary>
        /// Starts from Double.MaxValue, so an empty vector reports that value; Max likewise starts
        /// from Double.MinValue, the most negative finite double.
        /// </summary>
        [JsonIgnore]
        public double Min {
            get {
                double m = Double.MaxValue;
                foreach(double x in values) {
                    m = m < x ? m : x;
                }
                return m;
            }
        }
        [JsonIgnore]
        public double Max {
            get {
                double m = Double.MinValue;
                foreach (double x in values) {
                    m = m > x ? m : x;
                }
                return m;
            }
        }
        /// <summary>
        /// Returns the component with the largest absolute value, keeping its sign, so &lt;-5,
        /// 3&gt; gives -5. Ties keep the first because the test is strict, and an empty vector
        /// returns NaN.
        /// </summary>
        [JsonIgnore]
        public double SignedMaxAbs {
            get {
                double m = Double.MinValue;
                double index = Double.NaN;
                foreach (double x in values) {
                    double a = Math.Abs(x);
                    if(a > m) {
                        m = a;

                        index = x;
                    }
                }
                return index;
            }
        }
        /// <summary>
        /// Finds both extremes plus the count in one pass; the local values, Max and Min shadow the
        /// field and properties of the same names. Empty input leaves Min at Double.MaxValue and
        /// Max at Double.MinValue with count 0.
        /// </summary>
        [JsonIgnore]
        public VectorAggregation Aggregation {
            get {
                double Max = Double.MinValue;
                double Min = Double.MaxValue;
                double[] values = this.values;
                foreach (double x in values) {
                    Max = Max > x ? Max : x;
                    Min = Min < x ? Min : x;
                }
                return new VectorAggregation {
                    Min = Min,
                    Max = Max,
                    count = values.Length
                };
            }
        }
        /// <summary>
        /// Extremes of Derivative computed with the same recurrence but without allocating the
        /// derivative vector; count is left at 0, and with a single component Min and Max keep
        /// their starting values.
        /// </summary>
        [JsonIgnore]
        public VectorAggregation DerivativeAggregation {
            get {
                double Max = Double.MinValue;
                double Min = Double.MaxValue;
                int N = this.Length;
                double A = 0;
                double x1 = values[0];
                for (int i = 1; i < N; ++i) {
                    double x2 = values[i];
                    double x = A = 2 * (x2 - x1) - A;
                    x1 = x2;
                    Max = Max > x ? Max : x;
                    Min = Min < x ? Min : x;
                }
                return new VectorAggregation {
                    Min = Min,
                    Max = Max
                };
            }
        }

        /// <summary>
        /// Component-wise maximum of two equal-length vectors: &lt;1, 5&gt; and &lt;3, 2&gt; give
        /// &lt;3, 5&gt;; min mirrors it.
        /// </summary>
        public static Vector max(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            Vector result = ofSize(length);
            for(int i = 0; i < length; ++i) {
                result.values[i] = Math.Max(a.values[i], b.values[i]);
            }
            return result;
        }

        public static Vector min(Vector a, Vector b) {
            int length = assertEqualLengths(a, b);
            Vector result = ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = Math.Min(a.values[i], b.values[i]);
            }
            return result;
        }

        /// <summary>
        /// Checks Magnitude against 0 with Conditions.assert.notEquals and then divides by it;
        /// tryUnit is the route that does not assert.
        /// </summary>
        [JsonIgnore]
        public Vector Unit {
            get {
                double M = this.Magnitude;
                Conditions.assert.notEquals(0, M, "Cannot compute unit vector of vector with magnitude 0", "vec-unt");
                return this / M;
            }
        }
        /// <summary>
        /// Tests the magnitude first, so Unit's assertion is not reached for a zero vector; res is
        /// null when this returns false.
        /// </summary>
        public bool tryUnit(out Vector res) {
            if (this.Magnitude == 0) {
                res = null;
                return false;
            }
            res = this.Unit;
            return true;
        }

        /// <summary>
        /// Swaps in the new array from Unit rather than writing into the old one, so a vector that
        /// shared the old array through SetData, Wrap or the params constructor keeps the old
        /// values.
        /// </summary>
        public void Normalize() {
            Vector V = this.Unit;
            this.values = V.values;
        }
        /// <summary>
        /// Builds the component-wise product and sums it, which allocates a temporary vector;
        /// &lt;1, 2, 3&gt; with &lt;4, 5, 6&gt; gives 32.
        /// </summary>
        public static double Dot(Vector A, Vector B) {
            return (A * B).Sum;
        }
        /// <summary>
        /// Accepts three or four components but reads only X, Y and Z and returns a three-component
        /// vector; &lt;1, 0, 0&gt; crossed with &lt;0, 1, 0&gt; gives &lt;0, 0, 1&gt;.
        /// </summary>
        public static Vector Cross(Vector A, Vector B) {
            if ((A.Length == 3 || A.Length == 4) && (B.Length == 3 || B.Length == 4)) {
                return new Vector(new double[] {
                    A.Y*B.Z - B.Y*A.Z,
                    B.X*A.Z - A.X*B.Z,
                    A.X*B.Y - B.X*A.Y
                });
            } else {
                throw new Exception("Cross product is not defined for these vectors");
            }
        }

        public double Dot(Vector B) { return Vector.Dot(this, B); }
        /// <summary>
        /// Replaces this vector's array with the three-component cross product, so a four-component
        /// vector loses its fourth component.
        /// </summary>
        public void Cross(Vector B) {
            this.values = Vector.Cross(this, B).values;
        }

        /// <summary>
        /// Returns the backing array itself, so writes to it change the vector.
        /// </summary>
        public static explicit operator double[] (Vector V) { return V.values; }
        public static implicit operator Vector(double[] V) { return new Vector(V); }
        /// <summary>
        /// Wraps a single number as a one-component vector; the cast back to double requires
        /// exactly one component.
        /// </summary>
        public static explicit operator Vector(double number) { return (Vector)new double[] { number }; }
        public static explicit operator double(Vector V) {
            if (V.Length != 1) {
                throw new Exception("Vector length is not 1.  Cannot cast to number.");
            }
            return V.First;
        }

        /// <summary>
        /// Adopts data as the backing array without copying; ofSize(0) only supplies an empty
        /// instance to hold it.
        /// </summary>
        public static Vector Wrap(double[] data) {
            Vector V = ofSize(0);
            V.values = data;
            return V;
        }

        /// <summary>
        /// Copies the first min(Length, this.Length) components into a zero-filled vector, so
        /// growing pads with zeros and shrinking truncates; &lt;1, 2, 3&gt; resized to 5 gives
        /// &lt;1, 2, 3, 0, 0&gt;.
        /// </summary>
        public Vector Resize(int Length) {
            Vector result = ofSize(Length);
            int l = Math.Min(Length, this.Length);
            for (int i = 0; i < l; ++i) {
                result[i] = this[i];
            }
            return result;
        }

        /// <summary>
        /// Stretch or Subsample the Vector to result in a vector of another length
        /// </summary>
        public Vector Resample(int Length) {
            Vector result = ofSize(Length);
            var l1 = this.Length;
            // for a stretch, we use interpolation
            // for a subsample we just take points from the set
            if (Length > l1) {
                // Enlarge!!
                for (int i = 0; i < Length; ++i) {
                    // Output index i maps to source position i / Length * l1; p1 and p2 are the
                    // neighbouring source indices, with p1 held to the last valid one. Stretching
                    // <0, 10> to 4 gives <0, 5, 10, 10>: at i = 1, position 0.5 blends 10 and 0
                    // halfway.
                    double pos = ((double)i / Length) * l1;
                    int p1 = (int)Math.Ceiling(pos);
                    int p2 = (int)Math.Floor(pos);
                    if (p2 < 0) p2 = 0;
                    if (p1 > l1 - 1) p1 = l1 - 1;
                    double y1 = values[p1];
                    double y2 = values[p2];
                    result[i] = y1 + (y2 - y1) * (p1 - pos);
                }
            } else {
                for (int i = 0; i < Length; ++i) {
                    // Picks source index floor(i / (Length - 1) * l1), held to the last index, so
                    // the first and last samples are kept; shrinking 5 samples to 3 takes indices
                    // 0, 2 and 4. An equal length also takes this branch.
                    int pos = (int)(((double)i / (Length - 1)) * l1);
                    if (pos > l1 - 1) pos = l1 - 1;
                    result[i] = values[pos];
                }
            }
            return result;
        }

        /// <summary>
        /// Copies length components starting at start without clamping, so start + length must not
        /// exceed Length.
        /// </summary>
        public Vector slice(int start, int length) {
            Vector result = ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = values[i + start];
            }
            return result;
        }

        /// <summary>
        /// Overwrites every component in place and returns this, not a copy.
        /// </summary>
        public Vector withValue(double a) {
            int l = this.Length;
            for (int i = 0; i < l; ++i) this.values[i] = a;
            return this;
        }
        /// <summary>
        /// Adopts src's array by reference, so this vector and src share storage afterwards and
        /// in-place writes through either show in both.
        /// </summary>
        public void SetData(Vector src) {
            this.values = src.values;
        }

        /// <summary>
        /// Evenly spaced values with both bounds included: the step is the range divided by Count -
        /// 1, so Linear(0, 1, 5) gives &lt;0, 0.25, 0.5, 0.75, 1&gt;, and each value is passed
        /// through MathUtils.clamp with the two bounds.
        /// </summary>
        public static Vector Linear(double InclusiveLowerBound, double InclusiveUpperBound, int Count) {
            Vector V = Vector.ofSize(Count);
            double dy = (InclusiveUpperBound - InclusiveLowerBound) / (Count - 1);
            for (int i = 0; i < Count; ++i) {
                double px = i * dy + InclusiveLowerBound;
                V.values[i] = jalrofen.utils.MathUtils.clamp(px, InclusiveLowerBound, InclusiveUpperBound);
            }
            return V;
        }
        /// <summary>
        /// A new zero vector of the same length; this vector is unchanged.
        /// </summary>
        [JsonIgnore]
        public Vector Zeros { get { return ofSize(this.Length); } }
        /// <summary>
        /// Squared, Cubed and Quadrupled raise each component by repeated multiplication rather
        /// than through Math.Pow.
        /// </summary>
        [JsonIgnore]
        public Vector Squared {
            get {
                int l = Length;
                Vector result = ofSize(l);
                var values = this.values;
                var resValues = result.values;
                for (int i = 0; i < l; ++i) {
                    double v = values[i];
                    resValues[i] = v * v;
                }
                return result;
            }
        }
        [JsonIgnore]
        public Vector Cubed {
            get {
                int l = Length;
                Vector result = ofSize(l);
                for (int i = 0; i < l; ++i) {
                    double v = this.values[i];
                    result.values[i] = v * v * v;
                }
                return result;
            }
        }
        [JsonIgnore]
        public Vector Quadrupled {
            get {
                int l = Length;
                Vector result = ofSize(l);
                for (int i = 0; i < l; ++i) {
                    double v = this.values[i];
                    result.values[i] = v * v * v * v;
                }
                return result;
            }
        }
        /// <summary>
        /// Sorts a clone so this vector's order is untouched; even lengths average the two middle
        /// values, so &lt;4, 1, 3, 2&gt; sorts to &lt;1, 2, 3, 4&gt; and gives 2.5.
        /// </summary>
        [JsonIgnore]
        public double Median {
            get {
                double[] sorted = (double[])this.values.Clone();
                Array.Sort(sorted);
                if (this.Length % 2 == 0) {
                    return 0.5 * (sorted[this.Length / 2 - 1] + sorted[this.Length / 2]);
                } else {
                    return sorted[this.Length / 2];
                }
            }
        }
        /// <summary>
        /// Vectors of ten or more components print only the first ten followed by an ellipsis.
        /// </summary>
        public override string ToString() {
            if (this.values.Length < 10) {
                return $"<{string.Join(", ", this.values)}>";
            } else
                return $"<{string.Join(", ", this.slice(0, 10).values)}... >";
        }

        /// <summary>
        /// Adds length once to a negative index, so -1 with length 5 gives 4 while -6 stays
        /// negative; non-negative indices pass through unchanged.
        /// </summary>
        public static int normalizeIndex(int index, int length) {
            if (index < 0) index += length;
            return index;
        }

        /// <summary>
        /// First and last components as a new two-component vector; a one-component vector gives
        /// that component twice.
        /// </summary>
        [JsonIgnore]
        public Vector EndPoints { get {
                return new Vector(new double[] {
                    this.values[0],
                    this.values[this.values.Length-1]
                });
        } }
        /// <summary>
        /// Writes the components into a new vector in reverse order; Transposed produces the same
        /// result.
        /// </summary>
        [JsonIgnore]
        public Vector Reverse { get {
                Vector result = Vector.ofSize(Length);
                int l = Length;
                for(int i=0;i<l;++i) {
                    result.values[l - i - 1] = this.values[i];
                }
                return result;
        } }
        /// <summary>
        /// Concatenates in argument order: one pass sums the lengths to size the result, and a
        /// second copies each vector's components after the previous ones.
        /// </summary>
        public static Vector Join(params Vector[] vectors) {

            int length = 0;
            foreach (Vector V in vectors) length += V.Length;
            Vector result = Vector.ofSize(length);
            int Index = 0;
            foreach (Vector V in vectors) {
                int c = V.Length;
                for (int i = 0; i < c; ++i) {
                    result.values[Index++] = V.values[i];
                }
            }
            return result;
        }
        /// <summary>
        /// Linear blend (1 - factor) * this + factor * b: 0 gives this, 1 gives b and 0.5 the
        /// midpoint, while factors outside 0 to 1 extrapolate.
        /// </summary>
        public Vector Interpolate(double factor, Vector b) {
            return (1 - factor) * this + factor * b;
        }
        public Vector Clone() {
            return new Vector(this);
        }
        /// <summary>
        /// Reads a fractional index by linear interpolation between the floor and ceiling samples,
        /// so 1.25 on &lt;10, 20, 30&gt; gives 20 + 0.25 * 10 = 22.5. Indices below 0 return First,
        /// those past the last sample return Last, and a whole-number index has lb equal to up and
        /// returns that sample.
        /// </summary>
        public double Interpolate(double index) {
            int lb = (int)Math.Floor(index);
            int up = (int)Math.Ceiling(index);
            if (lb < 0) return this.First;
            if (up >= this.Length)
                return this.Last;
            double y0 = this[lb];
            double y1 = this[up];
            double I = index - lb;
            return (y1 - y0) * I + y0;
        }

        /// <summary>
        /// ofValues shares the given array like the params constructor, while fromValues gets a
        /// separate array from ToArray.
        /// </summary>
        public static Vector ofValues(params double[] values) {
            return new Vector(values);
        }
        public static Vector fromValues(List<double> values) {
            return new Vector(values.ToArray());
        }
        /// <summary>
        /// Scales down to maxMagnitude while keeping direction, so &lt;3, 4&gt; with a limit of 2.5
        /// becomes &lt;1.5, 2&gt;; within the limit it returns this itself, not a copy.
        /// </summary>
        public Vector withMaxMagnitude(double maxMagnitude) {
            double magnitude = this.Magnitude;
            if(magnitude > maxMagnitude) {
                return maxMagnitude / magnitude * this;
            }
            return this;
        }
        /// <summary>
        /// Sum divided by Length; an empty vector gives 0 / 0, which is NaN for doubles.
        /// </summary>
        [JsonIgnore]
        public double Average { get { return Sum / Length; } }
        /// <summary>
        /// Direction of (X, Y) in radians from Math.Atan2, in the range -π to π; components past Y
        /// are ignored.
        /// </summary>
        [JsonIgnore]
        public double Angle { get { return Math.Atan2(Y, X); } }

        /// <summary>
        /// Returns a new vector with each component limited to the range Min to Max; NaN passes
        /// through, because both comparisons are false for it.
        /// </summary>
        public Vector Clamp(double Min, double Max) {
            int l = Length;
            Vector result = Vector.ofSize(l);
            var resValues = result.values;
            for (int i = 0; i < l; ++i) {
                double v = this.values[i];
                if (v < Min) resValues[i] = Min;
                else if (v > Max)
                    resValues[i] = Max;
                else resValues[i] = v;
            }
            return result;
        }

        /// <summary>
        /// Result holder for the aggregation members; only Aggregation fills count, and the
        /// derivative aggregations leave it at 0.
        /// </summary>
        internal struct VectorAggregation {
            public double Min;
            public double Max;
            public int count;
        }
        /// <summary>
        /// Scratch arrays that AdaptiveResample writes into; each array must hold as many entries
        /// as the input has points, because a pass can keep them all.
        /// </summary>
        internal class ResampleBuffer {
            public double[] srcX { get; set; }
            public double[] srcY { get; set; }
        }
        /// <summary>
        /// Thins a sampled curve (x, y). Each pass walks the points in overlapping even-odd-even
        /// triples, keeps each even-index point, and keeps the odd middle point only when its y
        /// lies more than allowableDelta from the straight line through its neighbours. Passes
        /// alternate between buffer1 and buffer2 as the destination and read the previous pass's
        /// output, so a pass never overwrites the data it reads. passes must be at least 1 for r_x
        /// and r_y to be set before the final copy.
        /// </summary>
        public static void AdaptiveResample(Vector x, Vector y, out Vector x2, out Vector y2,
            double allowableDelta, int passes,
            ResampleBuffer buffer1, ResampleBuffer buffer2) {
            if (x.Length != y.Length) throw new Exception("Vector lengths do not match.");
            int N = x.Length;
            double[] src_x = x.values;
            double[] src_y = y.values;
            double[] r_x = null;
            double[] r_y = null;
            var buffer = buffer1;
            for (int p = 0; p < passes; ++p) {
                var dst_x = buffer.srcX;
                var dst_y = buffer.srcY;
                double A = src_x[0];
                double B = src_y[0];
                int L = N - 1;
                int counter = 0;
                // Triples start at odd i and advance by two, so each even point ends one triple
                // and starts the next; only the first point of a triple is written here, and its
                // last point is written as the next triple's first.
                for (int i = 1; i < L; i += 2) {
                    double ax0 = A;
                    double ax1 = src_x[i];
                    double ax2 = src_x[i + 1];
                    double ay0 = B;
                    double ay1 = src_y[i];
                    double ay2 = src_y[i + 1];
                    A = ax2;
                    B = ay2;
                    // py is the y of the chord from (ax0, ay0) to (ax2, ay2) at ax1. With x = <0,
                    // 1, 2>, y = <0, 1, 2> gives py 1 and dy 0, so the middle point is dropped; y
                    // = <0, 5, 0> gives py 0 and dy 5, so it is kept when allowableDelta is below
                    // 5.
                    double py = ay0 + (ax1 - ax0) * (ay2 - ay0) / (ax2 - ax0);
                    dst_x[counter] = ax0;
                    dst_y[counter++] = ay0;
                    double dy = py - ay1;
                    if (dy < 0) dy = -dy;
                    if (dy > allowableDelta) {
                        dst_x[counter] = ax1;
                        dst_y[counter++] = ay1;
                    }
                }
                // With an even count the loop never wrote index N - 2, so it is appended here; for
                // N = 4 the loop covers indices 0 to 2 and this adds index 2 before the final
                // index 3.
                if (N % 2 == 0) {
                    dst_x[counter] = src_x[N - 2];
                    dst_y[counter++] = src_y[N - 2];
                }
                // The last point is kept on every pass, so the curve keeps its original end.
                dst_x[counter] = src_x[N - 1];
                dst_y[counter++] = src_y[N - 1];
                r_x = dst_x; r_y = dst_y;
                // The kept count becomes the input length for the next pass.
                N = counter;
                src_x = dst_x;
                src_y = dst_y;
                buffer = (buffer == buffer1) ? buffer2 : buffer1;
            }

            // Copies the final pass into new vectors sized to the kept count, so the results do
            // not share the scratch buffers.
            x2 = Vector.ofSize(N);
            y2 = Vector.ofSize(N);
            for (int i = 0; i < N; ++i) {
                x2[i] = r_x[i];
                y2[i] = r_y[i];
            }
        }
        /// <summary>
        /// Natural log of each component; zero gives negative infinity and negative values give
        /// NaN.
        /// </summary>
        public static Vector ln(Vector a) {
            int length = a.Length;
            Vector result = ofSize(length);
            for (int i = 0; i < length; ++i) {
                result.values[i] = Math.Log(a.values[i]);
            }
            return result;
        }
        public static Vector exp(Vector a) {
            int length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = Math.Exp(aval[i]);
            }
            return result;
        }
        /// <summary>
        /// Computes e^(-x) per component, the same as exp of the negated vector without building
        /// that vector.
        /// </summary>
        public static Vector expneg(Vector a) {
            int length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = Math.Exp(-aval[i]);
            }
            return result;
        }

        /// <summary>
        /// Computes e^(-a·x² - b·y²) per component, so a = b = 1 with x = 1 and y = 0 gives e^-1,
        /// about 0.368.
        /// </summary>
        public static Vector negexpAxxBxx(double a, Vector x, double b, Vector y) {
            int length = assertEqualLengths(x, y);
            Vector result = ofSize(length);
            var xval = x.values;
            var yval = y.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                double xVal = xval[i];
                double yVal = yval[i];
                rval[i] = Math.Exp(-a * xVal * xVal - b * yVal * yVal);
            }
            return result;
        }

        /// <summary>
        /// Same formula with per-component coefficients read through a[i] and b[i]; only x and y
        /// are passed to assertEqualLengths, so a and b must be at least as long.
        /// </summary>
        public static Vector negexpAxxBxx(Vector a, Vector x, Vector b, Vector y) {
            int length = assertEqualLengths(x, y);
            Vector result = ofSize(length);
            var xval = x.values;
            var yval = y.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                double xVal = xval[i];
                double yVal = yval[i];
                rval[i] = Math.Exp(-a[i] * xVal * xVal - b[i] * yVal * yVal);
            }
            return result;
        }
        /// <summary>
        /// Computes a + b·c·d per component, with a, c and d length-checked together; APlusbC below
        /// drops d.
        /// </summary>
        public static Vector APlusbCD(Vector a, double b, Vector c, Vector d) {
            var length = assertEqualLengths(a, c, d);
            Vector result = ofSize(length);
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = a.values[i] + b * c.values[i] * d.values[i];
            }
            return result;
        }

        public static Vector APlusbC(Vector a, double b, Vector c) {
            var length = assertEqualLengths(a, c);
            Vector result = ofSize(length);
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = a.values[i] + b * c.values[i];
            }
            return result;
        }

        /// <summary>
        /// Linear combinations with a trailing constant: sumOfProducts(2, &lt;1, 3&gt;, 1) gives
        /// &lt;3, 7&gt;, and each longer overload adds one more weighted vector.
        /// </summary>
        public static Vector sumOfProducts(double a, Vector A, double b) {
            int length = A.Length;
            Vector result = ofSize(length);
            var rval = result.values;
            var Aval = A.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = a * Aval[i] + b;
            }
            return result;
        }

        public static Vector sumOfProducts(double a, Vector A, double b, Vector B, double c) {
            var length = assertEqualLengths(A, B);
            Vector result = ofSize(length);
            var rval = result.values;
            var Aval = A.values;
            var Bval = B.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = a * Aval[i] + b * Bval[i] + c;
            }
            return result;
        }

        /// <summary>
        /// A is checked against B and against C in two calls, so all three must share one length.
        /// </summary>
        public static Vector sumOfProducts(double a, Vector A, double b, Vector B, double c, Vector C, double d) {
            var length = assertEqualLengths(A, B);
            assertEqualLengths(A, C);
            Vector result = ofSize(length);
            var rval = result.values;
            var Aval = A.values;
            var Bval = B.values;
            var Cval = C.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = a * Aval[i] + b * Bval[i] + c * Cval[i] + d;
            }
            return result;
        }
        public static Vector sumOfProducts(double a, Vector A, double b, Vector B, double c, Vector C, double d, Vector D, double e) {
            var length = assertEqualLengths(A, B);
            assertEqualLengths(A, C);
            assertEqualLengths(A, D);
            Vector result = ofSize(length);
            var rval = result.values;
            var Aval = A.values;
            var Bval = B.values;
            var Cval = C.values;
            var Dval = D.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = a * Aval[i] + b * Bval[i] + c * Cval[i] + d * Dval[i] + e;
            }
            return result;
        }

        /// <summary>
        /// Evaluates constant + a·v + b·v² per component, so a = 0, b = 1 and constant 1 on
        /// &lt;2&gt; gives &lt;5&gt;; the next overload adds c·v³.
        /// </summary>
        public static Vector sumPolynomic(Vector A, double a, double b, double constant) {
            int length = A.Length;
            Vector result = ofSize(length);
            var rval = result.values;
            var Aval = A.values;
            for (int i = 0; i < length; ++i) {
                double val = Aval[i];
                rval[i] = constant + a * val + b * val * val;
            }
            return result;
        }

        public static Vector sumPolynomic(Vector A, double a, double b, double c, double constant) {
            int length = A.Length;
            Vector result = ofSize(length);
            var rval = result.values;
            var Aval = A.values;
            for (int i = 0; i < length; ++i) {
                double val = Aval[i];
                rval[i] = constant + a * val + b * val * val + c * val * val * val;
            }
            return result;
        }

        /// <summary>
        /// The initializer replaces the one-element array holding len with a new zero-filled array
        /// of length len, so the result is len zeros; a negative len fails when the array is
        /// created.
        /// </summary>
        public static Vector ofSize(int len) {
            return new Vector(new double[] { len }) { values = new double[len] };
        }

        /// <summary>
        /// Each access builds a new zero vector, so callers can mutate the result freely;
        /// TransformAsAVector uses dim3 as its origin.
        /// </summary>
        public static Vector dim2 { get { return ofSize(2); } }
        public static Vector dim3 { get { return ofSize(3); } }

        /// <summary>
        /// Each component comes from rnd.NextDouble, in the range 0 up to but not including 1, and
        /// the array becomes a Vector through the implicit double[] conversion without copying.
        /// </summary>
        public static Vector ofRandom(System.Random rnd, int length) {
            double[] values = new double[length];
            for (int i = 0; i < length; ++i) {
                values[i] = rnd.NextDouble();
            }
            return values;
        }
        public static Vector abs(Vector v) {
            Vector result = ofSize(v.Length);
            for (int i = 0; i < result.Length; ++i) {
                result.values[i] = Math.Abs(v.values[i]);
            }
            return result;
        }

        /// <summary>
        /// Multiplies component-wise and then scales by constant through double * Vector, which
        /// allocates a second vector. The length comes from a alone, so b must be at least as long;
        /// the three-, four- and five-factor overloads below follow the same pattern.
        /// </summary>
        public static Vector Product(double constant, Vector a, Vector b) {
            int length = assertEqualLengths(a);
            length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var bval = b.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = aval[i] * bval[i];
            }
            return constant * result;
        }

        public static Vector Product(double constant, Vector a, Vector b, Vector c) {
            int length = assertEqualLengths(a);
            length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var bval = b.values;
            var cval = c.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = aval[i] * bval[i] * cval[i];
            }
            return constant * result;
        }

        public static Vector Product(double constant, Vector a, Vector b, Vector c, Vector d) {
            int length = assertEqualLengths(a);
            length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var bval = b.values;
            var cval = c.values;
            var dval = d.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = aval[i] * bval[i] * cval[i] * dval[i];
            }
            return constant * result;
        }

        public static Vector Product(double constant, Vector a, Vector b, Vector c, Vector d, Vector e) {
            int length = assertEqualLengths(a);
            length = a.Length;
            Vector result = ofSize(length);
            var aval = a.values;
            var bval = b.values;
            var cval = c.values;
            var dval = d.values;
            var eval = e.values;
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                rval[i] = aval[i] * bval[i] * cval[i] * dval[i] * eval[i];
            }
            return constant * result;
        }

        /// <summary>
        /// Here a.Length counts the vectors, while length is the component count. Each component
        /// starts at constant and multiplies in every vector's entry, so constant 2 with &lt;1,
        /// 2&gt; and &lt;3, 4&gt; gives &lt;6, 16&gt;.
        /// </summary>
        public static Vector Product(double constant, params Vector[] a) {
            int length = assertEqualLengths(a);
            int rows = a.Length;
            Vector result = ofSize(length);
            var rval = result.values;
            for (int i = 0; i < length; ++i) {
                double v = constant;
                for (int j = 0; j < rows; ++j) {
                    v *= a[j].values[i];
                }
                rval[i] = v;
            }
            return result;
        }

        /// <summary>
        /// Sums component products and scales once by constant at the end, so 2 with &lt;1, 2&gt;
        /// and &lt;3, 4&gt; gives 2·(3 + 8) = 22; the length comes from a alone.
        /// </summary>
        public static double SumOfProducts(double constant, Vector a, Vector b) {
            int length = assertEqualLengths(a);
            length = a.Length;
            double result = 0;
            var aval = a.values;
            var bval = b.values;
            for (int i = 0; i < length; ++i) {
                result += aval[i] * bval[i];
            }
            return constant * result;
        }

        public static double SumOfProducts(double constant, Vector a, Vector b, Vector c) {
            int length = assertEqualLengths(a);
            length = a.Length;
            double result = 0;
            var aval = a.values;
            var bval = b.values;
            var cval = c.values;
            for (int i = 0; i < length; ++i) {
                result += aval[i] * bval[i] * cval[i];
            }
            return constant * result;
        }

        public static double SumOfProducts(double constant, Vector a, Vector b, Vector c, Vector d) {
            int length = assertEqualLengths(a);
            length = a.Length;
            double result = 0;
            var aval = a.values;
            var bval = b.values;
            var cval = c.values;
            var dval = d.values;
            for (int i = 0; i < length; ++i) {
                result += aval[i] * bval[i] * cval[i] * dval[i];
            }
            return constant * result;
        }

        public static double SumOfProducts(double constant, Vector a, Vector b, Vector c, Vector d, Vector e) {
            int length = assertEqualLengths(a);
            length = a.Length;
            double result = 0;
            var aval = a.values;
            var bval = b.values;
            var cval = c.values;
            var dval = d.values;
            var eval = e.values;
            for (int i = 0; i < length; ++i) {
                result += aval[i] * bval[i] * cval[i] * dval[i] * eval[i];
            }
            return constant * result;
        }

        /// <summary>
        /// rows counts the vectors; the constant multiplies into each term before summing, which
        /// gives the same total as scaling once at the end.
        /// </summary>
        public static double SumOfProducts(double constant, params Vector[] a) {
            int length = assertEqualLengths(a);
            int rows = a.Length;
            double result = 0;
            for (int i = 0; i < length; ++i) {
                double v = constant;
                for (int j = 0; j < rows; ++j) {
                    v *= a[j].values[i];
                }
                result += v;
            }
            return result;
        }


        /// <summary>
        /// Reverses the component order into a new vector, giving the same result as Reverse.
        /// </summary>
        public Vector Transposed() {
            Vector result = ofSize(this.Length);
            int l = this.Length;
            for (int i = 0; i < l; ++i) {
                result.values[i] = this.values[l - i - 1];
            }
            return result;
        }

        /// <summary>
        /// Returns the first index whose value matches exactly, or -1; a NaN search value never
        /// matches, because NaN compares unequal to itself.
        /// </summary>
        public int indexOf(double value) {
            int l = this.Length;
            for (int i = 0; i < l; ++i) {
                if (this.values[i] == value) return i;
            }
            return -1;
        }
        /// <summary>
        /// Slope of each segment between consecutive (x, y) samples, one shorter than the inputs: x
        /// = &lt;0, 1, 3&gt; with y = &lt;0, 2, 3&gt; gives &lt;2, 0.5&gt;. A repeated x value
        /// divides by zero and gives infinity or NaN.
        /// </summary>
        public static Vector simpleDerivative(Vector x, Vector y) {
            int length = assertEqualLengths(x, y);
            Vector result = ofSize(length - 1);
            var xval = x.values;
            var yval = y.values;
            double firstX = xval[0];
            double firstY = yval[0];
            for (int i = 1; i < length; ++i) {
                double secondX = xval[i];
                double secondY = yval[i];
                result.values[i - 1] = (secondY - firstY) / (secondX - firstX);
                firstX = secondX;
                firstY = secondY;
            }
            return result;
        }
        /// <summary>
        /// Extremes of simpleDerivative's slopes without allocating them; count stays 0, and a
        /// single sample leaves Max at Double.MinValue and Min at Double.MaxValue.
        /// </summary>
        public static VectorAggregation simpleDerivativeAggregation(Vector x, Vector y) {
            int length = assertEqualLengths(x, y);

            var xval = x.values;
            var yval = y.values;
            double firstX = xval[0];
            double firstY = yval[0];
            double Max = Double.MinValue;
            double Min = Double.MaxValue;
            for (int i = 1; i < length; ++i) {
                double secondX = xval[i];
                double secondY = yval[i];
                double val = (secondY - firstY) / (secondX - firstX);
                Max = Max > val ? Max : val;
                Min = Min < val ? Min : val;
                firstX = secondX;
                firstY = secondY;
            }
            return new VectorAggregation {
                Min = Min,
                Max = Max
            };
        }
        /// <summary>
        /// Applies f to each component into a new vector, leaving this vector unchanged.
        /// </summary>
        public Vector map(Func<double, double> f) {
            Vector result = ofSize(this.Length);
            double[] v1 = this.values;
            double[] v2 = result.values;
            for (int i = 0; i < v1.Length; ++i) {
                v2[i] = f(v1[i]);
            }
            return result;
        }
        /// <summary>
        /// Tuples convert to new two- or three-component vectors, so (1.0, 2.0) can be written
        /// wherever a Vector is expected.
        /// </summary>
        public static implicit operator Vector((double, double) pt)  { return new Vector(new double[] { pt.Item1, pt.Item2 }); }
        public static implicit operator Vector((double, double, double) pt) { return new Vector(new double[] { pt.Item1, pt.Item2, pt.Item3 }); }
    }
}

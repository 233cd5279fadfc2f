/*
 * Fixed-length vector of NumericValue elements with element-wise arithmetic, comparisons that
 * produce Bector masks, reductions, finite-difference derivatives and conversions to plain vectors
 * and matrices. Most operations allocate a fresh result through ofSize and fill it in one indexed
 * loop over the inherited values array. mul, subMul and withValue instead overwrite this vector's
 * own array. Binary operations take their loop length from assertEqualLengths. ofValues and the
 * array conversion store the given array directly, so a vector built from an array shares it, and
 * in-place methods also change the caller's array.
 */
using System.Collections.Generic;
using System.Linq;

using static ixtaro.numerics.NumericsExtensions;
using static ixtaro.numerics.NumericValue;

namespace ixtaro.numerics
{
    class NumericVector : jalrofen.vectors.AbstractVector<NumericValue>
    {
        /// <summary>
        /// Starts from NumericValue.MaxValue and keeps the smaller of the running value and each
        /// element, so an empty vector returns MaxValue.
        /// </summary>
        public NumericValue Min
        {
            get {
                var min = NumericValue.MaxValue;
                foreach (var d in values) {
                    min = min < d ? min : d;
                }
                return min;
            }
        }
        
        /// <summary>
        /// Mirror of Min: starts from NumericValue.MinValue, so an empty vector returns MinValue.
        /// </summary>
        public NumericValue Max
        {
            get {
                var max = NumericValue.MinValue;
                foreach (var d in values) {
                    max = max > d ? max : d;
                }
                return max;
            }
        }
        
        /// <summary>
        /// Returns the element with the largest absolute value, keeping its sign: for [-3, 2, 3] it
        /// returns -3, because the later 3 does not strictly exceed the stored magnitude. An empty
        /// vector, or one where no magnitude exceeds MinValue, returns NaN.
        /// </summary>
        public NumericValue SignedMaxAbs
        {
            get {
                var maxAbs = NumericValue.MinValue;
                var signed = NumericValue.NaN;
                foreach (var v in values) {
                    if (v.Abs() > maxAbs) {
                        maxAbs = v.Abs();
                        signed = v;
                    }
                }
                return signed;
            }
        }
        
        /// <summary>
        /// Returns a new vector of each element times itself; magnitude builds on this.
        /// </summary>
        public NumericVector Squared
        {
            get {
                var len = Length;
                var ret = NumericVector.ofSize(len);
                var src = values;
                var dst = ret.values;
                for (int i = 0; i < len; i++) {
                    var d = src[i];
                    dst[i] = d * d;
                }
                return ret;
            }
        }
        /// <summary>
        /// Returns a new vector of each element raised to the third power; this vector is left
        /// unchanged.
        /// </summary>
        public NumericVector Cubed
        {
            get {
                var len = Length;
                var ret = NumericVector.ofSize(len);
                for (int i = 0; i < len; i++) {
                    var d = values[i];
                    ret.values[i] = d * d * d;
                }
                return ret;
            }
        }

        /// <summary>
        /// Finds both extremes in a single pass and returns them as the two-element vector [min,
        /// max]. An empty vector gives [MaxValue, MinValue].
        /// </summary>
        public NumericVector Aggregation
        {
            get {
                var max = NumericValue.MinValue;
                var min = NumericValue.MaxValue;
                foreach (var d in this.values) {
                    max = max > d ? max : d;
                    min = min < d ? min : d;
                }
                return NumericVector.ofValues(min, max);
            }
        }

        /// <summary>
        /// Copies the backing array, so resizing or reassigning slots in the clone does not reach
        /// this vector. Array.Clone copies the array, not the elements themselves, and a null array
        /// stays null.
        /// </summary>
        public NumericVector clone()
        {
            return new NumericVector {
                values = values?.Clone() as NumericValue[]
            };
        }

        // ---------- Operators ----------
        public static NumericVector operator +(NumericVector a, NumericVector b)
        {
            // The length returned by assertEqualLengths bounds the loop, so both operands are read
            // up to the same index.
            int len = assertEqualLengths(a, b);
            var sum = NumericVector.ofSize(len);
            for (int i = 0; i < len; i++) {
                sum.values[i] = a.values[i] + b.values[i];
            }
            return sum;
        }


        public static NumericVector operator -(NumericVector a, NumericVector b)
        {
            int len = assertEqualLengths(a, b);
            var diff = NumericVector.ofSize(len);
            for (int i = 0; i < len; i++) {
                diff.values[i] = a.values[i] - b.values[i];
            }
            return diff;
        }


        /// <summary>
        /// This is an element-wise product, not a dot product. Each result slot is a[i] * b[i].
        /// </summary>
        public static NumericVector operator *(NumericVector a, NumericVector b)
        {
            int len = assertEqualLengths(a, b);
            var prod = NumericVector.ofSize(len);
            var a_ = a.values;
            var b_ = b.values;
            var p_ = prod.values;
            for (int i = 0; i < len; i++) {
                p_[i] = a_[i] * b_[i];
            }
            return prod;
        }


        /// <summary>
        /// Divides element by element. A zero divisor is handled by NumericValue's own / operator.
        /// </summary>
        public static NumericVector operator /(NumericVector a, NumericVector b)
        {
            int len = assertEqualLengths(a, b);
            var div = NumericVector.ofSize(len);
            var a_ = a.values;
            var b_ = b.values;
            var d_ = div.values;
            for (int i = 0; i < len; i++) {
                d_[i] = a_[i] / b_[i];
            }
            return div;
        }

        /// <summary>
        /// Adds the scalar to every element and returns a new vector.
        /// </summary>
        public static NumericVector operator +(NumericVector a, NumericValue b)
        {
            var len = a.Length;
            var sum = NumericVector.ofSize(len);
            var a_ = a.values;
            var s_ = sum.values;
            for (int i = 0; i < len; i++) {
                s_[i] = a_[i] + b;
            }
            return sum;
        }

        public static NumericVector operator -(NumericVector a, NumericValue b)
        {
            var len = a.Length;
            var diff = NumericVector.ofSize(len);
            var a_ = a.values;
            var s_ = diff.values;
            for (int i = 0; i < len; i++) {
                s_[i] = a_[i] - b;
            }
            return diff;
        }

        /// <summary>
        /// A null vector yields null here rather than a vector.
        /// </summary>
        public static NumericVector operator *(NumericVector a, NumericValue b)
        {
            if (a == null)
                return null;

            var len = a.Length;
            var prod = NumericVector.ofSize(len);
            var a_ = a.values;
            var b_ = b;
            var s_ = prod.values;
            for (int i = 0; i < len; i++) {
                s_[i] = a_[i] * b_;
            }
            return prod;
        }

        public static NumericVector operator /(NumericVector a, NumericValue b)
        {
            var len = a.Length;
            var div = NumericVector.ofSize(len);
            var a_ = a.values;
            var s_ = div.values;
            for (int i = 0; i < len; i++) {
                s_[i] = a_[i] / b;
            }
            return div;
        }

        /// <summary>
        /// Addition commutes, so this forwards to the vector-first overload.
        /// </summary>
        public static NumericVector operator +(NumericValue b, NumericVector a)
        {
            return a + b;
        }

        // numVector - numValue is not commutative, so we need a new operator for this op
        public static NumericVector operator -(NumericValue b, NumericVector a)
        {
            // Computes b - a[i] for each element, so 10 - [1, 4] gives [9, 6]; the order is the
            // reverse of the vector-first overload.
            var len = a.Length;
            var diff = NumericVector.ofSize(len);
            var a_ = a.values;
            var s_ = diff.values;
            for (int i = 0; i < len; i++) {
                s_[i] = b - a_[i];
            }
            return diff;
        }

        public static NumericVector operator *(NumericValue b, NumericVector a)
        {
            return a * b;
        }

        // numVector / numValue is not commutative, so we need a new operator for this op
        public static NumericVector operator /(NumericValue b, NumericVector a)
        {
            // Computes b / a[i] for each element, so 12 / [3, 4] gives [4, 3].
            var len = a.Length;
            var div = NumericVector.ofSize(len);
            var a_ = a.values;
            var s_ = div.values;
            for (int i = 0; i < len; i++) {
                s_[i] = b / a_[i];
            }
            return div;
        }

        /// <summary>
        /// Masks a by b: positions where b is true copy a's element. The remaining positions keep
        /// the default value of the freshly allocated array.
        /// </summary>
        public static NumericVector operator *(NumericVector a, jalrofen.vectors.Bector b)
        {
            int len = assertEqualLengths(a, b);
            var prod = NumericVector.ofSize(len);

            for (int i = 0; i < len; i++) {
                if (b.values[i]) {
                    prod.values[i] = a.values[i];
                }
            }
            return prod;
        }

        /// <summary>
        /// Masking is symmetric, so this forwards to the vector-first overload.
        /// </summary>
        public static NumericVector operator *(jalrofen.vectors.Bector b, NumericVector a)
        {
            return a * b;
        }

        /// <summary>
        /// This = this - B * b;
        /// </summary>
        public void subMul(NumericValue b, NumericVector B, int start = 0)
        {
            // Updates in place from index start onward, leaving earlier entries untouched. For
            // example, this = [5, 7, 9], b = 2, B = [1, 1, 1] and start = 1 give [5, 5, 7].
            var len = assertEqualLengths(this, B);
            for (int i = start; i < len; i++) {
                values[i] -= b * B.values[i];
            }
        }

        /// <summary>
        /// Scales this vector's own array in place and returns nothing; the * operator gives a new
        /// vector instead.
        /// </summary>
        public void mul(NumericValue b)
        {
            var len = Length;
            for (int i = 0; i < len; i++) {
                values[i] *= b;
            }
        }

        // ---------- Utilities ----------

        public NumericVector slice(int start, int length)
        {
            // Copies length elements beginning at start into a new array, so the slice does not
            // share storage with this vector. A range past the end fails on array indexing.
            var _values = new NumericValue[length];
            for (int i = 0; i < length; i++) {
                _values[i] = this.values[i + start];
            }
            return new NumericVector {
                values = _values
            };
        }

        /// <summary>
        /// Builds a plain Vector from each element's cleanValue(), whereas toRawVector reads each
        /// element's value field directly.
        /// </summary>
        public jalrofen.vectors.Vector toCleanVector()
        {
            var vector = jalrofen.vectors.Vector.ofSize(Length);
            var len = Length;
            for (int i = 0; i < len; i++) {
                vector.values[i] = values[i].cleanValue();
            }
            return vector;
        }

        public jalrofen.vectors.Vector toRawVector()
        {
            var vector = jalrofen.vectors.Vector.ofSize(Length);
            var len = Length;
            for (int i = 0; i < len; i++) {
                vector.values[i] = values[i].value;
            }
            return vector;
        }

        /// <summary>
        /// Creates a NumericMatrix with constructor arguments (len, 1) and writes element i at
        /// index [0, i].
        /// </summary>
        public NumericMatrix toRowMatrix() {
            var len = Length;
            var ret = new NumericMatrix(len, 1);
            for (int i = 0; i < len; i++) {
                ret[0, i] = this[i];
            }
            return ret;
        }

        /// <summary>
        /// Limits each element to the range [_min, _max] in a new vector: [-1, 5, 9] clamped to [0,
        /// 8] gives [0, 5, 8]. The _min test runs first, so if _min exceeds _max every low element
        /// becomes _min.
        /// </summary>
        public NumericVector Clamp(NumericValue _min, NumericValue _max)
        {
            var len = Length;
            var ret = NumericVector.ofSize(len);
            var a = this.values;
            var r = ret.values;
            for (int i = 0; i < len; i++) {
                var v = a[i];
                if (v < _min) {
                    r[i] = _min;
                } else if (v > _max) {
                    r[i] = _max;
                } else {
                    r[i] = v;
                }
            }

            return ret;
        }

        /// <summary>
        /// Fills this vector's own array rather than a copy and returns this, so the call can be
        /// chained directly after ofSize.
        /// </summary>
        public NumericVector withValue(NumericValue value)
        {
            var len = Length;
            for (int i = 0; i < len; i++) {
                this.values[i] = value;
            }

            return this;
        }

        /// <summary>
        /// Splits vector into N+1 pieces ('slices'), where N is length of splitValues
        /// <para></para>
        /// slices defined as:
        /// <para>[ array[0] ; splitValues[0] ; ... ; splitValues[splitValues.Length -1 ] ; array[array.Length] ]</para>
        /// <para></para>
        /// For i in Slices.Length (where Slices is the output array)
        /// <para></para>
        /// For each value x in Slices[i] : splitValues[i-1] <= x < splitValues[i]
        /// </summary>
        /// <param name="splitValues"></param>
        /// <returns></returns>
        public NumericVector[] split(NumericValue[] splitValues)
        {
            // Worked trace: values [1, 2, 3, 5, 6] with splitValues [2, 5] record slice starts 1
            // and 4, and the end is set to 5. This gives the slices [1], [2, 3, 5] and [6].
            var sliceCount = splitValues.Length + 1;
            var ret = new NumericVector[sliceCount];
            var splitStart = new int[ret.Length];

            var thisLen = Length;
            var cutIdx = 0;
            // With no split values, this sentinel keeps the single slice covering the vector.
            var cutVal = splitValues.Length == 0
                    ? NumericsExtensions.approx(double.MaxValue)
                    : splitValues[0];

            var cutLen = splitValues.Length;
            var lastCut = cutLen - 1;
            // Slices are contiguous runs of positions, so the bounds in the summary hold only when
            // the elements are in ascending order.
            for (int i = 0; i < thisLen; /* manual iterator incremetation */) {
                // if last slice, then cut at end.
                var cut = cutIdx == lastCut ? values[i] > cutVal : values[i] >= cutVal;
                // i is not advanced after a cut, so the same element is retested against the next
                // split value. It may close several slices in a row, leaving empty slices between
                // them. The last split value uses strict >, so an element equal to it stays in the
                // slice before, as 5 does in the trace.
                if (cut) {
                    splitStart[cutIdx++] = i;
                    // Stops once every split value has produced a cut; the remaining elements fall
                    // into the final slice.
                    if (cutIdx >= sliceCount - 1)
                        break;
                    cutVal = splitValues[cutIdx];
                } else {
                    i += 1; // manual iterator incremetation.
                }

            }
            // Every slice whose cut was never reached starts at Length, so it and all later slices
            // are empty.
            for (int i = cutIdx; i < sliceCount; ++i) {
                splitStart[i] = this.Length;
            }

            // ---------------- copy as slices ----------------
            var check = 0;
            var idx = 0;
            for (int i = 0; i < sliceCount; ++i) {
                // Each slice runs from the previous start up to this one, so the lengths add up to
                // Length when the starts do not decrease.
                ret[i] = this.slice(idx, splitStart[i] - idx);
                idx = splitStart[i];
                check += ret[i].Length;
            }
            // throw exception if misused
            jalrofen.system.Conditions.assert.equals(Length, check, "Expected {0} but found {1}{2}", 0, "vec-splt");
            return ret;
        }

        /// <summary>
        /// Allocates a new array of length elements, each holding the type's default value.
        /// </summary>
        public static NumericVector ofSize(int length)
        {
            var values = new NumericValue[length];
            return new NumericVector {
                values = values
            };
        }

        /// <summary>
        /// Stores the given array itself without copying. Later in-place edits through this vector
        /// appear in the caller's array, and the reverse also holds.
        /// </summary>
        public static NumericVector ofValues(params NumericValue[] values)
        {
            return new NumericVector {
                values = values
            };
        }

        /// <summary>
        /// Wraps one approximated value in a single-element vector.
        /// </summary>
        public static NumericVector approx(double value)
        {
            var vector = new NumericVector();
            vector.values = new NumericValue[] { NumericsExtensions.approx(value) };
            return vector;
        }

        /// <summary>
        /// Approximates each double separately into a new array.
        /// </summary>
        public static NumericVector approx(params double[] values)
        {
            var _values = new NumericValue[values.Length];

            for (int i = 0; i < _values.Length; i++) {
                _values[i] = NumericValue.approx(values[i]);
            }

            return new NumericVector {
                values = _values
            };
        }

        /// <summary>
        /// Passes the plain vector's values array on to the params overload.
        /// </summary>
        public static NumericVector approx(jalrofen.vectors.Vector values)
        {
            return approx(values.values);
        }

        /// <summary>
        /// Returns a new vector whose elements are rebuilt with NumericValue.approx from each
        /// element's cleanValue(). This vector is left unchanged.
        /// </summary>
        public NumericVector withErrorReset()
        {
            var len = Length;
            var a = new NumericValue[len];
            for (int i = 0; i < len; i++) {
                a[i] = NumericValue.approx(this.values[i].cleanValue());
            }
            return ofValues(a);
        }

        /// <summary>
        /// Enumerates vectors twice, first to total the lengths and then to copy. The sequence must
        /// therefore yield the same vectors on both passes. Order is kept: joining [1, 2] and [3]
        /// gives [1, 2, 3].
        /// </summary>
        public static NumericVector Join(IEnumerable<NumericVector> vectors)
        {
            var size = 0;
            foreach (var vec in vectors) {
                size += vec.Length;
            }

            var ret = NumericVector.ofSize(size);

            var k = 0;
            foreach (var vec in vectors) {
                var len = vec.Length;
                for (int i = 0; i < len; ++i) {
                    ret.values[k++] = vec.values[i];
                }
            }

            return ret;
        }

        /// <summary>
        /// Vectors shorter than 10 print every element. Those with 10 or more print only the first
        /// 10 followed by an ellipsis, so a vector of exactly 10 also gets the ellipsis.
        /// </summary>
        public override string ToString()
        {
            if (this.values.Length < 10)
                return "<" + string.Join(", ", this.values) + ">";
            // "<...>" max length == 10
            return "<" + string.Join(", ", this.slice(0, 10).values) + "... >";
        }

        // -------------------- static implementations --------------------

        /// <summary>
        /// (Y[i+1] - Y[i]) / (X[i+1] - X[i])
        /// </summary>
        public static NumericVector simpleDerivative(NumericVector x, NumericVector y)
        {
            // Produces one forward difference per adjacent pair, so n points give n - 1 slopes.
            // For x = [0, 1, 3] and y = [0, 2, 6] the result is [2, 2]. The previous point is
            // carried in x0 and y0 instead of being read again.
            var len = assertEqualLengths(x, y) - 1;
            var ret = NumericVector.ofSize(len);
            var x_ = x.values;
            var y_ = y.values;
            NumericValue x0, y0, x1, y1;
            x0 = x_[0];
            y0 = y_[0];
            for (int i = 0; i < len; ++i) {
                x1 = x_[i + 1];
                y1 = y_[i + 1];
                ret.values[i] = (y1 - y0) / (x1 - x0);
                x0 = x1;
                y0 = y1;
            }
            return ret;
        }

        /// <summary>
        /// ( (Y[i+2] - Y[i-2]) - 8 (Y[i+1] - Y[i-1]) ) / ( (X[i+2] - X[i-2]) - 8 (X[i+1] - X[i-1]))
        /// </summary>
        public static NumericVector smoothDerivative(NumericVector x, NumericVector y)
        {
            // Two points are dropped at each end, so n points give n - 4 values, and output i
            // belongs to input i + 2.
            var len = assertEqualLengths(x, y) - 4;
            var ret = NumericVector.ofSize(len);
            var x_ = x.values;
            var y_ = y.values;
            var eightDot0 = pure(8.0);

            // This is a five-point sliding window. Slots 0 to 3 are loaded once before the loop;
            // each iteration then reads only the newest point and shifts every slot down by one.
            NumericValue x0, x1, x2, x3, x4;
            NumericValue y0, y1, y2, y3, y4;
            x0 = x_[0];
            x1 = x_[1];
            x2 = x_[2];
            x3 = x_[3];
            y0 = y_[0];
            y1 = y_[1];
            y2 = y_[2];
            y3 = y_[3];
            for (int i = 0; i < len; ++i) {
                x4 = x_[i + 4];
                y4 = y_[i + 4];
                // Both numerator and denominator are the negation of the summary's expressions, so
                // their ratio is unchanged. For x = [0, 1, 2, 3, 4] and y = 2x: num = 0 + 8(6 - 2)
                // - 8 = 24 and den = 0 + 8(3 - 1) - 4 = 12, giving 2.
                NumericValue num = y0 + eightDot0 * (y3 - y1) - y4;
                NumericValue den = x0 + eightDot0 * (x3 - x1) - x4;
                ret.values[i] = num / den;

                x0 = x1;
                x1 = x2;
                x2 = x3;
                x3 = x4;
                y0 = y1;
                y1 = y2;
                y2 = y3;
                y3 = y4;
            }

            return ret;
        }

        // ---------------- larger operations ----------------
        public static NumericVector APlusbCD(NumericVector A, NumericValue b, NumericVector C, NumericVector D)
        {
            // Computes A[i] + b * C[i] * D[i] in one pass without building the intermediate
            // vectors.
            var len = assertEqualLengths(A, C, D);
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;

            for (int i = 0; i < len; i++) {
                r_[i] = A.values[i] + b * C.values[i] * D.values[i];
            }

            return ret;
        }

        /// <summary>
        /// Positions where A[i] is at least zero get a. Negative positions keep the default element
        /// of the new array.
        /// </summary>
        public static NumericVector stepGreaterThanOrEqualToZero(NumericValue a, NumericVector A)
        {
            var len = A.Length;
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;
            var A_ = A.values;
            NumericValue z = pure(0);

            for (int i = 0; i < len; i++) {
                if (A_[i] >= z)
                    r_[i] = a;
            }

            return ret;
        }

        /// <summary>
        /// Computes a * A[i] * B[i] for each index into a new vector.
        /// </summary>
        public static NumericVector prod(NumericValue a, NumericVector A, NumericVector B)
        {
            var len = assertEqualLengths(A, B);
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;
            var A_ = A.values;
            var B_ = B.values;

            for (int i = 0; i < len; i++) {
                r_[i] = a * A_[i] * B_[i];
            }

            return ret;
        }

        /// <summary>
        /// Adds three equal-length vectors element by element.
        /// </summary>
        public static NumericVector sum(NumericVector A, NumericVector B, NumericVector C)
        {
            var len = assertEqualLengths(A, B, C);
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;
            var A_ = A.values;
            var B_ = B.values;
            var C_ = C.values;

            for (int i = 0; i < len; i++) {
                r_[i] = A_[i] + B_[i] + C_[i];
            }

            return ret;
        }

        /// <summary>
        /// Computes a * A[i] + b for each element: a = 2, A = [1, 3] and b = 1 give [3, 7].
        /// </summary>
        public static NumericVector sumOfProducts(NumericValue a, NumericVector A, NumericValue b)
        {
            var len = A.Length;
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;
            var A_ = A.values;

            for (int i = 0; i < len; i++) {
                r_[i] = a * A_[i] + b;
            }

            return ret;
        }

        /// <summary>
        /// Vector form of the scale-and-offset, with a separate scale and offset for each index.
        /// </summary>
        public static NumericVector sumOfProducts(NumericVector a, NumericVector A, NumericVector b)
        {
            var len = assertEqualLengths(a, A, b);
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;
            var a_ = a.values;
            var A_ = A.values;
            var b_ = b.values;

            for (int i = 0; i < len; i++) {
                r_[i] = a_[i] * A_[i] + b_[i];
            }

            return ret;
        }

        /// <summary>
        /// Computes a * A[i] + b * B[i] + c for each index, with A and B required to match in
        /// length.
        /// </summary>
        public static NumericVector sumOfProducts(NumericValue a, NumericVector A, NumericValue b, NumericVector B, NumericValue c)
        {
            var len = assertEqualLengths(A, B);
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;
            var A_ = A.values;
            var B_ = B.values;

            for (int i = 0; i < len; i++) {
                r_[i] = a * A_[i] + b * B_[i] + c;
            }

            return ret;
        }

        public static NumericVector sumOfProducts(NumericValue a, NumericVector A, NumericValue b, NumericVector B, NumericValue c, NumericVector C, NumericValue d)
        {
            // Lengths are checked pairwise against A, so B and C must each match A.
            var len = assertEqualLengths(A, B);
            assertEqualLengths(A, C);
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;
            var A_ = A.values;
            var B_ = B.values;
            var C_ = C.values;

            for (int i = 0; i < len; i++) {
                r_[i] = a * A_[i] + b * B_[i] + c * C_[i] + d;
            }

            return ret;
        }

        public static NumericVector sumOfProducts(NumericValue a, NumericVector A, NumericValue b, NumericVector B, NumericValue c, NumericVector C, NumericValue d, NumericVector D, NumericValue e)
        {
            // B, C and D are each checked against A before the four-term linear combination is
            // computed.
            var len = assertEqualLengths(A, B);
            assertEqualLengths(A, C);
            assertEqualLengths(A, D);
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;
            var A_ = A.values;
            var B_ = B.values;
            var C_ = C.values;
            var D_ = D.values;

            for (int i = 0; i < len; i++) {
                r_[i] = a * A_[i] + b * B_[i] + c * C_[i] + d * D_[i] + e;
            }

            return ret;
        }

        /// <summary>
        /// Evaluates constant + a*v + b*v*v for each element. A = [2], a = 1, b = 3 and constant =
        /// 4 give 4 + 2 + 12 = 18.
        /// </summary>
        public static NumericVector sumPolynomic(NumericVector A, NumericValue a, NumericValue b, NumericValue constant)
        {
            var len = A.Length;
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;
            var A_ = A.values;

            for (int i = 0; i < len; i++) {
                var v = A_[i];
                r_[i] = constant + a * v + b * v * v;
            }

            return ret;
        }

        /// <summary>
        /// Cubic version of the element-wise polynomial, adding c*v*v*v to the quadratic terms.
        /// </summary>
        public static NumericVector sumPolynomic(NumericVector A, NumericValue a, NumericValue b, NumericValue c, NumericValue constant)
        {
            var len = A.Length;
            var ret = NumericVector.ofSize(len);
            var r_ = ret.values;
            var A_ = A.values;

            for (int i = 0; i < len; i++) {
                var v = A_[i];
                r_[i] = constant + a * v + b * v * v + c * v * v * v;
            }

            return ret;
        }

        /// <summary>
        /// Returns a Bector mask rather than a bool, with true wherever the element is strictly
        /// greater than b.
        /// </summary>
        public static jalrofen.vectors.Bector operator >(NumericVector a, NumericValue b)
        {
            var len = a.Length;
            var ret = jalrofen.vectors.Bector.ofSize(len);
            var r_ = ret.values;
            var a_ = a.values;
            var b_ = b;

            for (int i = 0; i < len; i++) {
                r_[i] = a_[i] > b_;
            }

            return ret;
        }

        public static jalrofen.vectors.Bector operator <(NumericVector a, NumericValue b)
        {
            var len = a.Length;
            var ret = jalrofen.vectors.Bector.ofSize(len);
            var r_ = ret.values;
            var a_ = a.values;
            var b_ = b;

            for (int i = 0; i < len; i++) {
                r_[i] = a_[i] < b_;
            }

            return ret;
        }

        public static jalrofen.vectors.Bector operator >=(NumericVector a, NumericValue b)
        {
            var len = a.Length;
            var ret = jalrofen.vectors.Bector.ofSize(len);
            var r_ = ret.values;
            var a_ = a.values;
            var b_ = b;

            for (int i = 0; i < len; i++) {
                r_[i] = a_[i] >= b_;
            }

            return ret;
        }

        public static jalrofen.vectors.Bector operator <=(NumericVector a, NumericValue b)
        {
            var len = a.Length;
            var ret = jalrofen.vectors.Bector.ofSize(len);
            var r_ = ret.values;
            var a_ = a.values;
            var b_ = b;

            for (int i = 0; i < len; i++) {
                r_[i] = a_[i] <= b_;
            }

            return ret;
        }

        /// <summary>
        /// Element equality is decided by isZero on the difference rather than by exact comparison,
        /// so the tolerance is whatever isZero applies.
        /// </summary>
        public static jalrofen.vectors.Bector operator ==(NumericVector a, NumericValue b)
        {
            var len = a.Length;
            var ret = jalrofen.vectors.Bector.ofSize(len);
            var r_ = ret.values;
            var a_ = a.values;
            var b_ = b;

            for (int i = 0; i < len; i++) {
                r_[i] = (a_[i] - b_).isZero();
            }

            return ret;
        }

        public static jalrofen.vectors.Bector operator !=(NumericVector a, NumericValue b)
        {
            // Negates the mask from == using the Bector ! operator.
            return !(a == b);
        }

        // ---------- Common Java implementations

        public override bool Equals(object obj)
        {
            // Arguments that are not a NumericVector, and vectors of different length, return
            // false. Otherwise every element difference must pass isZero.
            var other = obj as NumericVector;
            var len = this.Length;
            // The cast forces a reference null check instead of the overloaded == operator, which
            // returns a Bector.
            if ((object)other == null)
                return false;
            if (this.Length != other.Length)
                return false;
            for (int i = 0; i < len; i++) {
                var d = values[i] - other.values[i];
                if (!d.isZero())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Combines element hashes as result = 31 * result + hash, so element order matters. An
        /// empty vector falls back to base.GetHashCode().
        /// </summary>
        public override int GetHashCode()
        {
            var len = this.Length;
            if (len <= 0)
                return base.GetHashCode();
            var result = 0;

            for (int i = 0; i < len; i++) {
                result = 31 * result + values[i].GetHashCode();
            }
            return result;
        }

        // ---------- Misc ----------

        public static implicit operator NumericVector(NumericValue[] values)
        {
            // Wraps the array through ofValues, so the new vector shares it.
            return NumericVector.ofValues(values);
        }

        /// <summary>
        /// Returns a new vector of absolute values; this vector is unchanged.
        /// </summary>
        public NumericVector Abs()
        {
            var len = this.Length;
            var vec = NumericVector.ofSize(len);
            for (int i = 0; i < len; i++) {
                vec.values[i] = values[i].Abs();
            }
            return vec;
        }


        public NumericValue sum()
        {
            var len = Length;
            // Accumulation starts from pure(0), which is what an empty vector returns.
            NumericValue sum = pure(0);
            for (int i = 0; i < len; i++) {
                sum += values[i];
            }
            return sum;
        }

        /// <summary>
        /// Euclidean length, the square root of the sum of squares, so [3, 4] gives 5.
        /// </summary>
        public NumericValue magnitude()
        {
            return NumericValue.sqrt(Squared.sum());
        }

        /// <summary>
        /// Divides each element by magnitude into a new vector, so [3, 4] becomes [0.6, 0.8].
        /// </summary>
        public NumericVector unit()
        {
            return this / magnitude();
        }

        // ---------- implicit conversions ----------

        public static implicit operator NumericVector((NumericValue, NumericValue) pt)
        {
            // Lets an (x, y) tuple be used wherever a NumericVector is expected, as a two-element
            // vector.
            return NumericVector.ofValues(pt.Item1, pt.Item2);
        }

        public static implicit operator NumericVector((NumericValue, NumericValue, NumericValue) pt)
        {
            return NumericVector.ofValues(pt.Item1, pt.Item2, pt.Item3);
        }
    }
}

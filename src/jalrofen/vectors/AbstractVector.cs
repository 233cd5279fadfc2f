/*
 * Base for fixed-size vectors that wrap a plain array of struct values, exposing it to JSON only
 * through Values while the convenience accessors are JSON-ignored. Every accessor reads and writes
 * the shared values array directly, so subclasses must assign it before any member is used.
 */
using jalrofen.system;
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;
using static jalrofen.system.Conditions;
using static jalrofen.util.logging.LoggingLevel;

namespace jalrofen.vectors
{
    internal abstract class AbstractVector<T>: IVector where T: struct
    {
		[JsonIgnore] public T[] values;
        public T[] Values
		{
            get => values; set => values = value;
		}

        [JsonIgnore] public int Length => values.Length;

        [JsonIgnore] public T First { get => values[0]; set => values[0] = value; }

        [JsonIgnore] public T Last { get => values[values.Length - 1]; set => values[values.Length - 1] = value; }

        /// <summary>
        /// Checks through assert.equals that the vector holds exactly one element before reading or
        /// writing it via First.
        /// </summary>
        [JsonIgnore] public T Single { get
            {
                assert.equals(1, Length, "The length of the vector is not exactly 1.", 0, "av-sngl-get", null, null);
                return First;
            }
            set
            {
                assert.equals(1, Length, "The length of the vector is not exactly 1.", 0, "av-sngl-set", null, null);
                First = value;
            }}

        [JsonIgnore] public T X { get => values[0]; set => values[0] = value; }

        [JsonIgnore] public T Y { get => values[1]; set => values[1] = value; }

        [JsonIgnore] public T Z { get => values[2]; set => values[2] = value; }

        /// <summary>
        /// A negative index counts from the end: with Length 4, index -1 becomes 3; indices below
        /// -Length still fall outside the array.
        /// </summary>
        [JsonIgnore]
        public T this[int i]
        {
            get
            {
                if (i < 0)
                {
                    i += Length;
                }
                return values[i];
            }
            set
            {
                if (i < 0)
                {
                    i += Length;
                }
                values[i] = value;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)] protected static int assertEqualLengths(IVector a, IVector b) => a.Length;
	
        /// <summary>
        /// Returns the first vector's length, or -1 when called with no vectors; the other vectors'
        /// lengths are not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static int assertEqualLengths(params IVector[] a)
        {
            if (a.Length == 0)
            {
		        return -1;
	        }

	        return a[0].Length;
        }
    }
}

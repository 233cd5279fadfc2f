/*
 * Boolean vector used as a mask: elementwise logic and comparison operators build new Bectors,
 * while scalar multiplication and Select turn a mask into numeric Vectors. Binary Bector operators
 * work over the shorter operand's length, so the result drops the longer one's tail, and each
 * Bector result gets its backing array through ofSize.
 */
using System;

namespace jalrofen.vectors
{
    internal class Bector: AbstractVector<bool>
    {
        public bool Any { get
            {
                foreach(bool i in values)
                {
                    if(i) { return true;  }
                }
                return false;
            } }

        public bool All
        {
            get
            {
                foreach (bool i in values)
                {
                    if (!i) { return false; }
                }
                return true;
            }
        }

        /// <summary>
        /// Leaves values null; ofSize assigns the array right after construction.
        /// </summary>
        protected Bector() { }

        /// <summary>
        /// Clones the array so the copy and the source can change independently.
        /// </summary>
        public Bector(Bector v) => values = v.values.Clone() as bool[];

        public static Bector operator *(Bector a,  Bector b)
        {
            // Lengths 3 and 5 give a 3-element result; the extra elements of the longer operand
            // are ignored.
            int l = Math.Min(a.Length, b.Length);
            Bector r = ofSize(l);
            for (int i = 0; i < l; i++)
            {
                r.values[i] = a.values[i] && b.values[i];
            }
            return r;
        }

        public static Bector operator +(Bector a, Bector b)
        {
            int l = Math.Min(a.Length, b.Length);
            Bector r = ofSize(l);
            for (int i = 0; i < l; i++)
            {
                r.values[i] = a.values[i] || b.values[i];
            }
            return r;
        }
		
        /// <summary>
        /// Positions where b is true get a; the rest keep whatever Vector.ofSize stored there.
        /// </summary>
        public static Vector operator *(double a, Bector b)
        {
            int l = b.Length;
            Vector r = Vector.ofSize(l);
            for (int i = 0; i < l; i++)
            {
                if (b.values[i]) { r.values[i] = a; }
            }
            return r;
        }
		
        public static Vector operator *(Bector b, double a) => a * b;

		
        /// <summary>
        /// Compares elementwise and returns a mask, not a single bool; Equals reduces it with All
        /// after checking that the lengths match.
        /// </summary>
        public static Bector operator == (Bector a, Bector b)
        {
            int l = Math.Min(a.Length, b.Length);
            Bector r = ofSize(l);
            for (int i = 0; i < l; i++)
            {
                r.values[i] = a.values[i] == b.values[i];
            }
            return r;
        }

		
        public static Bector operator != (Bector a, Bector b)
        {
            int l = Math.Min(a.Length, b.Length);
            Bector r = ofSize(l);
            for (int i = 0; i < l; i++)
            {
                r.values[i] = !(a.values[i] == b.values[i]);
            }
            return r;
        }
		
        public override bool Equals(Object obj) => obj is Bector b && Length == b.Length && (this == b).All;
		
        public override int GetHashCode() {
            int l = Length;
            if (l <= 0) { return base.GetHashCode(); }
            int i = 0;
            // bool hashes as 1 or 0, so [true, false] gives (0*31+1)*31+0 = 31.
            for (int j = 0; j < l; j++) { i = 31 * i + values[j].GetHashCode(); }
            return i;
        }
		
        public static Bector operator ! (Bector a)
        {
            int l = a.Length;
            Bector r = ofSize(l);
            for (int i = 0; i < l; i++)
            {
                r.values[i] = !a.values[i];
            }
            return r;
        }

        /// <summary>
        /// Counts the true entries first to size the result, then copies src elements at true
        /// positions in order: mask [true, false, true] over [5, 6, 7] gives [5, 7]. src must reach
        /// at least the last true index.
        /// </summary>
        public Vector Select (Vector src)
        {
            int count = 0;
            foreach (bool i in values)
            {
                if (i) { count++; }
            }

            Vector result = Vector.ofSize(count);

            int j = 0;
            int k = 0;
            foreach (bool i in values)
            {
                if (i) { result[j++] = src[k]; }
                k++;
            }

            return result;
        }
		
        public static Bector ofSize(int Size) => new Bector() {values = new bool[Size]};
    }
}

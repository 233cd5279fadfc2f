/*
 * Adapts a two-argument comparison delegate to IComparer<T>, so each Compare call is forwarded to
 * it unchanged.
 */
using System;
using System.Collections.Generic;

namespace jalrofen.util.collections
{
    class AnonymousComparer<T> : IComparer<T>
    {
        private readonly Func<T, T, int> comparer;

        public AnonymousComparer(Func<T, T, int> comparer)
        {
            this.comparer = comparer;
        }

        public int Compare(T x, T y)
        {
            return comparer(x, y);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace jalrofen.util.collections
{
    /// <summary>
    /// Collection operations under the names the code uses across platforms (map, filter, flatMap...).
    /// </summary>
    static class SystemCollectionsExtensions
    {
        /// <summary>
        /// Lazy like Select: f runs again each time the result is enumerated.
        /// </summary>
        public static IEnumerable<R> map<T, R>(this IEnumerable<T> self, Func<T, R> f) => self.Select(f);

        /// <summary>
        /// The int passed to f is the item's zero-based index.
        /// </summary>
        public static IEnumerable<R> map<T, R>(this IEnumerable<T> self, Func<T, int, R> f) => self.Select(f);

        public static IEnumerable<T> filter<T>(this IEnumerable<T> self, Func<T, bool> predicate) => self.Where(predicate);

        public static IEnumerable<R> flatMap<T, R>(this IEnumerable<T> self, Func<T, IEnumerable<R>> f) => self.SelectMany(f);

        public static IEnumerable<T> concat<T>(this IEnumerable<T> self, IEnumerable<T> other) => self.Concat(other);

        public static T[] toArray<T>(this IEnumerable<T> self) => self.ToArray();

        /// <summary>
        /// Enumerates at once, unlike the lazy wrappers around it.
        /// </summary>
        public static void forEach<T>(this IEnumerable<T> self, Action<T> action)
        {
            foreach (var item in self)
            {
                action(item);
            }
        }

        /// <summary> The action on each item with its index. </summary>
        public static void forEach<T>(this IEnumerable<T> self, Action<T, int> action)
        {
            var index = 0;
            foreach (var item in self)
            {
                // The index starts at 0 and counts the items actually enumerated.
                action(item, index++);
            }
        }

        /// <summary> The action on the value where there is one. </summary>
        public static void forEach<T>(this T? self, Action<T> action) where T : struct
        {
            if (self.HasValue)
            {
                action(self.Value);
            }
        }

        public static bool any<T>(this IEnumerable<T> self, Func<T, bool> predicate) => self.Any(predicate);

        /// <summary>
        /// Null both on an empty sequence and when the first element is null.
        /// </summary>
        public static T? first<T>(this IEnumerable<T> self) where T : class => self.FirstOrDefault();

        /// <summary>
        /// The ! only quiets nullable analysis; the nulls are already filtered out.
        /// </summary>
        public static IEnumerable<T> notNull<T>(this IEnumerable<T?> self) where T : class => self.Where(a => a != null)!;

        /// <summary>
        /// Unwraps, so the result holds T, not T?.
        /// </summary>
        public static IEnumerable<T> notNull<T>(this IEnumerable<T?> self) where T : struct => self.Where(a => a.HasValue).Select(a => a!.Value);

        /// <summary> The value under the key, or null where there is none. </summary>
        public static V? maybeGet<K, V>(this IDictionary<K, V> self, K key) where V : struct =>
                key != null && self.TryGetValue(key, out var value) ? value : null;

        /// <summary> The value under the key, or null where there is none. </summary>
        public static V? tryGet<K, V>(this IDictionary<K, V> self, K key) where V : class =>
                key != null && self.TryGetValue(key, out var value) ? value : null;

        /// <summary>
        /// Order follows the dictionary's enumeration; for Dictionary that order is not guaranteed.
        /// </summary>
        public static (K, V)[] toTuples<K, V>(this IDictionary<K, V> self) => self.Select(a => (a.Key, a.Value)).ToArray();

        /// <summary>
        /// Duplicate keys are kept, each key listing its values in input order.
        /// </summary>
        public static ILookup<K, V> toLookup<K, V>(this IEnumerable<(K, V)> self) => self.ToLookup(a => a.Item1, a => a.Item2);

        /// <summary>
        /// Unlike toLookup, a duplicate key throws ArgumentException and a null key
        /// ArgumentNullException.
        /// </summary>
        public static Dictionary<K, V> toDictionary<K, V>(this IEnumerable<(K, V)> self) => self.ToDictionary(a => a.Item1, a => a.Item2);

        /// <summary> Flattens a sequence of optional values into the values that are there. </summary>
        public static IEnumerable<T> flatMap<T>(this IEnumerable<T?> self) where T : struct => self.Where(a => a.HasValue).Select(a => a!.Value);

        /// <summary> Flattens a sequence of optional values into the values that are there. </summary>
        public static IEnumerable<T> flatMap<T>(this IEnumerable<T> self) => self.Where(a => a != null);

        public static IEnumerable<T> filter<T>(this IEnumerable<T> self, Func<T, int, bool> predicate) => self.Where(predicate);

        /// <summary>
        /// Stable: equal items keep their input order.
        /// </summary>
        public static IEnumerable<T> sort<T>(this IEnumerable<T> self, bool increasing) => increasing ? self.OrderBy(a => a) : self.OrderByDescending(a => a);

        /// <summary>
        /// Groups come in order of each key's first appearance; items keep input order inside them.
        /// </summary>
        public static IEnumerable<(K category, T[] list)> groupBy<T, K>(this IEnumerable<T> self, Func<T, K> key) => self.GroupBy(key).Select(g => (g.Key, g.ToArray()));

        /// <summary>
        /// Default equality; the first occurrence of each item is kept, in order.
        /// </summary>
        public static IEnumerable<T> distinct<T>(this IEnumerable<T> self) => self.Distinct();

        /// <summary>
        /// Lazy, while prepend below builds an array at once.
        /// </summary>
        public static IEnumerable<T> appended<T>(this IEnumerable<T> self, T item) => self.Append(item);

        public static T[] prepend<T>(this IEnumerable<T> self, T item) => self.Prepend(item).ToArray();

        /// <summary> The function of the value where there is one, else null. </summary>
        public static R? map<T, R>(this T? self, Func<T, R> f) where T : struct where R : struct =>
                self.HasValue ? f(self.Value) : null;

        /// <summary> The function of the value as a sequence of one item where there is a value, else of none. </summary>
        public static IEnumerable<R> map2<T, R>(this T? self, Func<T, R> f) where T : struct =>
                self.HasValue ? new[] { f(self.Value) } : Enumerable.Empty<R>();

        /// <summary> The greatest item, or null where there is none. </summary>
        public static T? max<T>(this IEnumerable<T> self) where T : struct, IComparable<T>
        {
            // Starts at null, so an empty sequence gives null rather than throwing as
            // Enumerable.Max does.
            T? result = null;
            foreach (var item in self)
            {
                // Strictly greater, so of equal maxima the first is kept.
                if (result == null || item.CompareTo(result.Value) > 0) result = item;
            }
            return result;
        }

        /// <summary> The least item, or null where there is none. </summary>
        public static T? min<T>(this IEnumerable<T> self) where T : struct, IComparable<T>
        {
            T? result = null;
            foreach (var item in self)
            {
                // Strictly less, so of equal minima the first is kept.
                if (result == null || item.CompareTo(result.Value) < 0) result = item;
            }
            return result;
        }

        /// <summary> The first element, or null where there is none. (The unused parameter only tells this overload from the one for classes.) </summary>
        public static T? first<T>(this IEnumerable<T> self, T? _ = null) where T : struct
        {
            // Returns on the first element, so only one element is ever read.
            foreach (var item in self) return item;
            return null;
        }

        /// <summary> The first element, or null where there is none. </summary>
        public static T? first<T>(this IEnumerable<T?> self) where T : struct => self.FirstOrDefault();

        /// <summary>
        /// Stops at the first element; it only checks whether one exists.
        /// </summary>
        public static bool any<T>(this IEnumerable<T> self) => self.Any();

        /// <summary>
        /// Same as pipe in ObjectExtensions.
        /// </summary>
        public static R let<T, R>(this T self, Func<T, R> f) => f(self);

        /// <summary> The elements of every inner array, in order. </summary>
        public static IEnumerable<T> flatMap<T>(this IEnumerable<T[]> self) => self.SelectMany(a => a);

        /// <summary> The values of f that are there, the nulls left out. </summary>
        public static IEnumerable<R> flatMap<T, R>(this IEnumerable<T> self, Func<T, R?> f) where R : struct => self.Select(f).flatMap();

        /// <summary>
        /// Stable: ties keep their input order in either direction.
        /// </summary>
        public static IEnumerable<T> sort<T, K>(this IEnumerable<T> self, Func<T, K> key, bool increasing = true) =>
                increasing ? self.OrderBy(key) : self.OrderByDescending(key);

        public static IEnumerable<R> flatMap<T, R>(this IEnumerable<T> self, Func<T, int, IEnumerable<R>> f) => self.SelectMany(f);

        /// <summary> The equal elements together, in order of first appearance. </summary>
        public static IEnumerable<(T, T[])> group<T>(this IEnumerable<T> self) => self.GroupBy(a => a).Select(g => (g.Key, g.ToArray()));

        /// <summary> The value where there is one, else the value of f. </summary>
        public static T getOrElse<T>(this T? self, Func<T> f) where T : struct => self ?? f();

        /// <summary> The function of the value where there is one (itself maybe null), else null. </summary>
        public static R? flatMap<T, R>(this T? self, Func<T, R?> f) where T : struct where R : struct =>
                self.HasValue ? f(self.Value) : null;

        /// <summary> The function of the value where there is one, else null. (The unused parameter only tells this overload from the one for structs.) </summary>
        public static R? map<T, R>(this T? self, Func<T, R> f, R? _ = null) where T : struct where R : class =>
                self.HasValue ? f(self.Value) : null;

        /// <summary> The value as a sequence: one element where there is one, else none. </summary>
        public static IEnumerable<T> asStream<T>(this T? self) where T : struct
        {
            // Lazy: nothing, not even the HasValue check, runs until enumerated.
            if (self.HasValue) yield return self.Value;
        }

        /// <summary> The elements of the function of the value where there is one, else none. </summary>
        public static IEnumerable<R> flatMap<T, R>(this T? self, Func<T, IEnumerable<R>> f) where T : struct =>
                self.HasValue ? f(self.Value) : Enumerable.Empty<R>();

        /// <summary> flatMap under the name some callers use. </summary>
        public static IEnumerable<R> flatMap2<T, R>(this T? self, Func<T, IEnumerable<R>> f) where T : struct => self.flatMap(f);

        /// <summary> The one element; throws when there is not exactly one. </summary>
        public static T single<T>(this IEnumerable<T> self) => self.Single();
    }
}

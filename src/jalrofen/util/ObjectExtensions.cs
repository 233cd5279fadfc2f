using System;

namespace jalrofen.util
{
	/// <summary>
	/// Same as let in SystemCollectionsExtensions: both only call f on the receiver.
	/// </summary>
	static class ObjectExtensions
	{
		/// <summary> Hands the value on to a function: x.pipe(f) is f(x). </summary>
		public static R pipe<T, R>(this T self, Func<T, R> f) => f(self);
	}
}

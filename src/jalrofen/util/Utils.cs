/*
 * Min and max helpers, plus an enum parse that returns null on failure.
 */
using System;

namespace jalrofen.util
{
	class Utils
	{
		public static double min(double a, double b) { return a < b ? a : b; }
		public static int min(int a, int b) { return a < b ? a : b; }

		public static double max(double a, double b) { return a > b ? a : b; }
		public static int max(int a, int b) { return a > b ? a : b; }

		public static T? tryParse<T>(string str) where T : struct
		{
			// Enum.TryParse also accepts numeric strings.
			if (!Enum.TryParse(str, out T result))
			{
				return null;
			}
			return result;
		}
	}
}

/*
 * Converts between DateTime and a long count of milliseconds since 1970-01-01, and formats either
 * form as an ISO-8601 string to the second with a literal Z. The DateTime Kind is never consulted;
 * only ticks are used, so inputs must already be UTC.
 */
using System;
using System.Runtime.CompilerServices;

namespace jalrofen.util
{
	static class TimestampService
	{
		/// <summary> Fast </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long currentJavaTimestamp()
		{
			return javaTimestampFromUtcDateTime(DateTime.UtcNow);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static long javaTimestampFromUtcDateTime(this DateTime utcDate)
		{
			// Integer division truncates, so a time 1.9 ms after the epoch gives 1.
			return (utcDate.Ticks - (new DateTime(1970, 1, 1)).Ticks) / TimeSpan.TicksPerMillisecond;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static DateTime utcDateTimeFromJavaTimestamp(long javaTimestamp)
		{
			DateTime epoch = new DateTime(1970, 1, 1);
			long milliseconds = javaTimestamp * TimeSpan.TicksPerMillisecond;
			return new DateTime(epoch.Ticks + milliseconds);
		}

		/// <summary> Slow </summary>
		internal static string toZuluString(DateTime date)
		{
			// Z is written as a literal and the date is not converted, so a local time would be
			// mislabelled.
			return date.ToString("yyyy'-'MM'-'ddTHH':'mm':'ss'Z'", System.Globalization.CultureInfo.InvariantCulture);
		}

		internal static string toZuluString(long javaTimestamp)
		{
			return toZuluString(utcDateTimeFromJavaTimestamp(javaTimestamp));
		}
	}
}

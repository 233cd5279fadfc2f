/*
 * Parses and formats UTC date strings with the invariant culture. parseCliDate tries a general
 * parse first and falls back to the exact Zulu pattern, which throws FormatException when the
 * input doesn't match.
 */
using System;
using System.Buffers;
using System.Globalization;
using jalrofen.utils;
using jalrofen.util.logging;
using static jalrofen.system.Conditions;

namespace obdatro.utils;

internal class DateUtils
{
  public static DateTime parseCliDate(string cliDate)
  {
    // AssumeUniversal treats input without a zone as UTC, and AdjustToUniversal returns a DateTime
    // of kind Utc.
    if (DateTime.TryParse(cliDate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var pointInTime))
    {
      return pointInTime;
    }
    
    return parseZulu(cliDate);
  }
  public static DateTime parseZulu(string zuluString)
  {
    return DateTime.ParseExact(zuluString, "yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture,
      DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
  }

  public static DateTime parseAffiliateTimestamp(string affiliateDateTime)
  {
    return DateTime.ParseExact(affiliateDateTime, "yyyy-MM-dd' 'HH:mm:ss", CultureInfo.InvariantCulture,
      DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
  }

  /// <summary>
  /// The fields are formatted as they stand with a literal Z appended, and no conversion to UTC
  /// happens here.
  /// </summary>
  public static string toJavaZuluString(DateTime dateTime)
  {
    return dateTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'", CultureInfo.InvariantCulture);
  }

  public static string toSimpleDateOnly(DateTime dateTime)
  {
    return dateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
  }

  /// <summary>
  /// Gives the current UTC day as yyyy-MM-dd.
  /// </summary>
  public static string todayTag {
    get
    {
      return toSimpleDateOnly(DateTime.UtcNow);
    }
  }

  /// <summary>
  /// Checks that seconds, minutes, hours and milliseconds are all zero.
  /// </summary>
  public static void assertZeroTimeComponents(DateTime dateTime)
  {
    assert.equals(0, dateTime.Second, "Expected {0} but found {1}{2}", 0);
    assert.equals(0, dateTime.Minute, "Expected {0} but found {1}{2}", 0);
    assert.equals(0, dateTime.Hour, "Expected {0} but found {1}{2}", 0);
    assert.equals(0, dateTime.Millisecond, "Expected {0} but found {1}{2}", 0);
  }

  /// <summary>
  /// Keeps the date and drops the time, so 13:45 on a given day becomes midnight of that day. The
  /// result is of kind Unspecified.
  /// </summary>
  public static DateTime timestampToDayBucket(DateTime timestamp)
  {
    return new DateTime(timestamp.Year, timestamp.Month, timestamp.Day, 0, 0, 0, 0);
  }
}

/*
 * Times a delegate with a Stopwatch, then logs its duration along with running averages from a
 * shared Accumulator. Both timed overloads end in processEnd; the value-returning one goes through
 * EventUtils.magic to reuse the void overload.
 */
using System;
using jalrofen.app;
using jalrofen.system;
using jalrofen.util.logging;
using jalrofen.utils;
using System.Diagnostics;

namespace jalrofen.apps.diagnostics;

class timer
{
	static readonly Accumulator Accumulator = new();

	public static void
		timed(string tag, Action action, LoggingLevel LoggingLevel = LoggingLevel.DEBUG)
	{
		Stopwatch sw = Stopwatch.StartNew();
		// If the action throws, the exception passes through and no timing is recorded.
		action();
		sw.Stop();

		processEnd(tag, LoggingLevel, sw.Elapsed);
	}

	public static T
		timed<T>(string tag, Func<T> action, LoggingLevel LoggingLevel = LoggingLevel.DEBUG)
	{
		return EventUtils.magic<T>(_action => timed(tag, _action, LoggingLevel), action);
	}

	private static void
		processEnd(string tag, LoggingLevel LoggingLevel, TimeSpan timespan)
	{
		// Running in a release configuration is reported through Conditions.defensive; the timing
		// continues whenever that check does not throw.
		Conditions.defensive.isFalse(Configuration.IsReleaseConfiguration);
		
		var totalMiliseconds = timespan.TotalMilliseconds;
		var line             = tag + " : " + totalMiliseconds + " ms.";
		
		Accumulator.add(tag, totalMiliseconds);

		// The accumulated report and the GC heap size are logged only when the level is enabled.
		if (Logger.shouldLog(LoggingLevel))
		{
			Logger.log(Accumulator.produceReport(), LoggingLevel);
			Logger.log("TotalMemory: " + GC.GetTotalMemory(false), LoggingLevel);
		}

		Logger.log(line, LoggingLevel);
	}
}

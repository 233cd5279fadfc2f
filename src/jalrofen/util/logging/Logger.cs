/*
 * Structured JSON logging. Every call becomes a log_entry filled with service, version, level,
 * epoch-millisecond and Zulu timestamps, seconds since startup and working-set memory, then
 * serialized with nulls omitted. WARN and above go to standard error and lower levels to standard
 * output, and the same string goes to systemLogger when set. Levels below the threshold, taken
 * from loggingLevel or the build default, are dropped before any entry is built. All of this state
 * is static and shared by every caller.
 */
using System;

using jalrofen.util.config;

namespace jalrofen.util.logging
{
	static class Logger
    {
		/// <summary>
		/// Set when the class is first used; the seconds field is measured from this moment.
		/// </summary>
		private static DateTime timerStart = DateTime.Now;
		public static string service { get; set; }
		public static string serviceVersion { get; set; }
		public static LoggingLevel? loggingLevel { get; set; }

		public static Action<string> systemLogger { get; set; }

		/// <summary>
		/// Without an explicit level, a release build uses INFO, so debug calls produce nothing.
		/// </summary>
		private static LoggingLevel minimumLevel => loggingLevel ?? (BuildConfiguration.isDebug ? LoggingLevel.DEBUG : LoggingLevel.INFO);

		public static void debug(string o) { log(o, LoggingLevel.DEBUG); }
		public static void debug(log_entry entry) { log(entry, LoggingLevel.DEBUG); }
		public static void info(string o) { log(o, LoggingLevel.INFO); }
		public static void info(log_entry entry) { log(entry, LoggingLevel.INFO); }
		public static void info(Exception e) { log(new log_entry() { error_message = e.Message, error_stack = e.StackTrace }, LoggingLevel.INFO); }
		public static void warn(log_entry entry) { log(entry, LoggingLevel.WARN); }
		public static void warn(string o) { log(o, LoggingLevel.WARN); }
		public static void warn(Exception e, string message = null) { log(new log_entry() { message = message, error_message = e.Message, error_stack = e.StackTrace }, LoggingLevel.WARN); }
		public static void error(log_entry entry) { log(entry, LoggingLevel.ERROR); }
		public static void error(string o) { log(o, LoggingLevel.ERROR); }
		public static void error(Exception e, string message = null, LoggingLevel? level = null, string code = null) { log(new log_entry() { message = message, error_message = e.Message, error_stack = e.StackTrace, code = code }, level ?? LoggingLevel.ERROR); }



		public static void log(string o, LoggingLevel level, log_entry? entry = null)
		{
			// convert to log entry format
			var loggerEntry = entry ?? default(log_entry);
			// log_entry is a struct, so this changes a copy, and the caller's message is
			// overwritten by o.
			loggerEntry.message = o;
			log(loggerEntry, level);
		}

		private static void log(log_entry o, LoggingLevel level)
		{
			// Filtering happens first, so suppressed levels skip the timestamp, memory and
			// serialization work.
			if(!shouldLog(level)) { return; }

			// optionally override more specific log service
			o.service = o.service ?? service;
			// The version is always overwritten, while the service, level and timestamp keep any
			// values the caller set.
			o.version = serviceVersion;
			// The level name comes from the enum, for example WARN.
			o.level = o.level ?? level.ToString();

			// use zulu timestamp
			o.timestamp = o.timestamp ?? TimestampService.currentJavaTimestamp();
			// The date is derived from the timestamp, so a caller-supplied timestamp shows up in
			// both fields.
			o.date = TimestampService.toZuluString(o.timestamp.Value);
			// Elapsed time is rounded to milliseconds; for example, 12.3456 s becomes 12.346.
			o.seconds = Math.Round((decimal)(DateTime.Now - timerStart).TotalSeconds, 3);
			o.memory = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64;

			// Unset nullable fields vanish from the output, while seconds, being non-nullable, is
			// always present.
			string str = JsonUtils.serialize(o, false);
			// Levels compare by their underlying enum values.
			if(level >= LoggingLevel.WARN) { Console.Error.WriteLine(str); }
			else { Console.Out.WriteLine(str); }

			if(systemLogger != null) { systemLogger(str); }
		}

		public static bool shouldLog(LoggingLevel LoggingLevel)
		{
			// This is the same threshold test that log applies before writing.
			return LoggingLevel >= minimumLevel;
		}

		public static void logUnhandledExceptions()
		{
			// Each call adds another handler, so calling this twice logs every unhandled exception
			// twice.
			AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
			{
				var exception = args.ExceptionObject as Exception;
				var message = "Unhandled terminating exception";

				// ExceptionObject need not be an Exception; in that case only the message is
				// logged.
				if(exception != null)
				{
					error(exception, message);
				}
				else
				{
					error(message);
				}
			};
		}
	}

	/// <summary>
	/// A value type whose fields are mostly nullable, so serialization with nulls ignored emits
	/// only the fields a call actually set.
	/// </summary>
	struct log_entry
	{
		public string service { get; set; }
		public string version { get; set; }
		public long? timestamp { get; set; }
		public string date { get; set; }
		public string level { get; set; }
		public string ip { get; set; }
		public string url { get; set; }
		public string method { get; set; }
		public string state { get; set; }
		public string status { get; set; }
		public string agent { get; set; }
		public string message { get; set; }
		public object data { get; set; }
		public string error_message { get; set; }
		public string error_stack { get; set; }

		/// <summary> in milliseconds </summary>
		[Obsolete]
		public long? span { get; set; }
		public double? time { get; set; }
		public long? received { get; set; }
		public long? sent { get; set; }
		public long? priorityBacklog { get; set; }
		public long? backlog { get; set; }
		public long? volume { get; set; }
		public long? upsert { get; set; }
		public string partition { get; set; }
		public string country { get; set; }
		public string locale { get; set; }
		public int? characters { get; set; }
		public string ixtaro_code { get; set; }
		public string algo { get; set; }
		public int? iteration { get; set; }
		public double? score { get; set; }
		public int? true_positives { get; set; }
		public int? false_positives { get; set; }
		public int? false_negatives { get; set; }
		public int? true_negatives { get; set; }
		public int? cover { get; set; }
		public int? raw_cover { get; set; }
		/// <summary>
		/// Non-nullable, so it appears in every serialized entry.
		/// </summary>
		public decimal seconds { get; set; }
		public long? memory { get; set; }
		public string code { get; set; }
	}
}

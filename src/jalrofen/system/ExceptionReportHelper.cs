using System;
using System.Diagnostics;
using jalrofen.analytics;
using jalrofen.util;
using jalrofen.util.logging;

namespace jalrofen.system
{
    /// <summary>
    /// Default handling of exceptions that have been caught, but are not about to be thrown - e.g. when
    /// an exception is caught and ignored to allow execution to continue. 
    /// 
    /// Used as a default for reporting exceptions which started being reported from an area that does not
    /// support a <see cref="IExceptionReporter"/> instance.
    /// </summary>
    static class ExceptionReportHelper
    {
        /// <summary>
        /// This must be assigned before the short report overload is used; a null reporter fails
        /// inside the try and is only logged.
        /// </summary>
        public static IExceptionReporter defaultReporter;

        /// <summary>
        ///  Uses defaultReporter and has some parameters supplied automatically.
        /// </summary>
        public static void report(Exception exceptionToThrow, string code = null, 
            string eventName = "silenced-try-catch-exception", int additionalStackAdjustment = 1)
        {
            // The extra 1 skips this overload's own frame, so the captured trace starts at the
            // caller.
            report(defaultReporter, null, eventName, exceptionToThrow, code, additionalStackAdjustment + 1);
        }

        /// <summary>
        /// A report that involves a newly created exception the application will silence ("just going to log")
        /// because it determines that it's safe to continue.
        /// </summary>
        public static void report(IExceptionReporter reporter, 
            string message, 
            string eventName, // a title or slug that we can use to filter and name the event
            Exception exceptionToThrow = null,
            string code = null, // an error code that allows human users of the exception parsing tool to
            // easily classify exceptions
            int additionalStackAdjustment = 1)
        {
            // Reporting never throws out of here. Any failure, including a null reporter, is
            // logged and swallowed.
            try
            {
                reporter.report(eventName, 
                    new excrep
                    {
                        mssg = message,
                        code = code,
                        exce = excp.createFrom(exceptionToThrow),
                        stk = code == null ? new StackTrace(additionalStackAdjustment, true).ToString() : null
                    });
            }
            catch (Exception e)
            {
                // error reporter failed, so log it directly and move on
                Logger.error(e);
            }
        }
    }
}

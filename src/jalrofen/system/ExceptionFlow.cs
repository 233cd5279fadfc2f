/*
 * Wraps calls so that their exceptions are caught instead of escaping. The three shared flows
 * differ only by the event name they report under. Every catching path except
 * silenceWithoutLogging goes through handle, which logs the exception and, only when a default
 * reporter is set, also reports it.
 */
using System;
using System.Threading.Tasks;
using jalrofen.util.logging;

namespace jalrofen.system
{
    /// <summary>
    /// Where an exception may be caught and silenced, so that the app goes on: each flow (system work, the UI, user
    /// code wrapped by the framework) logs what it catches and reports it under its own event name.
    /// </summary>
    class ExceptionFlow
    {
        public static readonly ExceptionFlow system = new ExceptionFlow("system-silenced-exception");
        public static readonly ExceptionFlow ui = new ExceptionFlow("ui-silenced-exception");
        public static readonly ExceptionFlow userwrapper = new ExceptionFlow("userwrapper-silenced-exception");

        private readonly string eventName;

        private ExceptionFlow(string eventName)
        {
            this.eventName = eventName;
        }

        private void handle(Exception e, string message, string errCode)
        {
            Logger.error(e, message, code: errCode);
            if (ExceptionReportHelper.defaultReporter != null)
            {
                ExceptionReportHelper.report(ExceptionReportHelper.defaultReporter, message, eventName, e, errCode);
            }
        }

        public void silence(Action action, string message = null, string errCode = null, Action<Exception> recover = null,
                            bool rethrow = false, string detail = null)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Detail fills in for a missing message or code: silence(a, detail: "x") logs and
                // reports with both set to "x".
                handle(e, message ?? detail, errCode ?? detail);
                // Recovery runs after logging and before any rethrow.
                recover?.Invoke(e);
                if (rethrow)
                {
                    // A bare throw keeps the original stack trace.
                    throw;
                }
            }
        }

        public void silenceWithoutLogging(Action action)
        {
            try
            {
                action();
            }
            catch (Exception)
            {
            }
        }

        public async Task silenceAsync(Func<Task> run, string errorCode = null, Action<string> onError = null, string detail = null)
        {
            try
            {
                await run();
            }
            catch (Exception e)
            {
                // Detail is the only message here; onError gets the code, or detail when the code
                // is null.
                handle(e, detail, errorCode ?? detail);
                onError?.Invoke(errorCode ?? detail);
            }
        }

        public T maybe<T>(Func<T> f, string errCode = null)
        {
            try
            {
                return f();
            }
            catch (Exception e)
            {
                handle(e, null, errCode);
                // On failure callers get null, zero or false, the same as a result that really was
                // the default.
                return default;
            }
        }

        /// <summary>
        /// This overload, picked when rethrow is given as a bool, logs no message and has no detail
        /// fallback.
        /// </summary>
        public async Task silenceAsync(Func<Task> run, string errorCode, Action<string> onError, bool rethrow)
        {
            try
            {
                await run();
            }
            catch (Exception e)
            {
                handle(e, null, errorCode);
                onError?.Invoke(errorCode);
                if (rethrow)
                {
                    throw;
                }
            }
        }
    }
}

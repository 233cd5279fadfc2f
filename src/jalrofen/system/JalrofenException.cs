/*
 * Base exception whose StackTrace property hides leading lines. It splits the base trace on the
 * platform newline, drops the first stackTraceSkipCount lines, and joins the rest back together.
 */
using System;
using System.Diagnostics;
using System.Linq;
using jalrofen.analytics;
using log = jalrofen.util.logging;

namespace jalrofen.system
{
    class JalrofenException : Exception
    {
        protected virtual int stackTraceSkipCount { get; set; }
        
        protected JalrofenException(string message) : base(message)
        {
        }

        public override string StackTrace
        {
            get
            {
                var stackTraceStr = base.StackTrace;
                if (stackTraceStr == null)
                {
                    // The base trace is null until the exception has been thrown, and that null is
                    // passed through.
                    return null;
                }
                
                var stackTrace = stackTraceStr.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                // Example: a skip count of 2 on a five-line trace leaves the last three lines, and
                // a count at or above the line count gives an empty string.
                var lines = stackTrace.Skip(stackTraceSkipCount);
                return string.Join(Environment.NewLine, lines);
            }
        }
    }
}

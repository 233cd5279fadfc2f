using System;

namespace jalrofen.analytics
{
    /// <summary> An exception as it is reported: its type, message, stack and inner exception. </summary>
    class excp
    {
        public string type { get; set; }
        public string mssg { get; set; }
        public string stk { get; set; }
        public excp innr { get; set; }

        /// <summary>
        /// Recurses through InnerException. A null exception gives null, which ends the chain at
        /// the innermost exception.
        /// </summary>
        public static excp createFrom(Exception e) => e == null ? null : new excp
        {
            type = e.GetType().FullName,
            mssg = e.Message,
            stk = e.StackTrace,
            innr = createFrom(e.InnerException),
        };
    }
}

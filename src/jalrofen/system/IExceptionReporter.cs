namespace jalrofen.system
{
    /// <summary>
    /// Receives the reports of exceptions that were caught and silenced.
    /// </summary>
    using jalrofen.analytics;

    interface IExceptionReporter
    {
        /// <summary>
        /// eventName is the label passed by ExceptionFlow or AssertHelper, such as
        /// "ui-silenced-exception".
        /// </summary>
        void report(string eventName, excrep report);
    }
}

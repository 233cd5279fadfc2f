using System;
using System.Collections.Concurrent;
using jalrofen.analytics;
using jalrofen.app;
using jalrofen.system;

namespace jalrofen.services;

/// <summary> Sends the reports of caught exceptions to the analytics service. </summary>
class ExceptionReporter : IExceptionReporter
{
    /// <summary>
    /// Does nothing while the app, its services or the analytics service is still null.
    /// </summary>
    public void report(string eventName, excrep report)
    {
        App.Current?.JalrofenServices?.AnalyticsService?.pushEvent(eventName, report);
    }

    /// <summary> The same reporter, dropping a report of an event sent less than the given time before. </summary>
    public IExceptionReporter debounced(int milliseconds) => new DebouncedReporter(this, milliseconds);

    class DebouncedReporter : IExceptionReporter
    {
        readonly IExceptionReporter reporter;
        readonly int milliseconds;
        readonly ConcurrentDictionary<string, DateTime> lastSent = new();

        public DebouncedReporter(IExceptionReporter reporter, int milliseconds)
        {
            this.reporter = reporter;
            this.milliseconds = milliseconds;
        }

        public void report(string eventName, excrep report)
        {
            var now = DateTime.UtcNow;
            // Reports are debounced per event name and report code. A null report gives the key
            // "name/", shared by all null reports of that event.
            var key = eventName + "/" + report?.code;
            // With milliseconds at zero or below, nothing is dropped. Entries are never removed,
            // so the dictionary holds one time per distinct key.
            if (lastSent.TryGetValue(key, out var last) && (now - last).TotalMilliseconds < milliseconds)
                return;
            lastSent[key] = now;
            reporter.report(eventName, report);
        }
    }
}

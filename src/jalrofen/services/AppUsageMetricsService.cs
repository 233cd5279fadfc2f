/*
 * Keeps app usage counters, such as load count and the last version asked for a review, as one
 * persisted "metrics" record. load must run before record, because record applies a transaction to
 * the loaded metrics and stores the committed revision.
 */
using System;
using System.Linq;
using jalrofen.app;
using jalrofen.apps.persistence;
using jalrofen.system;

namespace jalrofen.services;

class AppUsageMetrics : global::ixsavo.model.PersistedModel
{
    public const string currentVersion = "1.0";
    
    public string? version { get; set; }

    public string? id { get; set; }
    public string? revision { get; set; }
    public string? previous { get; set; }
    public long createdOn { get; set; }
    public long updatedOn { get; set; }
    public bool isDeleted { get; set; }

    public string? lastVersionAskedForReview { get; set; }

    public int appLoadedTimes { get; set; }
}

class AppUsageMetricsService
{
    public static AppUsageMetricsService Current => AppServices.Current.metricsService;
    public AppUsageMetrics metrics { get; private set; }
    public PersistenceService persistenceService;
    
    public void load(user_context userContext)
    {
        var metricsRecord = new AppUsageMetrics();
        
        ExceptionFlow.system.silence(() =>
        {
            // A failed load is silenced and leaves the fresh default record in place.
            metricsRecord = persistenceService.loadAllObjects<AppUsageMetrics>(userContext, "metrics").FirstOrDefault() ?? metricsRecord;
        }, "unexpected error caught", "aums-l-34");

        // Stamped even on a loaded record, so later stores carry the current format version.
        metricsRecord.version = AppUsageMetrics.currentVersion;
        
        this.metrics = metricsRecord;
    }

    public void record(user_context userContext, Func<AppUsageMetrics, AppUsageMetrics> transaction)
    {
        ExceptionFlow.system.silence(() =>
        {
            var updated = transaction(metrics);

            // The record is stored only when commitRevision reports true, yet metrics takes the
            // committed value either way. A thrown error leaves metrics unchanged.
            if (PersistedModelUtils.commitRevision(in updated, out var committed))
            {
                persistenceService.storeObject(userContext, "metrics", committed, false);
            }

            metrics = committed;
        }, "unexpected error caught", "aums-r-30");
    }
}

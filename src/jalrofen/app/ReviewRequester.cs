/*
 * Decides whether to show the native review prompt, at most once per product version and not
 * earlier than one day after the usage metrics were created. The check runs in a task started by
 * TaskUtils.separateTask with 2000, and any exception inside it is silenced under the tag
 * niuf-rr-285.
 */
using System;
using jalrofen.services;
using jalrofen.system;
using jalrofen.util;
using jalrofen.utils;

namespace jalrofen.app;

static class ReviewRequester
{
	public static void requestReviewWrapper(Action nativeRequestReviewInvoke)
	{
		TaskUtils.separateTask(2000, () =>
			{
				ExceptionFlow.ui.silence(() =>
					{
						var metrics = AppUsageMetricsService.Current.metrics;
						var lastVersion = metrics.lastVersionAskedForReview;
						var currentVersion = Platform.Current.productVersion;
						// Skips if the prompt was already recorded for this exact version string.
						if (lastVersion == currentVersion)
							return;
						var creationTimestamp = TimestampService.utcDateTimeFromJavaTimestamp(metrics.createdOn);
						var timeThreshold = creationTimestamp.AddDays(1);
						// Example: a createdOn at noon UTC on one day makes the prompt eligible
						// from noon UTC on the next day.
						if (DateTime.UtcNow < timeThreshold)
							return;

						// The version is recorded only after the native call returns; if that call
						// throws, nothing is recorded and a later call tries again.
						nativeRequestReviewInvoke();

						AppUsageMetricsService.Current.record(App.Current.mobileApp.userContext,
							ms =>
							{
								ms.lastVersionAskedForReview = currentVersion;
								return ms;
							});
						AnalyticsService.Current.reviewRequested();
					}, "unexpected error caught", "niuf-rr-285");
			});
	}
}

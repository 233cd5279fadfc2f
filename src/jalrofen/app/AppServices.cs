/*
 * Static slot holding the current services, here the usage metrics service.
 */
using jalrofen.config;
using jalrofen.services;

namespace jalrofen.app;

class AppServices
{
	public static AppServices Current { get; set; }
	
	public AppUsageMetricsService metricsService { get; set; }
} 

using jalrofen.config;
using jalrofen.services;
using jalrofen.system.threading;

namespace jalrofen.app;

class AppServices
{
	public static AppServices Current { get; set; }
	
	public AppUsageMetricsService metricsService { get; set; }
} 

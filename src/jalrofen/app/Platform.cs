/*
 * Abstract holder of the current platform's device, UI framework, third-party analytics, version
 * strings and configuration, reached through the static Current. product does not belong to the
 * platform itself: it forwards to IxtaroProduct.current, which must be set separately.
 */
using jalrofen.core.app;

namespace jalrofen.app;

abstract class Platform
{
    /// Guarantee:
    /// - Will be initialized in App Constructor
    public static Platform Current { get; protected set; }

    public IxtaroProduct product => IxtaroProduct.current;

    public string productVersion { get; protected set; }
    public string productBuild { get; protected set; }

    public IDevice Device { get; protected set; }
    public IUIFramework UIFramework { get; protected set; }
	public ThirdPartyAnalytics thirdPartyAnalytics { get; protected set;  }
	public abstract platform_configuration configuration { get; }
}

public struct platform_configuration
{
	public string appDataPath { get; set; }

	public string persistencePathPrefix { get; set; }
}

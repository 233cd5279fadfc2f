/*
 * Base for an application object whose virtual setup steps each return the instance, so a
 * bootstrapper can chain initConfigs, createBeans, wireUp, configureBeans and
 * startBackgroundThreads. setAsGlobalInstance publishes the instance through the static Current
 * that other code reads. The static constructor configures the Conditions reporters once, before
 * any member of the type is used. Tier checks read the product of Platform.Current, so that
 * platform must be set before they are called.
 */
using System;
using jalrofen.adto;
using jalrofen.apps.persistence;
using jalrofen.localization;
using jalrofen.services;
using jalrofen.shafter;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.util.logging;
using jalrofen.core.app;

namespace jalrofen.app;

abstract class App
{
    protected UserSettings headlessAppUserSettings;

    public static App Current { get; private set; }

    public MobileApp mobileApp { get; set; }

    /// <summary>
    /// Headless apps set headlessAppUserSettings; otherwise the settings come from mobileApp, which
    /// must then be set.
    /// </summary>
    public UserSettings UserSettings => this.headlessAppUserSettings ?? this.mobileApp.UserSettings;

    // For convenience
    public JalrofenServices JalrofenServices { get; protected set; }

    internal static Action<Func<string>, string, string, Action, Action> sj { get; set; }

    internal static string marker { get; set; }

    /// <summary>
    /// Captured once, when the type is first initialized, and fixed for the rest of the process.
    /// </summary>
    public static long timestamp { get; } = TimestampService.currentJavaTimestamp();

    /// <summary>
    /// Relies on the numeric order of app_tier: any tier at or above plus counts as plus.
    /// </summary>
    public bool
    isPlus => Platform.Current.product.tier >= app_tier.plus;

    public bool
    isPremium => Platform.Current.product.tier >= app_tier.full;
    

    /// <summary>
    /// Each Conditions category gets its own ExceptionReporter wrapped by debounced(5000).
    /// Defensive and sanity checks have throwing turned off, while assert keeps whatever throwing
    /// setting it already has.
    /// </summary>
    static App()
    {
        Conditions.assert.exceptionReporter = new ExceptionReporter().debounced(5000);
        Conditions.defensive.exceptionReporter = new ExceptionReporter().debounced(5000);
        Conditions.defensive.throwingEnabled(false);
        Conditions.sanity.exceptionReporter = new ExceptionReporter().debounced(5000);
        Conditions.sanity.throwingEnabled(false);
    }
    
    public App
    setAsGlobalInstance()
	{
        // Not 100% happy about it but it should go here so JalrofenServices can access Instance and other services
        Current = this;
        return this;
    }

    public virtual App
    initConfigs() => this;

    public virtual App
    createBeans() => this;

    public virtual App
    wireUp()
    {
        Platform.Current.UIFramework.init();
        return this;
    }

    public virtual App
    configureBeans()
    {
        // Maps each system preferred language through identifyLanguageWithFallback, keeping the
        // device's order.
        LocalizableString.PreferredLanguages =
            Platform.Current.Device.SystemPreferredLanguages
                .map(LocaleIdentificationService.identifyLanguageWithFallback)
                .toArray();
        return this;
    }

    public virtual App
    startBackgroundThreads() => this;
}

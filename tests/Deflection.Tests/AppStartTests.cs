/*
 * Boots the app through the Android host and checks what start-up leaves behind: configuration,
 * services, product tier, stored settings and localized strings. The host is internal, so
 * TestPlatform.callHost reaches it by reflection; CreateApplication needs the main looper prepared
 * first, and Settle lets queued work run before anything is asserted. Settings are stored by one
 * MobileApp and read by a new one, and every key of every string enum is checked against its
 * shipped JSON file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.core.droid.app;
using jalrofen.nls;
using jalrofen.system;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Deflection.Tests;

// The app's start on the Android stand-in, as the device runner does it: the host (Android.App.Host, internal to
// the stand-in) is reached by reflection, the way only the runner may call it directly.
public class AppStartTests
{
    [Fact]
    public void StartingTheApplicationRunsTheBootstrap()
    {
        var appAssembly = typeof(App).Assembly;
        // Single requires exactly one concrete Application subclass in the app assembly, and fails
        // otherwise.
        var applicationType = appAssembly.GetTypes().Single(t => t.IsSubclassOf(typeof(Android.App.Application)) && !t.IsAbstract);
        // Prepared before CreateApplication, so the host has a main looper to post start-up work
        // to.
        Android.OS.Looper.PrepareMainLooper();
        TestPlatform.callHost("CreateApplication", applicationType);
        TestPlatform.callHost("Settle");

        Assert.NotNull(Configuration.Current);
        Assert.NotNull(App.Current);
        Assert.NotNull(App.Current.JalrofenServices.AnalyticsService);
        Assert.NotNull(AppServices.Current.metricsService.metrics);
        Assert.Equal(IxtaroProducts.XtructFullDroid, Platform.Current.product);
        Assert.False(App.Current.isPlus);
        Assert.True(App.Current.isPremium);
        // The user settings key must already be in the store after start-up.
        Assert.Contains(Configuration.UserSettingsKey, ISInstance.current.listStoreKeys());
        Assert.Equal("Create shape", NLStrings.Current[ixtaro.strings.deflection_ctas.create_shape].toLocalized());
    }

    [Fact]
    public void SettingsStoredAtOneStartAreReadBackAtTheNext()
    {
        TestPlatform.start();

        var first = new MobileApp().loadSettings();
        first.UserSettings.persistedSettings.significantFigures = 5;
        first.UserSettings.persistedSettings.notation = "scientific";
        first.storeSettings();

        // A second instance reads back what the first stored, including the same device id.
        var second = new MobileApp().loadSettings();
        Assert.Equal(5, second.UserSettings.notation.significantFigures);
        Assert.Equal("scientific", second.UserSettings.notation.type);
        Assert.Equal(first.jalrofenDeviceId, second.jalrofenDeviceId);
        Assert.Contains(Configuration.UserSettingsKey, ISInstance.current.listStoreKeys());
    }

    [Fact]
    public void ANewInstallHasTheDefaultSettingsAndTheProductTierOfItsPlatform()
    {
        TestPlatform.start();

        Assert.IsType<DroidPlatform>(Platform.Current);
        Assert.Equal("SHFD", Platform.Current.product.jalrofenAppCode);
        Assert.Equal(jalrofen.core.app.app_tier.full, Platform.Current.product.tier);
        var settings = new UserSettings();
        // A fresh UserSettings defaults to 3 significant figures in engineering notation.
        Assert.Equal(3, settings.notation.significantFigures);
        Assert.Equal("engineering", settings.notation.type);
        Assert.False(settings.flipMomentDiagram);
    }

    [Fact]
    public void StringsAreLookedUpFromTheShippedStringFilesThroughNLLoader()
    {
        TestPlatform.start();

        NLLoader.readFromFile(NLStrings.Current, "strings/deflection_ctas.json", false);
        NLLoader.readFromFile(NLStrings.Current, "strings/deflection_symbols.json", false);

        Assert.Equal("Create shape", NLStrings.Current[ixtaro.strings.deflection_ctas.create_shape].toLocalized());
        Assert.Equal("σ", NLStrings.Current / ixtaro.strings.deflection_symbols.bending_stress_symbol);
        // An unknown key comes back as the key itself.
        Assert.Equal("unknown_key", NLStrings.Current.tryKeyToLocalized("unknown_key"));
    }

    [Fact]
    public void EveryKeyOfTheStringEnumsIsInItsShippedStringFile()
    {
        var enums = typeof(App).Assembly.GetTypes().Where(t => t.IsEnum && t.Namespace == "ixtaro.strings").ToArray();
        Assert.NotEmpty(enums);
        foreach (var e in enums)
        {
            // Each enum in ixtaro.strings maps to assets/strings/<enum name>.json under the test's
            // base directory.
            var file = Path.Combine(AppContext.BaseDirectory, "assets", "strings", e.Name + ".json");
            var json = JObject.Parse(File.ReadAllText(file));
            // Each key needs a non-empty "en" entry; a missing key or missing English text fails
            // with the key named.
            foreach (var key in Enum.GetNames(e))
                Assert.False(string.IsNullOrEmpty((string?)json[key]?["en"]), $"{e.Name}.{key} has no English text");
        }
    }
}

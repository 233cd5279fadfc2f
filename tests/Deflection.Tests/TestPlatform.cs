using System;
using System.IO;
using System.Linq;
using System.Reflection;
using jalrofen.app;
using jalrofen.core.droid.app;
using Xunit;

// The tests share the app's global services (platform, system services, persistence): they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Deflection.Tests;

/// <summary>
/// The app's platform on the Android stand-in, set up once the way IxtaroApplication's start does it; the host
/// (Android.App.Host, internal to the stand-in) is reached by reflection, the way only the runner may call it directly.
/// The host's data (shared preferences) and the app's documents go to a fresh folder.
/// </summary>
static class TestPlatform
{
    /// <summary>
    /// One fresh folder per test process, shared by every test in it.
    /// </summary>
    static readonly string dataDir = Path.Combine(Path.GetTempPath(), "deflection-tests-" + Guid.NewGuid().ToString("N"));
    static readonly Type host = typeof(Android.App.Application).Assembly.GetType("Android.App.Host", true)!;
    static bool started;

    /// <summary>
    /// The static constructor runs before any member is used, so these variables are set before the
    /// platform or app reads them.
    /// </summary>
    static TestPlatform()
    {
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("DEFLECTION_DATA", dataDir);
        // HOME is redirected too, so host data lands in the temporary folder.
        Environment.SetEnvironmentVariable("HOME", dataDir);
        Environment.SetEnvironmentVariable("DEFLECTION_ASSETS", Path.Combine(AppContext.BaseDirectory, "assets"));
    }

    /// <summary>
    /// Invokes a public static host method by name. A missing method fails at the ! with a
    /// NullReferenceException.
    /// </summary>
    public static object? callHost(string method, params object[] args) =>
        host.GetMethod(method, BindingFlags.Static | BindingFlags.Public)!.Invoke(null, args);

    // The first step of IxtaroApplication.OnCreate: the platform for the product, on the host's application.
    public static void start()
    {
        // Platform initialisation happens only once per process.
        if (started)
            return;
        // The main looper must exist before the application is created and the platform
        // initialised.
        Android.OS.Looper.PrepareMainLooper();
        var application = (Android.App.Application)callHost("CreateApplication", typeof(Android.App.Application))!;
        NativeDroidUIFramework.currentApplication = application;
        DroidPlatform.init(IxtaroProducts.XtructFullDroid, application);
        DroidUIDevice.updateCache();
        started = true;
    }

    // The whole start, as the device runner does it (the app's Application subclass created and settled), once:
    // for the code that reads the app (App.Current, its user settings).
    public static void startApp()
    {
        start();
        // A non-null App.Current means the full start has already run.
        if (jalrofen.app.App.Current != null)
            return;
        // Single throws unless exactly one concrete Application subclass exists in the app's
        // assembly.
        var applicationType = typeof(jalrofen.app.App).Assembly.GetTypes().Single(t => t.IsSubclassOf(typeof(Android.App.Application)) && !t.IsAbstract);
        callHost("CreateApplication", applicationType);
        // Runs the startup work the new application queued, so App.Current is ready on return.
        callHost("Settle");
    }
}

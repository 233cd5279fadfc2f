/*
 * Android application class that fixes the product the app runs as and fills in the base startup
 * hooks. One hook bootstraps the mobile app from a configuration, and the other wires up analytics
 * and then starts the current app's background threads.
 */
using System;
using Android.Runtime;
using Android.App;
using ixtaro.droid.view;

namespace com.callatec.deflection.full {
  internal class Application : ixtaro.droid.view.IxtaroApplication {
    protected override jalrofen.app.IxtaroProduct ixtaroProduct => jalrofen.app.IxtaroProducts.XtructFullDroid;

    /// <summary>
    /// The Android runtime uses this constructor when it wraps an existing Java object, and it only
    /// forwards to the base.
    /// </summary>
    public Application (IntPtr javaReference, JniHandleOwnership transfer)
      : base (javaReference, transfer) {
    }

    protected override void initializeApp () {
      jalrofen.app.MobileAppBootstrapper.bootstrap (new jalrofen.shafter.app.DeflectionMobileApp (global::ixsavo.view.app.SHConfigurations.shf));
    }

    protected override void startBackgroundServices () {
      jalrofen.analytics.AnalyticsUtils.wireUpAndTriggerAnalytics ();
      jalrofen.app.App.Current.startBackgroundThreads ();
    }
  }
}

/*
 * Reports screen size, density, orientation, device class and preferred languages from a snapshot
 * of display resources. updateCache fills that snapshot, and the static overload refreshes it from
 * the current application. Until the first update, the size, language and class properties read
 * default values. Dark mode and analytics attributes are read directly from Android rather than
 * from the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Provider;
using jalrofen.adto;
using jalrofen.app;
using jalrofen.shafter.droid.view;
using jalrofen.system;
using jalrofen.util.collections;
using jalrofen.vectors;
using Application = Android.App.Application;
using Orientation = Android.Content.Res.Orientation;
using Locale = Java.Util.Locale;


namespace jalrofen.core.droid.app;

class DroidUIDevice : IDevice
{
    
    static Context context => Application.Context;

    /// <summary>
    /// Snapshot of display metrics and locales, replaced as a whole on each updateCache call.
    /// </summary>
    resources_copy cache;
    
    /// <summary>
    /// Converts pixels to dp by dividing by density and truncating; e.g. 1080 px at density 2.75
    /// gives 392.
    /// </summary>
    public (double, double)? currentWindowSize => ((double)convertPixelsToDp(cache.widthPixels), (double)convertPixelsToDp(cache.heightPixels));
    /// <summary>
    /// Height is the larger side and width the smaller whatever the orientation, so a landscape
    /// 800x392 dp window still reports width 392.
    /// </summary>
    public float MainScreenHeight => (float)((Vector)currentWindowSize!.Value).Max;
    public float MainScreenWidth => (float)((Vector)currentWindowSize!.Value).Min;
    public float DeviceScreenScale => cache.density;
    public bool isInterfaceHorizontal => cache.orientation == Orientation.Landscape;
    public bool IsTablet => type == DeviceType.tablet;
    public bool IsPhone => type == DeviceType.phone;
    
    public string[] SystemPreferredLanguages => cache.preferredLanguages;
    public DevicePlatform platform => DevicePlatform.d;
    
    public DeviceType type

    {
        get
        {
            // A device counts as a tablet only when its physical diagonal is at least 6 inches,
            // its short side at least 600 dp and its long side at least 900 dp; e.g. 411x891 dp
            // fails on width and is a phone.
            if (cache.diagonal >= 6 &&
                MainScreenWidth >= 600 &&
                MainScreenHeight >= 900)
            {
                return DeviceType.tablet;
            }

            return DeviceType.phone;
        }
    }

    public bool hasKeyboard
    {
        get
        {
            return false;
        }
    }

    public bool isDarkMode => _isDarkMode;
    
    /// <summary>
    /// Static, so it can be read without a device instance. It returns false when there is no
    /// current activity. API 30 and later use IsNightModeActive, while older versions mask UiMode
    /// with NightMask and compare the result to NightYes.
    /// </summary>
    public static bool _isDarkMode
    {
        get
        {
            var resources = ActivityEx.Current?.Resources;


            if (resources == null)
            {
                return false;
            }
            
            var isDarkMode = ((int)Build.VERSION.SdkInt >= 30)
                ? resources.Configuration?.IsNightModeActive ?? false
                : (resources.Configuration?.UiMode & UiMode.NightMask) == UiMode.NightYes;
            
            return isDarkMode;
        }
    }

    /// <summary>
    /// Built once when the device is constructed. isPreReleaseTest is true only when the system
    /// setting "firebase.test.lab" equals "true".
    /// </summary>
    public hardware_analytics_attributes analyticsAttributes { get; private set; } = new()
    {
        systemName = Build.Hardware,
        systemVersion = Build.VERSION.SdkInt.ToString(),
        model = Build.Model,
        brand = Build.Brand,
        isPreReleaseTest = Settings.System.GetString(context.ContentResolver, "firebase.test.lab") == "true",
        vendorId = maybeGetAndroidId(),
    };

    /// <summary>
    /// Parses the hex Android ID into a long and writes its 8 bytes twice to get the 16 bytes a
    /// Guid needs. A value that fails to parse or overflows is silenced and yields null.
    /// </summary>
    static string? maybeGetAndroidId()
    {
        var androidId = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);

        if (androidId == null)
        {
            return null;
        }
        
        string? ret = null;
        
        ExceptionFlow.ui.silence(() =>
        {
            var longDecimal = long.Parse(androidId, NumberStyles.HexNumber);
            var androidId16Bytes = BitConverter.GetBytes(longDecimal).Concat(BitConverter.GetBytes(longDecimal)).ToArray();
            
            ret = new Guid(androidId16Bytes).ToString();
            
            return;
        }, "unexpected error caught", "dud-mgai-107");
        
        return ret;
    }

    int convertPixelsToDp(float pixelValue) =>
        (int)(pixelValue / cache.density);

    public void updateCache(Resources? resources)
    {
        // Maps each configured locale to its language code, with Taiwan, Traditional Chinese and
        // Hong Kong Chinese all mapped to "zh-hant". It returns an empty array when no locales are
        // available.
        string[] getLangs()
        {
            var configuration = resources?.Configuration;
            var locales = configuration?.Locales;
            
            if (locales == null)
            {
                return new string[0];
            }
            
            var l = new List<Locale>();
            
            for (var i = 0; i < locales?.Size(); i++)
            {
                l.Add(locales.Get(i));
            }

            var processed = l.map(locale =>
            {
                if (Locale.Taiwan?.Equals(locale) == true ||
                    Locale.TraditionalChinese?.Equals(locale) == true ||
                    locale.Language!.ToLower() == "zh" && locale.Country!.ToLower() == "hk")
                {
                    return "zh-hant";
                }

                return locale.Language!;
            });

            return processed.toArray();
        }
        
        // resources must not be null here.
        var displayMetrics = resources!.DisplayMetrics!;

        cache = new()
        {
            density = displayMetrics.Density,
            widthPixels = displayMetrics.WidthPixels,
            heightPixels = displayMetrics.HeightPixels,
            orientation = resources.Configuration?.Orientation ?? Orientation.Portrait,
            diagonal = Vector.ofValues(new double[]
            {
                displayMetrics.WidthPixels / displayMetrics.Xdpi,
                displayMetrics.HeightPixels / displayMetrics.Ydpi,
            }).Magnitude,
            preferredLanguages = getLangs(),
        };
    }
    
    /// <summary>
    /// Casts Platform.Current.Device, so it requires DroidPlatform.init to have installed a
    /// DroidUIDevice.
    /// </summary>
    public static void updateCache()
    {
        ((DroidUIDevice)Platform.Current.Device)
            .updateCache(NativeDroidUIFramework.currentApplication.Resources);
    }

    struct resources_copy
    {
        public float density;
        public Orientation orientation;
        public double diagonal;
        public float heightPixels;
        public float widthPixels;
        public string[] preferredLanguages;
    }
}

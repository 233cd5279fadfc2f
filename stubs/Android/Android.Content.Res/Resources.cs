// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Util;

namespace Android.Content.Res;

// The one set of resources: the display the runner set and the system's culture.
public class Resources : Java.Lang.Object
{
    public virtual DisplayMetrics? DisplayMetrics => new()
    {
        Density = Host.Density,
        WidthPixels = Host.WidthPixels,
        HeightPixels = Host.HeightPixels,
        Xdpi = 160 * Host.Density,
        Ydpi = 160 * Host.Density,
    };

    public virtual Configuration? Configuration
    {
        get
        {
            var culture = CultureInfo.CurrentUICulture;
            var language = culture.TwoLetterISOLanguageName is { Length: 2 } l && l != "iv" ? l : "en";
            var country = culture.Name.Contains('-') ? culture.Name[(culture.Name.LastIndexOf('-') + 1)..] : "";
            return new Configuration
            {
                Orientation = Host.WidthPixels > Host.HeightPixels ? Orientation.Landscape : Orientation.Portrait,
                UiMode = UiMode.NightNo,
                Locales = new LocaleList(new Java.Util.Locale(language, country)),
            };
        }
    }
}

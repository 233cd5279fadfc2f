// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using Java.Util;

namespace Android.OS;

public sealed class LocaleList : Java.Lang.Object
{
    readonly Locale[] locales;

    public LocaleList(params Locale[] locales)
    {
        this.locales = locales;
    }

    public int Size() => locales.Length;

    public Locale? Get(int index) => index >= 0 && index < locales.Length ? locales[index] : null;
}

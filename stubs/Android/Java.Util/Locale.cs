// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Java.Util;

public sealed class Locale : Java.Lang.Object
{
    public Locale(string language, string country)
    {
        Language = language.ToLowerInvariant();
        Country = country.ToUpperInvariant();
    }

    public string Language { get; }
    public string Country { get; }

    public static Locale Taiwan => new("zh", "TW");
    public static Locale TraditionalChinese => new("zh", "TW");

    public override bool Equals(object? obj) => obj is Locale l && l.Language == Language && l.Country == Country;
    public override int GetHashCode() => (Language + "_" + Country).GetHashCode();
    public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
}

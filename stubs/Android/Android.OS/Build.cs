// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.OS;

public static class Build
{
    public static string? Brand => "stand-in";
    public static string? Hardware => "stand-in";
    public static string? Model => "Device";

    public static class VERSION
    {
        public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
    }
}

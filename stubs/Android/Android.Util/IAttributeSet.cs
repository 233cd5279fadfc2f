// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Util;

public interface IAttributeSet
{
}

// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Views;

public interface IViewParent
{
    void RequestLayout();
    void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
}

// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Runtime;

public enum JniHandleOwnership
{
    DoNotTransfer = 0,
    TransferLocalRef = 1,
    TransferGlobalRef = 2,
}

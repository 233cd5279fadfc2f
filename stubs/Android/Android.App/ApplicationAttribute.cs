// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using System;

namespace Android.App;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
public sealed class ApplicationAttribute : Attribute
{
}

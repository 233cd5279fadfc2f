// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using SkiaSharp;

namespace Android.Graphics;

public class Matrix : Java.Lang.Object
{
    internal SKMatrix SK;

    public Matrix()
    {
        SK = SKMatrix.Identity;
    }

    internal Matrix(SKMatrix matrix)
    {
        SK = matrix;
    }

    public void SetSkew(float kx, float ky) => SK = SKMatrix.CreateSkew(kx, ky);
}

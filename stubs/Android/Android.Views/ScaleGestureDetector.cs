// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using Android.Content;

namespace Android.Views;

// Scaling needs two fingers; the runner has one, so no scale gesture starts.
public class ScaleGestureDetector : Java.Lang.Object
{
    public interface IOnScaleGestureListener
    {
        bool OnScale(ScaleGestureDetector detector);
        bool OnScaleBegin(ScaleGestureDetector detector);
        void OnScaleEnd(ScaleGestureDetector detector);
    }

    public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
    {
        public virtual bool OnScale(ScaleGestureDetector detector) => false;
        public virtual bool OnScaleBegin(ScaleGestureDetector detector) => true;
        public virtual void OnScaleEnd(ScaleGestureDetector detector)
        {
        }
    }

    /// <summary>
    /// The listener is kept nowhere, so none of its callbacks ever run.
    /// </summary>
    public ScaleGestureDetector(Context? context, IOnScaleGestureListener listener)
    {
    }

    public bool IsInProgress => false;
    public float ScaleFactor => 1f;
    public float FocusX { get; private set; }
    public float FocusY { get; private set; }

    public bool OnTouchEvent(MotionEvent e)
    {
        FocusX = e.GetX();
        FocusY = e.GetY();
        return true;
    }
}

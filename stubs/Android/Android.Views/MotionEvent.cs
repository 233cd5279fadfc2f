// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Views;

// One pointer: the runner has one finger.
public sealed class MotionEvent : Java.Lang.Object
{
    float x;
    float y;

    MotionEvent()
    {
    }

    public MotionEventActions Action { get; private set; }
    public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
    public long DownTime { get; private set; }
    public long EventTime { get; private set; }
    public float RawX { get; internal set; }
    public float RawY { get; internal set; }
    public int PointerCount => 1;

    public float GetX() => x;
    public float GetY() => y;
    public float GetX(int pointerIndex) => x;
    public float GetY(int pointerIndex) => y;

    public void OffsetLocation(float deltaX, float deltaY)
    {
        x += deltaX;
        y += deltaY;
    }

    public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) =>
        new() { DownTime = downTime, EventTime = eventTime, Action = action, x = x, y = y, RawX = x, RawY = y };

    public static MotionEvent Obtain(MotionEvent other) =>
        new() { DownTime = other.DownTime, EventTime = other.EventTime, Action = other.Action, x = other.x, y = other.y, RawX = other.RawX, RawY = other.RawY };

    /// <summary>
    /// Does nothing here, unlike Android, which returns the event to a pool that Obtain reuses.
    /// </summary>
    public void Recycle()
    {
    }
}

/*
 * Drives the beam editor end to end with touches and key events sent to the host, then reads the
 * model to see the edit land. Host calls go through TestPlatform.callHost, and the activity on top
 * is read from the host's static Top property. A tap is a down then an up; a drag is a down, ten
 * moves and an up. After every event the host is told to Settle, so layout and handlers have run
 * before the next event or assertion. Event times come from the clock field, so the order of calls
 * fixes every timestamp.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using ixsavo.view.design;
using ixsavo.view.design.numpad;
using jalrofen.shafter.droid.view;
using Xunit;

namespace Deflection.Tests;

// The beam editor as a user edits it from the launcher, through the app's views on the stand-in host.
public class EditorTouchTests
{
    /// <summary>
    /// The host type is looked up by name in the Android assembly, and its static Top property
    /// gives the activity currently on top.
    /// </summary>
    static readonly System.Type host = typeof(Android.App.Application).Assembly.GetType("Android.App.Host")!;
    /// <summary>
    /// Milliseconds for event timestamps. The value only grows: by 1000 at each down and by 16 at
    /// each other event, so gestures lie far apart and moves lie a frame apart.
    /// </summary>
    long clock;

    [Fact]
    public void ADragScrollsTheEditorAndANumpadKeyChangesTheBeamLength()
    {
        TestPlatform.startApp();
        var launcher = typeof(jalrofen.app.App).Assembly.GetTypes().Single(t => t.Name == "SplashScreen");
        TestPlatform.callHost("StartActivity", new Android.Content.Intent(Android.App.Application.Context, launcher), null!, -1);
        TestPlatform.callHost("Settle");
        tap(765, 323); // the blank-beam template card
        var activity = (NativeDroidPushableActivityController)host.GetProperty("Top")!.GetValue(null)!;
        var editor = Assert.IsType<DesignViewActivity>(activity.portableController);
        var content = views((View)activity.portableView.nativeView).OfType<NativeDroidVerticalScrollView>().First();

        // Ten moves of 80 px each pull the content 800 px up; the check asks for more than 600 of
        // them to have scrolled.
        drag(540, 1500, 540, 700);
        Assert.True(content.ScrollY > 600);

        // The beam card and its length field are searched inside the scroll content, so the
        // centres computed for them take its scroll into account.
        var beamCard = views(content).OfType<NativeDroidView>().First(v => v.portableView is ixsavo.view.design.cards.BeamCard);
        var lengthField = views(beamCard).OfType<NativeDroidView>().First(v => v.portableView is ValueWithUnitsInputView);
        var (x, y) = center(lengthField);
        tap(x, y);
        // With the field focused by the tap, Del, then the numpad's 6, then Enter are expected to
        // leave the length read back below as 6.
        TestPlatform.callHost("Key", new KeyEvent(KeyEventActions.Down, Keycode.Del));
        var six = views((View)activity.portableView.nativeView).OfType<NativeDroidView>().First(v => v.portableView is NumpadButton { DigitValue: not null } b && b.Caption == "6");
        (x, y) = center(six);
        tap(x, y);
        TestPlatform.callHost("Key", new KeyEvent(KeyEventActions.Down, Keycode.Enter));
        TestPlatform.callHost("Settle");

        // The beam length is compared in default units, to six places.
        Assert.Equal(6.0, editor.view.controller.model.design.beamLength!.Value.ValueInDefaultUnits, 6);
        TestPlatform.callHost("Finish", activity);
        TestPlatform.callHost("Settle");
    }

    /// <summary>
    /// A depth-first, pre-order walk: the view itself, then each child's subtree in child order. A
    /// view that is not a ViewGroup yields only itself.
    /// </summary>
    internal static IEnumerable<View> views(View view) =>
        new[] { view }.Concat(view is ViewGroup g ? Enumerable.Range(0, g.ChildCount).SelectMany(i => views(g.GetChildAt(i)!)) : Enumerable.Empty<View>());

    // A view's centre on the screen: its place in each parent, less the parent's scroll.
    static (float, float) center(View view)
    {
        // Example: a view 100 wide at Left 20, inside a parent at Left 10 that is scrolled 5
        // across, gives 50 + (20 − 5) + (10 − 0) = 75, plus any further ancestors.
        float x = view.Width / 2f, y = view.Height / 2f;
        for (var v = view; v != null; v = v.Parent as View)
        {
            x += v.Left - ((v.Parent as View)?.ScrollX ?? 0);
            y += v.Top - ((v.Parent as View)?.ScrollY ?? 0);
        }
        return (x, y);
    }

    void touch(MotionEventActions action, float x, float y, long down)
    {
        clock += action == MotionEventActions.Down ? 1000 : 16;
        // A down event uses its own time as its down time; every later event of the gesture passes
        // the down time it was given.
        TestPlatform.callHost("Touch", MotionEvent.Obtain(action == MotionEventActions.Down ? clock : down, clock, action, x, y, MetaKeyStates.None));
        TestPlatform.callHost("Settle");
    }

    void tap(float x, float y)
    {
        touch(MotionEventActions.Down, x, y, 0);
        // The up passes clock, which at this point still holds the down event's time.
        touch(MotionEventActions.Up, x, y, clock);
    }

    void drag(float x1, float y1, float x2, float y2)
    {
        touch(MotionEventActions.Down, x1, y1, 0);
        // The down time is kept so that each move and the final up report the same gesture start.
        var down = clock;
        for (var i = 1; i <= 10; i++)
            touch(MotionEventActions.Move, x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10, down);
        touch(MotionEventActions.Up, x2, y2, down);
    }
}

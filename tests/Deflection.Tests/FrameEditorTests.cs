using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using frame.view.editor.view;
using jalrofen.core.droid.app;
using jalrofen.shafter.droid.view;
using jalrofen.vectors;
using jalrofen.view;
using Xunit;

namespace Deflection.Tests;

public class FrameEditorTests
{
    NativeDroidPushableActivityController activity = null!;
    FrameEditor editor = null!;

    // A new frame opened in the editor as the home screen opens it.
    void openNewFrame()
    {
        TestPlatform.startApp();
        var user = jalrofen.app.App.Current.mobileApp.userContext;
        var design = global::frame.view.client.FrameDesignStoreClient.createNewFile(global::frame.service.api.FrameDesignFileService.createBlankModel(), user);
        // GetRawConstantValue reads a private const string of the framework by its name, and it
        // works only on const fields.
        string key(string name) => (string)typeof(NativeDroidUIFramework).GetField(name, BindingFlags.NonPublic | BindingFlags.Static)!.GetRawConstantValue()!;
        var intent = new Intent(NativeDroidUIFramework.currentApplication, typeof(NativeDroidPushableActivityController));
        intent.PutExtra(NativeDroidUIFramework.controllerKey, typeof(FrameDesignViewActivity).FullName);
        intent.PutExtra(key("userContextKey"), jalrofen.util.JsonUtils.serialize(user, false));
        intent.PutExtra(key("contextKey"), jalrofen.util.JsonUtils.serialize(new edit_frame_design_context { collection = "frame-design", frameDesignId = design.id }, false));
        TestPlatform.callHost("StartActivity", intent, null!, -1);
        TestPlatform.callHost("Settle");
        activity = (NativeDroidPushableActivityController)typeof(Android.App.Application).Assembly.GetType("Android.App.Host")!.GetProperty("Top")!.GetValue(null)!;
        editor = ((FrameDesignViewActivity)activity.portableController).view.frameEditor;

        // The world transform is laid out only when painting, so this paint has to come before
        // at() reads worldToScreen.
        paint();
    }

    // The host draws the window after each gesture, as its frames do (the editor lays out its world and hit regions as it paints).
    void paint() => TestPlatform.callHost("Draw", new Android.Graphics.Canvas(Android.Graphics.Bitmap.CreateBitmap(1080, 1920, Android.Graphics.Bitmap.Config.Argb8888)));

    void touch(Vector from, Vector to)
    {
        // A touch is Began, a move to the midpoint, a move to the end, then Ended, and each
        // reports zero velocity. When from and to are equal, the touch is a tap.
        editor.TouchesBegan(new touch_args { location = from, velocity = Vector.dim2 });
        editor.TouchesMoved(new touch_args { location = 0.5 * (from + to), velocity = Vector.dim2 });
        editor.TouchesMoved(new touch_args { location = to, velocity = Vector.dim2 });
        editor.TouchesEnded(new touch_args { location = to, velocity = Vector.dim2 });
        paint();
    }

    /// <summary>
    /// This maps a world point with z = 0 to the screen through the editor's current worldToScreen.
    /// </summary>
    Vector at(double x, double y) => (Vector.ofValues(x, y, 0) * editor.worldToScreen)._2d;

    /// <summary>
    /// The frame editor opened as the home screen opens it for a new frame; a portal frame drawn by touches on the
    /// editor (two columns and a beam), its bases fixed and pinned, a distributed load (its 1 m span) and a point load
    /// dragged from their icons onto the beam: the frame is solved and the editor's render state holds the beam's deflected shape.
    /// </summary>
    [Fact]
    public void APortalFrameDrawnAndLoadedByTouchesIsSolvedAndItsDeflectedShapeReachesTheRender()
    {
        openNewFrame();
        var interaction = editor.router.interaction;
        interaction.startDrawingMode();
        // These touches draw two columns 4 high and 5 apart, then a beam joining their tops.
        touch(at(0, 0), at(0, 4));
        touch(at(5, 0), at(5, 4));
        touch(at(0, 4), at(5, 4));
        interaction.startMoveMode();
        // In move mode a tap on a node selects it, and toggling X, Y and rotation fixes the left
        // base.
        touch(at(0, 0), at(0, 0));
        interaction.toggleNodeConstraintX();
        interaction.toggleNodeConstraintY();
        interaction.toggleNodeConstraintRot();
        // Only X and Y are toggled here, which pins the right base.
        touch(at(5, 0), at(5, 0));
        interaction.toggleNodeConstraintX();
        interaction.toggleNodeConstraintY();
        // A tap midway along the beam selects it, so selectedBeamId is that beam.
        touch(at(2.5, 4), at(2.5, 4));

        var beamId = editor.router.selectedBeamId;
        var beam = editor.router.dom.beamControllers.Single(a => a.id == beamId).controller;
        // The icon's offset from the beam view's frame centre is moved onto maybeTargetCenter to
        // give the icon's place on screen.
        Vector icon<T>() => beam.view.buttonHitRegions.Single(a => a.Item1 is T).Item2.Single().Center - beam.view.frame.Center + beam.view.maybeTargetCenter;
        // The distributed load is dropped at x = 2.5, and its 1 m span is expected to cover 2.5 −
        // 0.5 = 2 to 2.5 + 0.5 = 3.
        touch(icon<ixsavo.view.beam.buttons.DistributedForceButton>(), at(2.5, 4));
        // The point load is dropped at x = 1, which is its expected position because the beam
        // starts at x = 0.
        touch(icon<ixsavo.view.beam.buttons.ForceButton>(), at(1, 4));
        TestPlatform.callHost("Settle");

        var load = Assert.Single(beam.view.designModel.distributedLoads);
        Assert.Equal(2.0, load.position1.ValueInDefaultUnits, 6);
        Assert.Equal(3.0, load.position2.ValueInDefaultUnits, 6);
        Assert.Equal(1.0, Assert.Single(beam.view.designModel.pointLoads).position.ValueInDefaultUnits, 6);
        var dom = editor.router.dom;
        // The solve has to raise none of these messages: no fatal error, no call for more
        // supports, no call for a load.
        Assert.False(dom.message!.Value.fatalError || dom.message.Value.displayAddMoreSupports || dom.message.Value.displayAddOneLoad);
        var plots = dom.results!.Value.beams.Single(a => a.id == beamId).plots!.Value;
        Assert.True(Math.Abs(plots.deflectionY.SignedMaxAbs) > 1e-9);
        TestPlatform.callHost("Finish", activity);
    }

    // The hinge and fixed buttons of a selected beam end are a radio pair: each sets its state, neither toggles it back.
    [Fact]
    public void TheHingeAndFixedButtonsSetTheSelectedBeamEnd()
    {
        openNewFrame();
        var interaction = editor.router.interaction;
        interaction.startDrawingMode();
        touch(at(0, 0), at(0, 4));
        interaction.startMoveMode();
        var connection = editor.router.dom.model.frame.connections.Single();
        // End A of the only connection is selected for the hinge and fixed buttons.
        interaction.stateController.setHingeSelectedNode(connection.nodeA, connection.id);
        bool hinged() => editor.router.dom.model.frame.connections.Single().hingeA;
        void press(string button)
        {
            // The buttons are private fields, so each press calls the button's Action directly.
            var b = (IPortableView)typeof(FrameEditor).GetField(button, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(editor)!;
            b.Action(b);
            TestPlatform.callHost("Settle");
        }
        press("fixedButton");
        Assert.False(hinged());
        press("hingeButton");
        Assert.True(hinged());
        press("hingeButton");
        Assert.True(hinged());
        TestPlatform.callHost("Finish", activity);
    }

    // A beam thinner than a row is hit within half a row of its axis.
    [Fact]
    public void AThinBeamIsHitWithinHalfARowOfItsAxis()
    {
        TestPlatform.startApp();
        var row = jalrofen.app.Presentation.Current.RowHeight;
        (jalrofen.drawing.rectangle, Matrix) hit = (new jalrofen.drawing.rectangle(0, -1, 500, 2), Matrix.Identity);
        // The rectangle is 2 high about y = 0. A point 0.3 of a row off the axis is a hit at that
        // distance, while 0.6 of a row lies beyond half a row and misses.
        Assert.Equal(0.3 * row, HitMath.isBeamHit(hit, Matrix.Identity, Vector.ofValues(250, 0.3 * row))!.Value, 6);
        Assert.Null(HitMath.isBeamHit(hit, Matrix.Identity, Vector.ofValues(250, 0.6 * row)));
    }
}

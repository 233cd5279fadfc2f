using System.IO;
using System.Linq;
using System.Reflection;
using ixsavo.dao;
using ixsavo.view.beam;
using ixsavo.view.beam.controller;
using jalrofen.drawing;
using SkiaSharp;
using Xunit;

namespace Deflection.Tests;

public class BeamViewTests
{
    /// <summary>
    /// A beam laid out as the design editor lays it out (the beam view's controller made and wired, a template model set
    /// on it), drawn through DroidGraphics onto a bitmap and read back as a PNG: the supports and the load stand
    /// where the model puts them and a touch there finds the load.
    /// </summary>
    [Fact]
    public void ABeamWithSupportsAndALoadIsDrawnToAPngWhereItsModelPutsThem()
    {
        TestPlatform.startApp();
        var model = ModelInitService.createTemplateByName("fixed-both-ends-with-point-load", false, true);
        var controller = BeamInteractionController.createAndWireUpBeamViewController(IGInstance.current, new jalrofen.utils.AnimationService());
        var view = controller.view;
        view.stylesheet = BeamViewStyles.editable;
        view.userUnits = jalrofen.app.App.Current.UserSettings.UnitSettings;
        view.notation = jalrofen.app.App.Current.UserSettings.notation;
        controller.setViewModelAndFlushState(model, model.beamLength!.Value, model.beamAngle);

        int width = 1080, height = 1000;
        // The bitmap is in pixels, while the view works in pixels divided by the screen scale.
        // Sizes are divided by the scale here, and view coordinates are multiplied by it below.
        var scale = jalrofen.app.Platform.Current.Device.DeviceScreenScale;
        var bitmap = Android.Graphics.Bitmap.CreateBitmap(width, height, Android.Graphics.Bitmap.Config.Argb8888);
        var g = jalrofen.droid.drawing.DroidGraphics.create(new Android.Graphics.Canvas(bitmap));
        g.FillRectangle(colors.White.asBrush(), 0, 0, width / scale, height / scale);
        view.draw(g, new rectangle(0, 0, width / scale, height / scale));

        // The stand-in's bitmap holds its Skia bitmap privately, as Android holds its pixels: reached by reflection here.
        var drawn = (SKBitmap)typeof(Android.Graphics.Bitmap).GetField("SK", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(bitmap)!;
        var png = new MemoryStream();
        Assert.True(drawn.Encode(png, SKEncodedImageFormat.Png, 100));
        using var image = SKBitmap.Decode(png.ToArray());

        // Dark pixels in a strip across the beam, above its centre line (where the supports and the load are drawn).
        int darkPixelsAround(double x) => Enumerable.Range(0, (int)(view.screenBeamCenter * scale))
            .Sum(y => Enumerable.Range((int)x - 3, 7).Count(px => image.GetPixel(px, y) is var c && c.Red + c.Green + c.Blue < 3 * 140));
        // Gives the view coordinate of a model position, in bitmap pixels.
        double screenX(ixtaro.numerics.value_with_units position) => view.toScreenCoordinates(position.ValueInDefaultUnits) * scale;

        var load = model.pointLoads.Single();
        var length = model.beamLength!.Value.ValueInDefaultUnits;
        // Each support and the load need more than 40 dark pixels in the 7-pixel-wide strip above
        // the beam. A pixel counts as dark when its average channel is under 140.
        Assert.All(model.supports.Select(s => s.position).Append(load.position), p => Assert.True(darkPixelsAround(screenX(p)) > 40));
        // At a quarter of the span nothing is drawn above the beam, so the strip stays under 40.
        Assert.True(darkPixelsAround(view.toScreenCoordinates(length / 4) * scale) < 40);

        // The touch point is in view units: the load's x, and 20 units above the beam's centre
        // line.
        var hit = HitController.hitTest(view, jalrofen.vectors.Vector.ofValues(screenX(load.position) / scale, view.screenBeamCenter - 20));
        Assert.Equal(load.id, (hit?.Item1 as AbstractLoadOrSupportInteractionController)?.Model.id);
    }
}

/*
 * Opens single app screens in the pushable activity with a serialized context, acts on them
 * through their own handlers, and checks what was drawn or stored. The helper open builds the
 * intent, settles the host and returns the controller on top. The helper top reads the host's Top
 * activity, member reaches non-public fields and properties, and newDesign saves a fresh template
 * design for the current user. Tests that change shared settings restore them in finally blocks.
 * Drawing is checked by rendering the host into a 1080 × 1920 bitmap and counting pixels in its
 * Skia bitmap.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using jalrofen.core.droid.app;
using jalrofen.shafter.droid.view;
using SkiaSharp;
using Xunit;

namespace Deflection.Tests;

// The app's screens opened as the device runner opens a portable controller: pushed in the app's pushable activity.
public class ScreensTests
{
    [Fact]
    public void TheSettingsScreenOpensInThePushableActivityAndDraws()
    {
        TestPlatform.startApp();
        var intent = new Intent(NativeDroidUIFramework.currentApplication, typeof(NativeDroidPushableActivityController));
        intent.PutExtra(NativeDroidUIFramework.controllerKey, typeof(ixsavo.view.settings.DeflectionSettingsActivity).FullName);
        // userContextKey is a non-public constant, so its value is read by reflection, while
        // controllerKey above is used directly.
        intent.PutExtra((string)typeof(NativeDroidUIFramework).GetField("userContextKey", BindingFlags.NonPublic | BindingFlags.Static)!.GetRawConstantValue()!, jalrofen.util.JsonUtils.serialize(jalrofen.app.App.Current.mobileApp.userContext, false));
        TestPlatform.callHost("StartActivity", intent, null!, -1);
        TestPlatform.callHost("Settle");

        var activity = Assert.IsType<NativeDroidPushableActivityController>(typeof(Android.App.Application).Assembly.GetType("Android.App.Host")!.GetProperty("Top")!.GetValue(null));
        var screen = Assert.IsType<ixsavo.view.settings.DeflectionSettingsActivity>(activity.portableController);
        // Content taller than the panel's frame means the settings do not fit on one screen and
        // the panel must scroll.
        Assert.True(screen.view.panel.contentSize.Y > screen.view.panel.frame.Height);

        var bitmap = Android.Graphics.Bitmap.CreateBitmap(1080, 1920, Android.Graphics.Bitmap.Config.Argb8888);
        TestPlatform.callHost("Draw", new Android.Graphics.Canvas(bitmap));
        // The stand-in's bitmap holds its Skia bitmap privately, as Android holds its pixels: reached by reflection here.
        var drawn = (SKBitmap)typeof(Android.Graphics.Bitmap).GetField("SK", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(bitmap)!;
        // Counts opaque pixels whose three channels sum below 3 × 140 = 420, that is, dark ones.
        // More than 1000 of them shows that more than a plain background was drawn.
        Assert.True(drawn.Pixels.Count(c => c.Alpha == 255 && c.Red + c.Green + c.Blue < 3 * 140) > 1000);
        TestPlatform.callHost("Finish", activity);
    }

    // A controller opened in the pushable activity with its context, as leaveToController opens it; the screen on top.
    internal static T open<T>(object? context = null)
    {
        // The controller is named by its full type name. The context defaults to null for screens
        // that take none.
        var intent = new Intent(NativeDroidUIFramework.currentApplication, typeof(NativeDroidPushableActivityController));
        intent.PutExtra(NativeDroidUIFramework.controllerKey, typeof(T).FullName);
        intent.PutExtra("ixtaroUserContext", jalrofen.util.JsonUtils.serialize(jalrofen.app.App.Current.mobileApp.userContext, false));
        intent.PutExtra("ixtaroContext", jalrofen.util.JsonUtils.maybeSerialize(context));
        TestPlatform.callHost("StartActivity", intent, null!, -1);
        TestPlatform.callHost("Settle");
        // Settle has run, so the pushed controller is the one on top; the cast throws if it is not
        // a T.
        return (T)top.portableController;
    }

    /// <summary>
    /// Read afresh on each access, so it follows the host's stack as activities start and finish.
    /// </summary>
    internal static NativeDroidPushableActivityController top => (NativeDroidPushableActivityController)typeof(Android.App.Application).Assembly.GetType("Android.App.Host")!.GetProperty("Top")!.GetValue(null)!;

    // A member the app keeps to itself, reached by reflection.
    static object member(object o, string name)
    {
        // GetField and GetProperty do not return private members declared on a base type, so the
        // loop climbs the hierarchy. At each level a field wins over a property of the same name.
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) is { } f)
                return f.GetValue(o)!;
            if (t.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) is { } p)
                return p.GetValue(o)!;
        }
        // Thrown only when no type up the hierarchy has a field or property of that name.
        throw new MissingMemberException(o.GetType().Name, name);
    }

    /// <summary>
    /// template indexes the app's list of template factories. Each call builds and saves a new
    /// design, so tests never share one.
    /// </summary>
    static ixsavo.model.design.BeamAnalysisModel newDesign(int template) =>
        ixsavo.view.client.DesignFileClient.saveNewBeamAnalyisisFile(ixsavo.view.client.DesignFileClient.createTemplates()[template](), jalrofen.app.App.Current.mobileApp.userContext);

    [Fact]
    public void TheSignConventionSetForADesignFlipsItsMomentDiagramInTheEditor()
    {
        TestPlatform.startApp();
        var design = newDesign(1);   // a cantilever with a point load
        // The context ties the settings screen to this design's handle, so the change is stored
        // for that design.
        var settings = open<ixsavo.view.settings.DeflectionSettingsActivity>(new ixsavo.view.settings.document_settings_context { documentHandle = ("beam-analysis", design.id) });
        // Passing true sets the flip; the stored formatting is read back only after the screen has
        // finished.
        settings.view.panel.signConventionSettingsView.onSettingsModified(true);
        TestPlatform.callHost("Finish", top);
        Assert.True(ixsavo.view.client.FormattingClient.getFormatting(jalrofen.app.App.Current.mobileApp.userContext, ("beam-analysis", design.id))!.Value.flipMomentDiagram);

        var editor = open<ixsavo.view.design.DesignViewActivity>(new ixsavo.view.design.edit_design_context { beamDesign = ("beam-analysis", design.id) });
        // The full results' moment plot gives the values before any flip; state.full must be
        // present once the editor has opened.
        var moments = editor.view.controller.state.full!.Value.plots.Moments;
        var helper = (ixsavo.view.min.diagrams.DiagramViewHelper)member(member(member(editor.view, "contentScrollView"), "momentDiagramView"), "helper");
        // The view model's auto critical points are the points the diagram draws, read from the
        // plot's private state.
        var drawn = (((ixsavo.model.plots.plot_model, ixsavo.view.min.plot.plot_view_model)?)member(member(helper.group.plot, "state"), "plot"))!.Value.Item2.autoCriticalPoints;
        // A zero minimum would make the negated comparison below pass for no reason, so it is
        // ruled out first.
        Assert.NotEqual(0, moments.Aggregation.Min.value);
        // With the flip, the most negative moment is drawn highest: for example, a minimum of −4
        // must show as a largest drawn Y of 4.
        Assert.Equal(-moments.Aggregation.Min.value, drawn.Max(p => p.Y.value), 6);
        TestPlatform.callHost("Finish", top);
    }

    [Fact]
    public void TheLibraryTabsDrawTheirShapes()
    {
        TestPlatform.startApp();
        var design = newDesign(0);
        var library = open<ixsavo.view.crosssections.CrossSectionsActivity>(new ixsavo.view.crosssections.cross_sections_library_context(null, ("beam-analysis", design.id), design.revision, null, false));
        // The tab strip's frame bounds the bitmap rows scanned below.
        var tabs = ((jalrofen.view.IPortableView)member(library.view, "indexView")).frame;

        var bitmap = Android.Graphics.Bitmap.CreateBitmap(1080, 1920, Android.Graphics.Bitmap.Config.Argb8888);
        TestPlatform.callHost("Draw", new Android.Graphics.Canvas(bitmap));
        var drawn = (SKBitmap)typeof(Android.Graphics.Bitmap).GetField("SK", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(bitmap)!;
        var steel = beamer.view.drawing.MaterialRenderUtils.suggestedColorForShapeInfo("steel");
        // Frames are in density-independent units, and multiplying by the display density turns
        // them into bitmap rows.
        var density = Android.App.Application.Context.Resources!.DisplayMetrics!.Density;
        // Counts pixels exactly equal to the suggested steel colour across the full 1080-pixel
        // width of those rows; edge pixels in other shades do not count.
        var shapePixels = Enumerable.Range((int)(tabs.Top * density), (int)(tabs.Height * density)).Sum(y => Enumerable.Range(0, 1080).Count(x => drawn.GetPixel(x, y) == new SKColor((byte)steel.R, (byte)steel.G, (byte)steel.B)));
        Assert.True(shapePixels > 2000, $"{shapePixels} pixels of the tabs' shapes");
        TestPlatform.callHost("Finish", top);
    }

    [Fact]
    public void TheWoodHeadersOfTheMaterialsScreenReadInWords()
    {
        TestPlatform.startApp();
        var design = newDesign(0);
        var materials = open<ixsavo.view.material.MaterialActivity>(new ixsavo.view.material.material_activity_context { designId = ("beam-analysis", design.id) });
        // Only wood and glulam records are checked, and NotEmpty keeps the loop from passing with
        // nothing to check.
        var wood = ixsavo.view.client.CrossSectionApi.listMaterials().Where(m => m.category is "wood" or "glulam").ToArray();
        Assert.NotEmpty(wood);
        foreach (var m in wood)
        {
            var header = (ixsavo.view.material.MaterialSectionHeader)materials.view.materialListView.HeaderGenerator((m.country!, m.category, m.speciesKey, m.gradingType));
            Assert.NotEqual("", beamer.view.min.labels.MaterialCategoryLabel.toShortCategoryName(header.category!));
            // A species or grading key must be shown as a non-empty word that differs from the raw
            // key; a null key skips its check.
            Assert.True(m.speciesKey == null || header.species is { Length: > 0 } s && s != m.speciesKey, header.species);
            Assert.True(m.gradingType == null || header.gradingType is { Length: > 0 } g && g != m.gradingType, header.gradingType);
        }
        TestPlatform.callHost("Finish", top);
    }

    [Fact]
    public void TheRegionTogglesTakeTheirRowsAndARegionToggledOffLeavesTheLibrarySearch()
    {
        TestPlatform.startApp();
        var settings = open<ixsavo.view.settings.DeflectionSettingsActivity>();
        // The region view and its list of (region key, button) pairs are not public, so they are
        // read with member.
        var regions = (jalrofen.view.IPortableView)member(settings.view.panel, "databaseSettingsView");
        var buttons = (System.Collections.Generic.List<(string, jalrofen.view.LabelButtonUIViewEx)>)member(regions, "databaseButtons");
        // Buttons per row are the width left after a margin on each side, divided by the row
        // height and rounded down. For example, 7 buttons at 3 per row need ceil(7/3) = 3 rows of
        // height.
        var perRow = (int)Math.Floor((regions.frame.Width - 2 * jalrofen.app.Presentation.Current.Margin) / jalrofen.app.Presentation.Current.RowHeight);
        Assert.Equal(Math.Ceiling(buttons.Count / (double)perRow) * jalrofen.app.Presentation.Current.RowHeight, regions.frame.Height);

        var us = buttons.Single(b => b.Item1 == "us").Item2;
        // Action toggles the region, so this call turns US sections off. The finally call turns
        // them back on even when an assertion fails.
        us.Action(us);
        try
        {
            // An empty query is expected to list the sections of the regions still on: EU I-beams
            // appear, and none tagged US.
            var found = ixsavo.view.crosssections.library.SectionLibrarySearch.runSearch("i_beam", "");
            Assert.Contains(found, s => s.standards.Contains("eu"));
            Assert.DoesNotContain(found, s => s.standards.Contains("us"));
        }
        finally
        {
            us.Action(us);
        }
        // After the second toggle the US section is found again, which shows the region is back
        // on.
        Assert.Contains(ixsavo.view.crosssections.library.SectionLibrarySearch.runSearch("i_beam", "W8x10"), s => s.designationFPS == "W8X10");
        TestPlatform.callHost("Finish", top);
    }

    [Fact]
    public void NotationSetOnTheAppSettingsScreenIsStoredAndTakenByANewDesign()
    {
        TestPlatform.startApp();
        var settings = open<ixsavo.view.settings.DeflectionSettingsActivity>();
        // The previous notation is kept so the finally block can restore it for later tests.
        var before = jalrofen.app.App.Current.UserSettings.notation;
        settings.view.panel.numberFormattingSettingsView.onSettingsModified(new jalrofen.app.number_display_formatting { significantFigures = 5, type = "scientific" });
        try
        {
            // A new MobileApp reads the settings back from storage, so this checks that they were
            // saved, not only changed in memory.
            var stored = new jalrofen.app.MobileApp().loadSettings().UserSettings.notation;
            Assert.Equal((5, "scientific"), (stored.significantFigures, stored.type));
            // A design created after the change takes 5 significant figures and scientific
            // notation as its format.
            var format = newDesign(0).format!.Value;
            Assert.Equal((5, "scientific"), (format.significantFigures, format.notation));
        }
        finally
        {
            settings.view.panel.numberFormattingSettingsView.onSettingsModified(before);
        }
        TestPlatform.callHost("Finish", top);
    }

    [Fact]
    public void ASectionChosenOnTheLibraryScreenIsTheDesignsSection()
    {
        TestPlatform.startApp();
        var design = newDesign(0);
        var library = open<ixsavo.view.crosssections.CrossSectionsActivity>(new ixsavo.view.crosssections.cross_sections_library_context(null, ("beam-analysis", design.id), design.revision, null, false));
        // The test loads its own section library to fetch the W8x10 record handed to the screen.
        var sections = new beamer.db.SectionSearchService().wireUp();
        sections.loadSync(sections.dataServices.DataLoadingService.listDbFilesInDirectory());
        // Only the US database is searched, and the first match is taken.
        var w8x10 = sections.rawList("i_beam", "W8x10", new[] { "us" })[0];

        library.view.shapeSelected(w8x10, 0); // the summary's Select
        TestPlatform.callHost("Settle");

        var chosen = ixsavo.view.client.DesignFileLoadClient.maybeLoadBeamDesign(jalrofen.app.App.Current.mobileApp.userContext, ("beam-analysis", design.id), null);
        // The reloaded design's section carries W8x10's 30.8 in⁴, the same figure the library test
        // reads from the table.
        Assert.Equal(30.8, chosen.crossSection.momentOfInertia.expressInUnits(ixtaro.numerics.InertiaUnits.Inch.key), 6);
    }

    // A new design's materials screen, as its material card opens it, and the S355 row's record.
    static (ixsavo.model.design.BeamAnalysisModel, ixsavo.view.material.MaterialActivity, beamer.model.material.material_db_record) openMaterialsScreenWithS355()
    {
        TestPlatform.startApp();
        var design = newDesign(0);
        var materials = open<ixsavo.view.material.MaterialActivity>(new ixsavo.view.material.material_activity_context { designId = ("beam-analysis", design.id) });
        // The lookup is asserted non-null with !, and SectionsMaterialsTests asserts that this
        // id's standard code is S355.
        return (design, materials, beamer.material.MaterialService.maybeGetById("hN77xkLYTSOemgtsdY3gQA")!);
    }

    // The summary of a material with no extreme-fibre values (S355), slid in by a tap on its row: the rows the
    // summary's receiveProps sets to hide take no room and are not drawn.
    [Fact]
    public void TheMaterialSummaryLeavesOutTheRowsWithNoValue()
    {
        var (_, materials, s355) = openMaterialsScreenWithS355();

        // The row click carries only the record; handling it slides the summary in before the host
        // settles.
        materials.view.materialListView.onRowClicked(null!, new ixsavo.view.material.material_list_view_row { record = s355 });
        TestPlatform.callHost("Settle");

        var content = (jalrofen.view.PortableVerticalScrollView)member(member(materials.view, "summaryView"), "scrollView");
        var rows = ((jalrofen.view.IPortableView[])member(content, "children")).OfType<ixsavo.view.crosssections.summary.DetailsPropertyView>().ToArray();
        // Rows with an empty caption are the ones left without a value. S355 must have exactly
        // three of them, and each must be hidden.
        var empty = rows.Where(r => r.caption == "").ToArray();
        Assert.Equal(3, empty.Length);
        Assert.All(empty, r => Assert.True(r.hidden));
        var shown = rows.Except(empty).ToArray();
        // The shown rows stack with no gaps: their heights add up to the span from the first top
        // to the last bottom, so hidden rows take no room.
        Assert.Equal(shown.Sum(r => r.frame.Height), shown[^1].frame.Bottom - shown[0].frame.Top, 6);
        // The content height is the last shown row's bottom plus the vertical padding, so no
        // hidden row extends it.
        Assert.Equal(shown[^1].frame.Bottom + content.padding.Vertical, content.contentSize.Y, 6);
        TestPlatform.callHost("Finish", top);
    }

    [Fact]
    public void AMaterialChosenOnTheMaterialsScreenIsTheDesignsMaterial()
    {
        var (design, materials, s355) = openMaterialsScreenWithS355();

        materials.view.onMaterialSelected(new ixsavo.view.material.material_list_view_row { record = s355 }); // the summary's Select
        TestPlatform.callHost("Settle");

        var chosen = ixsavo.view.client.DesignFileLoadClient.maybeLoadBeamDesign(jalrofen.app.App.Current.mobileApp.userContext, ("beam-analysis", design.id), null);
        // The reloaded design's material has an elastic modulus of 210 GPa, which comes from the
        // chosen record.
        Assert.Equal(210, chosen.material.elasticModulus.expressInUnits(ixtaro.numerics.PressureUnits.Gpa.key), 6);
    }

    // The question before a design is deleted ("Delete", Yes, No) shows its answers as the dialog's buttons, and Yes answers it.
    [Fact]
    public void TheDeleteQuestionIsAnsweredByItsYesButton()
    {
        TestPlatform.startApp();
        // create, then wireEvents, then show: show opens the dialog and returns the answer still
        // pending.
        var question = new ixsavo.view.home.DeleteFileMessageView().create();
        question.wireEvents();
        var answer = question.show();
        // The host keeps open dialogs in a static list, and exactly one must be open after show.
        var dialogs = (System.Collections.IList)typeof(Android.App.Application).Assembly.GetType("Android.App.Host")!.GetField("Dialogs")!.GetValue(null)!;
        var dialog = Assert.Single(dialogs.Cast<Android.App.AlertDialog>());
        // Root and its View field hold the dialog's content panel, whose direct children include
        // the answer buttons.
        var root = dialog.GetType().GetField("Root", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(dialog)!;
        var panel = (Android.Views.ViewGroup)root.GetType().GetField("View")!.GetValue(root)!;
        var yes = Enumerable.Range(0, panel.ChildCount).Select(panel.GetChildAt).OfType<Android.Widget.TextView>().Single(v => v.Text == "Yes");
        // A single up event at (0, 0) is delivered straight to the button, with no down before it.
        yes.OnTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, Android.Views.MotionEventActions.Up, 0, 0, Android.Views.MetaKeyStates.None));
        TestPlatform.callHost("Settle");
        Assert.Equal(jalrofen.view.dialog_message_response.accept, answer.Result);
        // Answering closes the dialog, so the host's list is empty again.
        Assert.Empty(dialogs);
    }
}

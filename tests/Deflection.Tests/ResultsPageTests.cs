/*
 * Opens the results page and the editor inside the pushable activity from an intent carrying the
 * serialized user and context. It then reads private state of the shown views to check the figures
 * they hold. Designs come from the template list and are saved for the app's current user first,
 * so the pages load them by collection and id. Both page tests finish their activity and settle
 * the host at the end, while the plot test works on a lone PlotView.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using ixsavo.view.client;
using ixsavo.view.design;
using ixsavo.view.design.resultspanel;
using ixsavo.view.min.plot;
using ixsavo.view.results;
using jalrofen.core.droid.app;
using jalrofen.shafter.droid.view;
using Xunit;

namespace Deflection.Tests;

// A design's results page, pushed in the pushable activity as the editor's open button pushes it.
public class ResultsPageTests
{
    [Fact]
    public void TheMomentPageOpensWithTheDesignsResults()
    {
        TestPlatform.startApp();
        var user = jalrofen.app.App.Current.mobileApp.userContext;
        // The cantilever template: 8 m, fixed at 0, 1 N at 4 m.
        var design = DesignFileClient.saveNewBeamAnalyisisFile(DesignFileClient.createTemplates()[1](), user);
        var context = new results_activity_context { viewName = "moment", collection = "beam-analysis", designId = design.id, revisionId = design.revision };
        // The intent keys are constants of NativeDroidUIFramework, not all of them public, so
        // their values are read with GetRawConstantValue.
        string key(string name) => (string)typeof(NativeDroidUIFramework).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static)!.GetRawConstantValue()!;
        var intent = new Intent(NativeDroidUIFramework.currentApplication, typeof(NativeDroidPushableActivityController));
        intent.PutExtra(key("controllerKey"), typeof(ResultsActivity).FullName);
        intent.PutExtra(key("userContextKey"), jalrofen.util.JsonUtils.serialize(user, false));
        intent.PutExtra(key("contextKey"), jalrofen.util.JsonUtils.serialize(context, false));
        TestPlatform.callHost("StartActivity", intent, null!, -1);
        TestPlatform.callHost("Settle");

        var activity = Assert.IsType<NativeDroidPushableActivityController>(typeof(Android.App.Application).Assembly.GetType("Android.App.Host")!.GetProperty("Top")!.GetValue(null));
        var page = Assert.IsType<ResultsActivity>(activity.portableController).view;
        // The page's results as the panel holds them (private to it: reached by reflection).
        var update = (diagrams_update)typeof(ResultsPanel).GetField("latestUpdate", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(page)!;
        var moments = update.results.plots.Moments.toCleanVector();
        // One newton 4 m from the fixed end gives a largest moment of 1 N × 4 m = 4 N·m. Taking
        // the larger absolute extreme drops the sign.
        Assert.Equal(4, Math.Max(Math.Abs(moments.Max), Math.Abs(moments.Min)), 3);
        TestPlatform.callHost("Finish", activity);
        TestPlatform.callHost("Settle");
    }

    // The plus edition's editor shows the slope diagram of a design whose results have it, as the other editions do.
    [Fact]
    public void ThePlusEditionsEditorShowsTheSlopeDiagram()
    {
        TestPlatform.startApp();
        var design = DesignFileClient.saveNewBeamAnalyisisFile(DesignFileClient.createTemplates()[1](), jalrofen.app.App.Current.mobileApp.userContext);
        // The edition is a process-wide setting. The finally block sets the full edition again
        // even when an assertion throws, so later tests run under it.
        jalrofen.app.IxtaroProduct.current = jalrofen.app.IxtaroProducts.XtructPlusDroid;
        try
        {
            ScreensTests.open<DesignViewActivity>(new edit_design_context { beamDesign = ("beam-analysis", design.id) });
            var activity = ScreensTests.top;
            // Single also fails if the editor holds more than one slope diagram.
            var slope = EditorTouchTests.views((Android.Views.View)activity.portableView.nativeView).OfType<NativeDroidView>().Single(v => v.portableView is ixsavo.view.design.diagrams.SlopeDiagramView);
            Assert.False(slope.portableView.hidden);
            TestPlatform.callHost("Finish", activity);
            TestPlatform.callHost("Settle");
        }
        finally
        {
            jalrofen.app.IxtaroProduct.current = jalrofen.app.IxtaroProducts.XtructFullDroid;
        }
    }

    // A diagram keeps the ruler's marker beside the markers of a selected load.
    [Fact]
    public void ADiagramKeepsItsRulerMarkerBesideTheSelectedLoadsMarkers()
    {
        TestPlatform.startApp();
        var plot = new ixsavo.view.design.diagrams.PlotView();
        // One ruler pair at position 1 and one other pair at position 3, so each group's marker
        // can be told apart by its position.
        plot.maybeSetSpecialValues((ixtaro.numerics.NumericValue.approx(1), ixtaro.numerics.NumericValue.approx(2)), new[] { (ixtaro.numerics.NumericValue.approx(3), ixtaro.numerics.NumericValue.approx(4)) });
        // specialMarkers is non-public and nullable, so it is read by reflection and cast to a
        // nullable tuple of the two marker arrays.
        var markers = (((ixtaro.numerics.NumericValue pos, ixtaro.numerics.NumericValue val)[] ruler, (ixtaro.numerics.NumericValue pos, ixtaro.numerics.NumericValue val)[] other)?)
            typeof(ixsavo.view.design.diagrams.PlotView).GetProperty("specialMarkers", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(plot);
        // Each group must hold exactly one marker, so setting the load's markers neither drops nor
        // duplicates the ruler's.
        Assert.Equal(1.0, Assert.Single(markers!.Value.ruler).pos.value);
        Assert.Equal(3.0, Assert.Single(markers.Value.other).pos.value);
    }
}

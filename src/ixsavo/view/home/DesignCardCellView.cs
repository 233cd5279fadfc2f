/*
 * Draws one list row for a saved design: a beam or frame preview, its title, description,
 * last-updated date, and an options button. setDesignModel clears cached text, loads the file
 * named by the (type, id) pair, and sets renderType only when loading succeeds. paint chooses a
 * preview from renderType and falls back to a black fill. Beam rows are solved at load time so the
 * preview can show bending, reactions and a low-detail cross-section. Frame rows keep the loaded
 * model and render it on each paint.
 */
using System;
using System.Collections.Generic;
using beamer.crosssection;
using beamer.model.render;
using frame.model.api;
using frame.model.file;
using frame.view.client;
using frame.view.editor.render;
using frame.view.editor.view;
using jalrofen.app;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.vectors;
using jalrofen.view;
using ixtaro.frame.model;
using ixsavo.common.dao;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.beam;
using ixsavo.view.beam.controller;
using ixsavo.view.client;
using ixsavo.view.client.dao;

namespace ixsavo.view.home
{
  internal class DesignCardCellView : PortableCellView
  {
    private RoundButtonUIViewEx ellipsisButton;
    /// <summary>
    /// Null, "beam-analysis" or "frame-design"; paint uses it to choose the preview.
    /// </summary>
    private string renderType;
    private string title;
    private string description;
    private string updatedOn;
    /// <summary>
    /// Built once in the constructor and reused when the cell shows another row. setBeamDesignModel
    /// replaces its model and state each time.
    /// </summary>
    private readonly BeamView beamView;
    private FrameViewModel frameModel;
    private (string type, string id) rowData;

    public user_context userContext { get; set; }

    public Action<INativeView, (string type, string id)> onOptionsClicked { get; set; }

    private theme theme => ShafterPresentation.Current.lightThemeAlpha;

    /// <summary>
    /// CardListView also uses this as the list's row height.
    /// </summary>
    public static double minHeight => 6.0 * Presentation.Current.RowHeight;

    public DesignCardCellView()
    {
      this.beamView = new BeamView()
      {
        graphicsFactory = IGInstance.current,
        screenPaddingOverride = new double?(jalrofen.app.Presentation.Current.RowHeight)
      };
    }

    public override void create()
    {
      base.create();
      this.ellipsisButton = new RoundButtonUIViewEx()
      {
        Caption = jalrofen.app.AppIcons.verticalEllipsis
      };
      this.addSubviews((IPortableView) this.ellipsisButton);
    }

    public override void style()
    {
      this.beamView.screenLoadHeight = (0.8 * jalrofen.app.Presentation.Current.RowHeight);
      this.beamView.stylesheet = BeamViewStyles.designPreviewCard;
      IconButtonUtils.style(this.ellipsisButton, this.theme);
    }

    public override void wireEvents()
    {
      base.wireEvents();
      // rowData is read at click time, so the button reports whichever row the cell shows now.
      this.ellipsisButton.Action = (Action<IPortableView>) (a => this.onOptionsClicked(a.nativeView, this.rowData));
    }

    public override void unwireEvents()
    {
      base.unwireEvents();
      this.ellipsisButton.Action = (Action<IPortableView>) null;
    }

    public override void LayoutSubviews()
    {
      base.LayoutSubviews();
      rectangle frame = this.frame;
      double rowHeight = jalrofen.app.Presentation.Current.RowHeight;
      double screenMargin = jalrofen.app.Presentation.Current.ButtonScreenMargin;
      // A square button, one row height wide, sits at the top right, inset by the screen margin.
      // For example, width 400, row height 44 and margin 8 give x 348, y 8.
      this.ellipsisButton.frame = new rectangle(frame.Width - rowHeight - screenMargin, screenMargin, rowHeight, rowHeight);
    }

    public void setDesignModel((string type, string id) rowData)
    {
      this.rowData = rowData;
      // Cleared first, so a failed or unknown load leaves no text or preview from the previous
      // row.
      this.renderType = (string) null;
      this.title = (string) null;
      this.description = (string) null;
      this.updatedOn = (string) null;
      string type = rowData.type;
      switch (type)
      {
        case "beam-analysis":
          if (!this.setBeamDesignModel(rowData.id))
            break;
          this.renderType = rowData.type;
          break;
        case "frame-design":
          if (!this.setFrameDesignModel(rowData.id))
            break;
          this.renderType = rowData.type;
          break;
      }
    }

    private bool setBeamDesignModel(string id)
    {
      BeamAnalysisModel model = DesignFileLoadClient.maybeLoadBeamDesign(this.userContext, ("beam-analysis", id));
      // The cross-section path is built as beam-analysis/<id>/cross-section. It is only tried when
      // the design itself loaded.
      PersistedCrossSectionModel crossSection = model != null ? CrossSectionLoadClient.maybeLoadCrossSection(string.Format("{0}/{1}/{2}", (object) "beam-analysis", (object) id, (object) "cross-section"), this.userContext, model.crossSection) : (PersistedCrossSectionModel) null;
      if (model == null)
        return false;
      // Units and notation come from the design's own saved format, not app settings. Significant
      // figures are then forced to 2 for the small preview.
      ValueTuple<LightweightUserUnitsFacade, number_display_formatting> formatting = FormatModelController.readFormatting(model.format.Value);
      LightweightUserUnitsFacade userUnits = formatting.Item1;
      number_display_formatting notation = formatting.Item2;
      notation.significantFigures = 2;
      this.beamView.designModel = model;
      this.beamView.notation = notation;
      this.beamView.userUnits = userUnits;
      var beamLength = model.beamLength;
      var beamSetup = MinimalBeamSetupModelHelper.shallowCopy(model, new ixtaro.numerics.value_with_units?(), new ixtaro.numerics.value_with_units?(), null);
      minimal_view_results results = CalculationClient.solveForCardView(beamSetup, crossSection, userUnits);
      // The view's geometry is built from the model first, and the solved results are attached
      // afterwards through state.
      new BeamViewModelController()
      {
        view = this.beamView
      }.constructViewFromModel(model, beamLength.Value, model.beamAngle, null, null);
      (rasterized_path[], (point, point)[])? lowPolygonCrossSection = results.hlm.map<(beamer.model.crosssection.CrossSectionModel, int), (rasterized_path[], (point, point)[])>((Func<(beamer.model.crosssection.CrossSectionModel, int), (rasterized_path[], (point, point)[])>) (a =>
      {
        // A present hlm value is rasterized at low quality for the cross-section preview; an
        // absent one leaves lowPolygonCrossSection empty.
        return CrossSectionApi.rasterizeForDrawing(in a.Item1, in a.Item2, RasterQuality.drawing_low);
      }));
      this.beamView.state = new BeamViewState()
      {
        maybeBendingCurve = results.bendingCurve,
        resultsSummary = results.resultsSummary,
        lowPolygonCrossSection = lowPolygonCrossSection,
        maybeConstraintResults = results.reactions
      };
      this.title = model.title;
      this.description = model.description;
      // The stored Java-style timestamp is read as UTC, converted to local time, and shown as a
      // short date.
      this.updatedOn = TimestampService.utcDateTimeFromJavaTimestamp(model.updatedOn).ToLocalTime().ToShortDateString();
      return true;
    }

    private bool setFrameDesignModel(string id)
    {
      // A null result leaves renderType null, so paint draws the black fallback.
      this.frameModel = FrameDesignLoadClient.maybeLoadFrameAndBeams("frame-design", id, null, this.userContext);
      if (this.frameModel == null)
        return false;
      this.title = this.frameModel.frame.title;
      this.description = this.frameModel.frame.description;
      this.updatedOn = TimestampService.utcDateTimeFromJavaTimestamp(this.frameModel.frame.updatedOn).ToLocalTime().ToShortDateString();
      return true;
    }

    public override void paint(IGraphics g)
    {
      base.paint(g);
      Pen separatorPen = ShafterPresentation.Current.separatorPen;
      rectangle rectangle = this.frame.OfSameSize();
      theme currentTheme = this.theme;
      double halfPenWidth = 0.5 * separatorPen.Width;
      // The separator sits half a pen width above the bottom edge so the whole stroke stays inside
      // the cell. For example, a 2-wide pen in a 264-high cell is drawn at y 263.
      g.DrawLine(separatorPen, 0.0, rectangle.Height - halfPenWidth, rectangle.Width, rectangle.Height - halfPenWidth);
      if (this.isHover || this.isSelected)
      {
        IGraphics graphics = g;
        color? highlight = currentTheme.highlighted.background;
        // Without a highlight colour in the theme, a transparent brush is used.
        SolidBrush background = (highlight.HasValue ? highlight.GetValueOrDefault().asBrush() : null) ?? colors.Transparent.asBrush();
        graphics.FillRectangle(background, this.frame.OfSameSize());
      }
      switch (this.renderType)
      {
        case "beam-analysis":
          this.renderBeamPreview(g);
          break;
        case "frame-design":
          this.renderFramePreview(g);
          break;
        default:
          // Reached when no design loaded or the type is not recognised.
          g.FillRectangle(colors.Black.asBrush(), this.frame.OfSameSize());
          break;
      }
      double margin = jalrofen.app.Presentation.Current.Margin;
      // The title is cut to 22 characters and drawn one XLarge line height plus a margin down. The
      // description is cut to 28 at the bottom left, and the date sits bottom right.
      g.DrawString(DesignCardCellView.trim(this.title ?? "", 22), jalrofen.app.Presentation.Current.XLargeFont, currentTheme.none.foreground.asBrush(), margin, jalrofen.app.Presentation.Current.XLargeFont.screenHeight() + margin);
      g.DrawString(DesignCardCellView.trim(this.description ?? "", 28), jalrofen.app.Presentation.Current.SmallFont, currentTheme.subtle.foreground.asBrush(), margin, rectangle.Bottom - margin);
      g.DrawBottomRightAlignedString(this.updatedOn ?? "", jalrofen.app.Presentation.Current.SmallFont, currentTheme.subtle.foreground.asBrush(), rectangle.Right - margin, rectangle.Bottom - margin);
    }

    private void renderBeamPreview(IGraphics g)
    {
      rectangle renderFrame = this.frame.OfSameSize();
      rectangle beamEditingArea = renderFrame.Inset(new Padding()
      {
        top = (0.25 * jalrofen.app.Presentation.Current.RowHeight)
      });
      // Flat beams use the whole area under a quarter-row top inset. Any other angle uses a region
      // around the area's centre, sized from half its smaller dimension.
      rectangle screenBounds = this.beamView.beamAngleInDefaultUnits == 0.0 ? beamEditingArea : rectangle.around(beamEditingArea.Center, 0.5 * beamEditingArea.Dimensions.Min);
      this.beamView.draw(g, screenBounds);
    }

    private void renderFramePreview(IGraphics g)
    {
      rectangle rectangle = this.frame.OfSameSize();
      // Maps the frame's bounding rectangle onto the cell, inset by one row height.
      Matrix affineTransform = RenderUtils.layoutWorldtoScreenTransform(RenderUtils.getBoundingRect(this.frameModel.frame), rectangle.Inset(jalrofen.app.Presentation.Current.RowHeight));
      (string, Vector, Vector, (rectangle, Matrix))[] beamPlacements = BeamRender.drawBeams(g, this.frameModel, new Dictionary<string, frame_beam_plots>(), 1.0, affineTransform);
      // New selection and dragging states are made for the preview. The same selection state is
      // passed to both the support and beam-view renderers.
      ValueTuple<SelectionState, DraggingState> states = new ValueTuple<SelectionState, DraggingState>(new SelectionState(), new DraggingState());
      SupportRender.drawSupports(g, this.frameModel, affineTransform, new ValueTuple<SelectionState, DraggingState>(states.Item1, states.Item2), 0.1, true);
      // Turns each beam placement into an entry keyed by its string, holding its two end vectors,
      // for renderBeamViews.
      Dictionary<string, (Vector, Vector)> beamEnds = ((IEnumerable<(string, Vector, Vector, (rectangle, Matrix))>) beamPlacements).map<(string, Vector, Vector, (rectangle, Matrix)), (string, (Vector, Vector))>((Func<(string, Vector, Vector, (rectangle, Matrix)), (string, (Vector, Vector))>) (a => (a.Item1, (a.Item2, a.Item3)))).toDictionary<string, (Vector, Vector)>();
      dom frameDom = BeamControllerRouter.recreateDom(this.frameModel, null, true, null, null);
      BeamViewRender.renderBeamViews(g, null, frameDom, beamEnds, states.Item1);
    }

    /// <summary>
    /// Trims whitespace, keeps at most length characters, trims again, and appends "..." only when
    /// the trimmed source was longer. For example, "  Roof beam over garage  " with length 10 gives
    /// "Roof beam...".
    /// </summary>
    private static string trim(string src, int length)
    {
      string str = src.Trim();
      return $"{str.Substring(0, Math.Min(str.Length, length)).Trim()}{(str.Length > length ? "..." : "")}";
    }
  }
}

/*
 * Section header cell that holds the row of template cards. create builds a BeamTemplatesView with
 * this cell's contexts. wireEvents copies the two creation callbacks onto it, and LayoutSubviews
 * gives it the cell's full render width and height inside half-margin top and bottom padding.
 */
using System;
using frame.model.file;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.view;
using ixsavo.model.design;
using ixsavo.view.app;

namespace ixsavo.view.home
{
  internal class CreateNewDesignHeaderCell : PortableStrongReferenceView
  {
    private BeamTemplatesView beamTemplatesView;
    /// <summary>
    /// CardListView uses this as the section header height. It is computed once from the row height
    /// when the class first loads.
    /// </summary>
    public static double desiredHeight = 3.0 * Presentation.Current.RowHeight;

    public user_context userContext { get; set; }

    public Action<BeamAnalysisModel> onCreateNewTemplateClicked { get; set; }

    public Action<FrameDesignFile> onCreateNewFrameTemplateClicked { get; set; }

    public override void create()
    {
      base.create();
      this.beamTemplatesView = new BeamTemplatesView()
      {
        userContext = this.userContext,
        focusContext = this.focusContext
      };
      this.addSubviews((IPortableView) this.beamTemplatesView);
    }

    public override void wireEvents()
    {
      base.wireEvents();
      // The callbacks are copied by value here, so they must be assigned on this cell before
      // wireEvents runs; later changes are not seen.
      this.beamTemplatesView.onNewCardClicked = this.onCreateNewTemplateClicked;
      this.beamTemplatesView.onNewFrameCardClicked = this.onCreateNewFrameTemplateClicked;
    }

    public override void unwireEvents()
    {
      base.unwireEvents();
      this.beamTemplatesView.onNewCardClicked = (Action<BeamAnalysisModel>) null;
      this.beamTemplatesView.onNewFrameCardClicked = (Action<FrameDesignFile>) null;
    }

    public override void LayoutSubviews()
    {
      base.LayoutSubviews();
      this.padding = new Padding()
      {
        top = Presentation.Current.MarginHalf,
        bottom = Presentation.Current.MarginHalf
      };
      rectangle renderFrame = this.renderFrame;
      // The row starts at x 0 and takes the render frame's top, width and height.
      this.beamTemplatesView.frame = new rectangle(0.0, renderFrame.Top, renderFrame.Width, renderFrame.Height);
    }
  }
}

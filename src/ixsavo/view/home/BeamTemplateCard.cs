/*
 * Draws a clickable card that previews one beam template. setDesignModel keeps the template
 * factory, builds one model from it, and has a BeamViewModelController fill the embedded BeamView
 * using the app-wide notation and unit settings. paint fills a rounded background and then draws
 * that beam view across the whole card.
 */
using System;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.view;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.beam;
using ixsavo.view.beam.controller;

namespace ixsavo.view.home
{
  internal class BeamTemplateCard : PortableButton
  {
    public readonly BeamView beamView;
    public Func<BeamAnalysisModel> _modelFactory;

    public user_context userContext { get; set; }

    private theme theme => ShafterPresentation.Current.blueTheme;

    public BeamTemplateCard()
    {
      this.delayUnhighlight = true;
      this.beamView = new BeamView()
      {
        graphicsFactory = IGInstance.current,
        screenPaddingOverride = new double?(Presentation.Current.RowHeight)
      };
    }

    public override void paint(IGraphics g)
    {
      rectangle cardArea = this.frame.OfSameSize().Inset(this.padding);
      SolidBrush background;
      if (!this.isHover && !this.isSelected)
      {
        background = ShafterPresentation.Current.blue1.asBrush();
      }
      else
      {
        color? highlight = this.theme.highlighted.background;
        // If the theme has no highlighted background, a transparent brush is used instead.
        background = (highlight.HasValue ? highlight.GetValueOrDefault().asBrush() : null) ?? colors.Transparent.asBrush();
      }
      // The background is inset by padding, but the beam below is drawn over the unpadded frame.
      g.FillRoundedRectangle(background, cardArea, Presentation.Current.CornerRadius);
      this.beamView.draw(g, this.frame.OfSameSize());
    }

    public void setDesignModel(Func<BeamAnalysisModel> modelFactory)
    {
      this._modelFactory = modelFactory;
      // This model is used only for the preview. A click calls _modelFactory again for a fresh
      // one.
      BeamAnalysisModel model = modelFactory();
      this.beamView.designModel = model;
      this.beamView.notation = App.Current.UserSettings.notation;
      this.beamView.userUnits = App.Current.UserSettings.UnitSettings;
      new BeamViewModelController()
      {
        view = this.beamView
      }.constructViewFromModel(model, model.beamLength.Value, model.beamAngle, null, null);
    }
  }
}

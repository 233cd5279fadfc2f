/*
 * Draws one message string centred in the view, coloured by the message level through the light
 * theme. If no view model is set, only the base view is painted. The font is fitted to the frame
 * after it is inset by the margins. The minimum height is one row, and the view places no limit on
 * width.
 */
using System;
using ixtaro;
using ixsavo.model.calculation;
using ixsavo.view.min.labels;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.view;
using jalrofen.vectors;
using Dimensions=System.ValueTuple<double,double>;
using jalrofen.app;
using ixsavo.view.app;

namespace ixsavo.view.design.messageview {
  class MessageView : APortableView {
    public Nullable<message_view_view_model> viewModel { get; set; }

    theme theme=> ShafterPresentation.Current.lightThemeAlpha;

    public override void paint(IGraphics g) {
      base.paint(g);
      if (viewModel == null) { return; }
      var model = this.viewModel.Value;

      var rect = this.frame.OfSameSize().Inset(Presentation.Current.Margin, Presentation.Current.MarginThird);
      var font = Presentation.Current.MediumFont.Fitted(model.errorText, rect.Dimensions);
      var location = rect.Center;
      var textColor = OutputMessageLabels.levelToColor(model.level, theme);

      g.DrawCenterCenterAlignedString(model.errorText, font, textColor.asBrush(), location.X, location.Y);
    }

    public override Vector getMinimumSize() => Vector.ofValues(new double[] { 0, Presentation.Current.RowHeight });
  }
}

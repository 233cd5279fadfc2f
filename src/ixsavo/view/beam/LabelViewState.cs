/*
 * Mutable layout state for one label: its render info with default padding of 8 and 1 and
 * centering, the results of measuring, and the screen bounds used to keep a centered label in
 * view.
 */
using beamer.view.drawing;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.vectors;
using beamer.common.render;
using jalrofen.app;
using ixtaro.drawing.structuredtext;
using Color = jalrofen.drawing.color;

namespace ixsavo.view.beam
{
  class LabelViewState
  {
    public label_render_info labelRenderInfo = new label_render_info()
    {
      labelSettings = new label_settings()
      {
        PaddingX = 8,
        PaddingY = 1,
        centeredX = true,
        centeredY = true,
        cornerRadius = Presentation.Current.CornerRadius
      }
    };
    
    public double cursorPosition;
    public double? cursorWidth;

    public double rightPartWidth;
    public double LeftScreenBoundary;
    /// <summary>
    /// Left unbounded until a caller sets a screen edge.
    /// </summary>
    public double RightScreenBoundary = float.MaxValue;

    /// <summary>
    /// Null until Label.measureNextState has run.
    /// </summary>
    public Vector? textRunSize;

    /// <summary>
    /// The settings are read out, styled and assigned back, so the stylesheet reaches
    /// labelRenderInfo.
    /// </summary>
    public void apply(stylesheet stylesheet)
    {
      var labelSettings = labelRenderInfo.labelSettings;
      labelSettings.apply(stylesheet);
      labelRenderInfo.labelSettings = labelSettings;
    }

    public void adjustCenteredLabelLocation(ref double x, double labelSize)
    {
      EngineeringDrawing.adjustCenteredLabelLocation(ref x, labelSize, LeftScreenBoundary, RightScreenBoundary);
    }
  }
}

/*
 * Paints a section's overall score as a coloured vertical bar at the left of a frame. The colour
 * mapping is delegated to DiagramViewHelper. A missing score draws nothing.
 */
using jalrofen.drawing;
using ixsavo.model.limitchecks;
using ixsavo.view.min.diagrams;
using jalrofen.app;

namespace ixsavo.view.crosssections.library
{
  /// <summary>
  /// Static helpers for visualizing section scores as a colored bar.
  /// </summary>
  class ScoreIndicatorRender
  {
    public static void renderHeatMap( IGraphics g, rectangle _frame, check_percentages? scores )
    {
      color? baseColor = scoreToColor( scores?.overall );
      var x = 0.0;
      var leftBorder = 1.0;
      var bottomBorder = 1.0;
      // Nothing is drawn when scores or their overall value is null.
      if( baseColor == null )
        return;
      // A 1-unit border is left at the top and on the right, so the bar is barWidth - 1 wide and
      // Height - 1 tall.
      g.FillRectangle( baseColor.Value.asBrush(), x, bottomBorder, ScoreIndicatorRender.barWidth - leftBorder, _frame.Height - bottomBorder );
    }

    internal static color? scoreToColor( double? score )
    {
      if( score == null )
        return null;
      return DiagramViewHelper.mapToColor( score.Value );
    }

    /// <summary>
    /// Read once when the type is first used, so later changes to MarginHalf do not affect it.
    /// </summary>
    static public double barWidth = Presentation.Current.MarginHalf;
  }
}

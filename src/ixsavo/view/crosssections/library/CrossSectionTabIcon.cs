/*
 * Draws a section picture through the base view, always filled with the colour suggested for
 * steel, and adds a rounded text badge at the bottom right when OverlayText is set. The sprite's
 * client rectangle is set to follow the view's own.
 */
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.view.components;
using beamer.common.render;
using beamer.view.drawing;

namespace ixsavo.view.crosssections.library
{
  /// <summary>
  /// A tab of the library's index: the drawing of a section type with, in a corner, the count of the
  /// sections the current search finds of it.
  /// </summary>
  class CrossSectionTabIcon : ReadOnlyCrossSectionView
  {
    public theme theme { get; set; } = Presentation.Current.lightThemeAlpha;
    public string OverlayText { get; set; }

    public CrossSectionTabIcon()
    {
      this.autoSetClientRectangleOnSprite = true;
      // The fill colour is fixed to steel's suggested colour whatever section is shown, and the
      // shape is drawn inset by a third of a margin.
      this.BeamSprite.stylesheet = new SectionStylesheet { FrontFaceFill = MaterialRenderUtils.suggestedColorForShapeInfo( "steel" ), ShapeInset = Presentation.Current.MarginThird };
    }

    public override void paint( IGraphics g )
    {
      base.paint( g );
      // Null or empty text draws no badge.
      if( string.IsNullOrEmpty( this.OverlayText ) )
        return;
      var font = Presentation.Current.SmallFont;
      var size = g.MeasureString( this.OverlayText, font );
      var padding = new Vector( Presentation.Current.TinyMargin, 1 );
      var r = this.frame.OfSameSize();
      // Worked example: with r.Right 100, a text width of 30 and padding.X 4, the text box starts
      // at 62 and ends at 92. Outset by the padding, the badge spans 58 to 96, one padding in from
      // the edge; the same holds vertically.
      var bounds = new rectangle( r.Right - size.X - 2 * padding.X, r.Bottom - size.Y - 2 * padding.Y, size.X, size.Y );
      var fill = bounds.Outset( padding );
      g.FillRoundedRectangle( this.theme.subtle.foreground.asBrush(), fill, Presentation.Current.CornerRadius );
      g.DrawString( this.OverlayText, font, this.theme.solidBackground.asBrush(), bounds );
    }
  }
}

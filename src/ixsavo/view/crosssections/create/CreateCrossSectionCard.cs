/*
 * Draws one card for creating a cross section. Each paint draws a bottom divider, a highlight fill
 * when the card is hovered or selected, and a dashed, translucent outline of the template shape
 * chosen by the render hint. The shape is built again from the template on every paint.
 * setSectiontype must be called first, because paint reads the hint it stores.
 */
using jalrofen.app;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.view;
using beamer.crosssection.controller;
using beamer.common.render;
using beamer.view.render;
using beamer.model.db;
using ixsavo.view.client;
using ixsavo.view.app;
using beamer.model.crosssection;

namespace ixsavo.view.crosssections.create
{
  class CreateCrossSectionCard : PortableCellView
  {
    /// <summary>
    /// Colours for the highlight fill and for the outline pen and fill are taken from this theme.
    /// </summary>
    public theme theme { get; set; } = Presentation.Current.lightThemeAlpha;
    /// <summary>
    /// Two rows high, so the card has room for the template drawing.
    /// </summary>
    public static double minHeight
    {
      get { return 2 * Presentation.Current.RowHeight; }
    }


    //
    // Set section type to determine which template is drawn
    //

    string crossSectionRenderHint { get; set; }

    /// <summary>
    /// Stores the template key only. Nothing is invalidated here, so the new shape appears on the
    /// next paint.
    /// </summary>
    public void setSectiontype( string renderHint )
    {
      crossSectionRenderHint = renderHint;
    }

    //
    // Drawing
    //

    public override void paint( IGraphics g )
    {
      base.paint( g );
      
      // Draw divider

      var dividerPen = ShafterPresentation.Current.separatorPen;
      // A frame of the same size at the origin, so the drawing uses local coordinates.
      var _frame = this.frame.OfSameSize();
      var halfWidth = 0.5 * dividerPen.Width;
      // The line is raised by half the pen width so the whole stroke stays inside the frame. With
      // a pen 2 wide, the line sits at Height - 1 and covers Height - 2 to Height.
      g.DrawLine( dividerPen, 0, _frame.Height - halfWidth, _frame.Width, _frame.Height - halfWidth );

      // Draw Background Color

      if( this.isHover || this.isSelected )
      {
        // This fill comes after the divider, so the highlight is painted over it. A null highlight
        // colour falls back to transparent.
        g.FillRectangle( ( this.theme.highlighted.background ?? colors.Transparent ).asBrush(), this.frame.OfSameSize() );
      }

      // Standard sizes
      var standardSizeImage = new BeamSprite();
      // The model is built from the hint and rasterized again on every paint. Nothing is cached
      // between paints.
      var defaultModel = CrossSectionModelFactory.createModelFromTemplate( this.crossSectionRenderHint );
      standardSizeImage.rasterized = CrossSectionApi.rasterizeForDrawing( in defaultModel );
      var section = standardSizeImage;

      section.stylesheet = new SectionStylesheet().outlined();
      // Dashed outline at 30% alpha over a fill at 10% alpha, so the template reads as a
      // placeholder rather than a real section.
      section.stylesheet.FrontFacePen = new Pen()
      {
        Color = this.theme.none.foreground.modulateAlpha( 0.3 ),
        Width = 2,
        DashStyle = DashStyle.Dash,
        DashLineLengths = Presentation.Current.dashLengths,
      };
      section.stylesheet.FrontFaceFill = this.theme.none.foreground.modulateAlpha( 0.1 );
      section.stylesheet.ShapeInset = Presentation.Current.MarginHalf;

      var renderOptions = new SectionLayoutOptions();
      renderOptions.flat2dView();

      // The shape is fitted into renderFrame, not into the full frame.
      renderOptions.clientRectangle = this.renderFrame;
      // The transform is computed from the same section and options that are passed to draw, so
      // the fit and the drawing agree.
      var transform = SectionRenderingService.instance.transformer.computeTransform( section, renderOptions );
      SectionRenderingService.instance.drawer.draw( IGInstance.current, g, section, renderOptions, transform, null, default );
    }


  }
}

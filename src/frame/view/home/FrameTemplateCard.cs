/*
 * A button that draws a small preview of a frame design: a rounded background, highlighted while
 * hovered or selected, with the design's grid scaled to fit inside it. Call setDesignModel before
 * the first paint, because paint reads the model it stores.
 */
using System;
using frame.model.file;
using frame.view.editor.render;
using frame.view.home;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.view.app;

namespace frame.view.home {
  internal class FrameTemplateCard : PortableButton {
    public Func<FrameDesignFile> _modelFactory;
    FrameDesignFile frameModel;

    theme theme { get {
        return ShafterPresentation.Current.blueTheme;
    }}

    public FrameTemplateCard() {
      this.delayUnhighlight = true;
    }

    public override void paint(IGraphics g) {
      var bounds = this.frame;
      var paddedRect = bounds.OfSameSize().Inset(this.padding);
      var insetRect = paddedRect.Inset(2);
      g.FillRoundedRectangle((isHover || isSelected ? theme.highlighted.background ?? colors.Transparent : ShafterPresentation.Current.blue1).asBrush(),
                     paddedRect, Presentation.Current.CornerRadius);

      // Maps the design's bounding rectangle onto insetRect, which keeps a 2-unit margin inside
      // the filled background.
      Matrix matrix = RenderUtils.layoutWorldtoScreenTransform(RenderUtils.getBoundingRect(frameModel),
                                                              insetRect);
      

      var viewModel = new FrameViewModel { frame = frameModel };
      GridRender.drawGrid(g, viewModel, matrix, insetRect, ShafterPresentation.Current.darkThemeAlpha.subtle.foreground);
    }

    public void setDesignModel(Func<FrameDesignFile> modelFactory) {
      _modelFactory = modelFactory;
      // The factory is called only here, and paint reuses this result, so later changes to the
      // source are not shown until this is called again.
      frameModel = modelFactory();
    }
  }
}

/*
 * Draws one plot of a model value: a filled curve, optional sign arrows, an axis line, captions
 * and value labels inside a rectangle on screen. setModel builds a fresh render state from the
 * model. layout then maps the normalized paths into that rectangle and stores TopLeft and Size on
 * the instance. The draw methods read that state and those fields, so layout must run first.
 * drawLabels works out label positions and stores them on the state. A HashSet supplied by the
 * caller makes sure each zero label text is drawn only once across the calls that share it.
 */
using beamer.common.render;
using beamer.view.drawing;
using jalrofen.app;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.vectors;
using ixtaro.numerics;
using jalrofen.util.collections;
using ixsavo.model.plots;
using ixsavo.view.app;
using ixsavo.view.beam;
using ixsavo.view.min.plot;
using System;
using System.Collections.Generic;
using System.Linq;
using jalrofen.system;
using jalrofen.utils;

namespace ixsavo.view.design.diagrams {
  class PlotView {
    Vector TopLeft;
    Vector Size;
    ((NumericValue pos,NumericValue val)[] ruler,(NumericValue pos,NumericValue val)[] other)? specialMarkers {get;set;}
    public jalrofen.drawing.color fillColor {get;set;}
    public jalrofen.drawing.color tickLineColor {get;set;}
    public jalrofen.drawing.Pen axisPen {get;set;}
    public jalrofen.drawing.Pen linePen {get;set;}
    public double diagramSpacing {get;set;}
    public static label_settings defaultLabelSettings=>new label_settings() {Font=jalrofen.app.Presentation.Current.SmallFont,Foreground=ShafterPresentation.Current.plotLabelColor};
    public bool enableLabels {get;set;}=true;
    label_settings rulerLabelSettings => loadLabelSettings; 
    label_settings loadLabelSettings {
      get {
        jalrofen.core.config.theme theme=ShafterPresentation.Current.blueTheme;
        return new label_settings(){
          Font=jalrofen.app.Presentation.Current.SmallFont,
          Foreground=theme.none.foreground,
          Background=ShafterPresentation.Current.blue2.asBrush(),
          cornerRadius=ShafterPresentation.Current.CornerRadius,
          PaddingX=8,PaddingY=1
        };
      }
    }
    public string caption {get;set;}
    public string subcaption {get;set;}
    public ixtaro.drawing.structuredtext.StructuredText structuredCaption {get; set;}
    public beamer.common.render.label_settings labelSettings {get;set;}=defaultLabelSettings;
    /// <summary>
    /// Starts with no plot, so every layout and draw call returns early until setModel supplies a
    /// model.
    /// </summary>
    PlotViewRenderState state {get;set;}=new PlotViewRenderState();
    public PlotSettings settings {get;set;}=new PlotSettings();
    public bool enableZeroes {get;set;}
    /// <summary>
    /// A null model stores a state whose plot is null, which turns the later draw methods into
    /// no-ops. Each call replaces the whole state, so any earlier layout and labels are dropped.
    /// </summary>
    public void setModel(plot_model? model,LightweightUserUnitsFacade userUnits,number_display_formatting notation,(double ymin,double ymax)? rangeY=null,bool inverted=false,double? absArrow=null,double? abs=null) {
      var plot=model is {} _m? (plot:_m,view:PlotRenderingHelper.generatePathsAndCriticalPoints(_m,rangeY,inverted, absArrow, abs))  : ((plot_model plot,plot_view_model view)?)null;
      state=new PlotViewRenderState() {plot=plot,userUnits=userUnits,notation=notation,invertedAxis=inverted,abs=abs};
    }

    /// <summary>
    /// An absent ruler gives an empty ruler array, and any other markers set before are cleared.
    /// </summary>
    public void maybeSetRulerValue((NumericValue pos, NumericValue val)? ruler) {
      specialMarkers=(ruler.asStream().toArray(),Array.Empty<(NumericValue pos,NumericValue val)>());
    }

    /// <summary>
    /// Markers are cleared only when both inputs are null; a null or empty others array keeps just
    /// the ruler.
    /// </summary>
    public void maybeSetSpecialValues((NumericValue pos, NumericValue val)? ruler, (NumericValue pos,NumericValue val)[] others) {
      if(others==null && ruler==null) specialMarkers=null;
      else if(others==null || others.Length==0) specialMarkers=(ruler.asStream().toArray(), Array.Empty<(NumericValue pos,NumericValue val)>());
      else specialMarkers=(ruler.asStream().toArray(),others);
    }
    
    /// <summary>
    /// Returns the same state object that layoutPaths fills in, so callers and the draw methods
    /// share the computed screen coordinates.
    /// </summary>
    public PlotViewRenderState layout(Vector TopLeft,Vector Size) {
      this.TopLeft=TopLeft;
      this.Size=Size;
      var _state=state;
      if(!_state.plot.HasValue) return _state;
      layoutPaths(_state,TopLeft,Size,this.settings.lineFillTextureEnabled);
      return _state;
    }

    /// <summary>
    /// Builds screen coordinates from normalized ones: X is scaled by the width and offset by the
    /// left edge, Y is scaled by the height and offset by the bottom edge. The arrow grid is filled
    /// only when arrows are enabled, which drawTexture relies on.
    /// </summary>
    static void layoutPaths(PlotViewRenderState state,Vector _topLeft,Vector Size,bool bendingStressArrows) {
      var (_,plot)=state.plot!.Value;
      var bottom=_topLeft.Y+Size.Y;
      state.viewXScale=Size.X*plot._xscale;
      state.viewYScale=Size.Y*plot._yscale;
      Conditions.defensive.isTrue(MathUtils.isANumber(state.viewXScale),"Expected true",0,"pv-lp-129");
      Conditions.defensive.isTrue(MathUtils.isANumber(state.viewYScale),"Expected true",0,"pv-lp-130");
      state.vpathX=Vector.sumOfProducts(Size.X,plot.normalizedXPath,_topLeft.X);
      state.vpathY=Vector.sumOfProducts(Size.Y,plot.normalizedYPath,bottom);
      if(bendingStressArrows) {
        state.arrowGridX=Vector.sumOfProducts(Size.X,plot.arrowGridXNormalized,_topLeft.X);
        state.arrowGridY=Vector.sumOfProducts(Size.Y,plot.arrowGridYNormalized,bottom);
        state.arrowGridSign=plot.arrowGridSign;
      }
      // The axis is exactly two end points, checked just below; drawLabels and the arrow and
      // overlay code read its first and last entries.
      state.xaxisPointsX=Vector.sumOfProducts(state.viewXScale,plot.plotXEndPoints,_topLeft.X);
      state.xaxisPointsY=Vector.sumOfProducts(Size.Y,plot.normalizedAxis,bottom);
      Conditions.assert.equals(2,state.xaxisPointsX.Length,"Expected {0} but found {1}{2}",0,"pv-lp-1");
      Conditions.assert.equals(2,state.xaxisPointsY.Length,"Expected {0} but found {1}{2}",0,"pv-lp-2");
    }

    public void drawFill(PlotViewRenderState _state,IGraphics g) {
      if(!_state.plot.HasValue) return;
      // The closed curve outline is filled with fillColor and also stroked with linePen.
      var path=new VectorGraphicsPath();
        path.AddLines(_state.vpathX,_state.vpathY);
      g.FillDrawPath(fillColor.asBrush(),linePen,path);
    }

    public void drawTexture(PlotViewRenderState _state,IGraphics g) {
      if(!_state.plot.HasValue) return;
      // Uses the same setting that made layoutPaths fill the arrow grid, so the grid arrays are
      // present here.
      if(this.settings.lineFillTextureEnabled) {
        drawBendingStressArrows(g,_state);
      }      
      var path=new VectorGraphicsPath();
      path.AddLines(_state.xaxisPointsX,_state.xaxisPointsY);
      if(axisPen!=null) g.DrawPath(axisPen,path);
    }

    /// <summary>
    /// The generated labels are stored on the state before they are drawn. When enableLabels is
    /// false, only the captions are rendered.
    /// </summary>
    public void drawLabels(PlotViewRenderState _state,IG graphicsFactory,IGraphics g,HashSet<string> labeledZeros,bool drawRightSideCaption,double rulerPaddingTop) {
      if(!_state.plot.HasValue) return;
      var (_,plot)=_state.plot.Value;

      var reg=new RegionLayout(15);
      var normalLabels=generateLabelViews(graphicsFactory,TopLeft,Size,plot.autoCriticalPoints,plot.xMin,plot.ymin.value,_state.viewXScale,_state.viewYScale,reg,labelSettings,plot.internalUnits,Units.InternalUnits[MeasurementType.Length],plot.unitSemantic,_state.userUnits,_state.notation,_state.invertedAxis,_state.abs);
      (NumericVector[] ruler,NumericVector[] other)? points=specialMarkers.map(_=>(_.ruler.map(__=>NumericVector.ofValues(__.pos,__.val)).toArray(),_.other.map(__=>NumericVector.ofValues(__.pos,__.val)).toArray()));
      var specialLabels=generateSpecialLabelViews(graphicsFactory,TopLeft,Size,points.flatMap2(_=>_.ruler).toArray(),plot.xMin,plot.ymin.value,_state.viewXScale,_state.viewYScale,rulerLabelSettings,plot.internalUnits,plot.unitSemantic,_state.userUnits,_state.notation,_state.invertedAxis,_state.abs);
      var otherLabels=generateSpecialLabelViews(graphicsFactory,TopLeft,Size,points.flatMap2(_=>_.other).toArray(),plot.xMin,plot.ymin.value,_state.viewXScale,_state.viewYScale,loadLabelSettings,plot.internalUnits,plot.unitSemantic,_state.userUnits,_state.notation,_state.invertedAxis,_state.abs);
      
      _state.plotLabels=normalLabels;
      _state.rulerLabels=specialLabels;
      _state.otherSpecialLabels=otherLabels;
      // The caption is centered vertically on the plot and horizontally at half the axis start X,
      // which places it in the left margin. For example, an axis starting at 80 gives a center of
      // 40.
      renderCaptions(g,this.caption,this.structuredCaption,drawRightSideCaption,TopLeft.Y+0.5*Size.Y,0.5*_state.xaxisPointsX[0],_state.xaxisPointsX.Last+0.5*_state.xaxisPointsX[0],subcaption);
      if(!enableLabels) return;
      // Other markers are drawn first and ruler markers after, so ruler lines lie on top.
      drawLabelVerticalLineOverlays(_state, g, _state.otherSpecialLabels,false, rulerPaddingTop);
      drawLabelVerticalLineOverlays(_state, g, _state.rulerLabels,true, rulerPaddingTop);

      var allSpecialLabels=_state.rulerLabels.concat(_state.otherSpecialLabels).toArray();
      void drawLabels(HashSet<string> labeledZeros) {
        // Automatic labels within 1 pixel of a marker label horizontally are dropped, so a marker
        // label replaces an automatic label at the same X.
        var filteredPlotLabels=_state.plotLabels.Where(label=>!allSpecialLabels.Any(other=>Math.Abs(other.screenPoint.X-label.screenPoint.X) < 1.0)).toArray();
        drawLabelViews(g,filteredPlotLabels,labeledZeros);
      }
      void drawSpecialLabels(HashSet<string> labeledZeros) {
        drawSpecialLabelViews(g,_state.otherSpecialLabels,labeledZeros);
        drawSpecialLabelViews(g,_state.rulerLabels,labeledZeros);
      }
      // Marker labels are drawn after automatic labels so they appear above them.
      drawLabels(labeledZeros);
      drawSpecialLabels(labeledZeros);
    }

    public void renderCaptions(IGraphics g,string text, ixtaro.drawing.structuredtext.StructuredText structuredText,bool drawRightSideCaption,double yCenterline,double xCenterline,double xCenterline2,string subcaption=null,string textRight=null) {
      var font=ShafterPresentation.Current.plotAxisCaptionFont;
      // Each text is centered on xCenterline by subtracting half its measured width. Structured
      // text replaces the size used for placement, and the subcaption goes one subcaption height
      // below it.
      Vector size=text==null ? Vector.dim2 : (Vector)g.MeasureString(text,font);
      if(text!=null) {
        g.DrawString(text,font,settings.captionColor.asBrush(),xCenterline-0.5*size.X,yCenterline+0.5*size.Y);
      }
      if(structuredText!=null) {
        size=structuredText.measure(g,font);
        structuredText.draw(g,font,settings.captionColor.asBrush(),new point(xCenterline-0.5*size.X,yCenterline+0.5*size.Y));
      }
      if(subcaption!=null) {
        var subFont=ShafterPresentation.Current.SmallFont;
        Vector subSize=subcaption==null ? Vector.dim2 : (Vector)g.MeasureString(subcaption,subFont);
        g.DrawString(subcaption,subFont,settings.subcaptionColor.asBrush(),xCenterline-0.5*subSize.X,yCenterline+0.5*size.Y+subSize.Y);
      }
      // The right-side caption needs both the flag and a text; drawLabels passes no text, so it
      // does not draw it.
      if(!drawRightSideCaption || textRight==null) return;
      Font font3=new Font(jalrofen.app.Configuration.Current.FontFamilyBold,jalrofen.app.Configuration.Current.SmallFontSize);
      var size3=g.MeasureString(textRight,font3);
      g.DrawString(textRight,font3,settings.captionColor.asBrush(),xCenterline2-0.5*size3.X,yCenterline+0.5*size3.Y);
    }
    
    void drawLabelViews(IGraphics g,PlotLabelViewModel[] labels,HashSet<string> labeledZeros) {
      foreach(var label in labels) {
        // Zero labels are deduplicated by text through the shared set, whereas non-zero labels are
        // always drawn.
        if(label.isZero) {
          if(labeledZeros.Contains(label.Text)) {continue;}
          labeledZeros.Add(label.Text);
        }
        // Each label gets a 3-pixel tick through its point: vertical in the line color for zeros,
        // horizontal in tickLineColor otherwise.
        var offset=1.5;
        if(label.isZero) g.DrawLine(new Pen(linePen.Color,Presentation.Current.threeScaled),label.screenPoint.X,label.screenPoint.Y-offset,label.screenPoint.X,label.screenPoint.Y+offset);
        else g.DrawLine(new Pen(tickLineColor,Presentation.Current.threeScaled),label.screenPoint.X-offset,label.screenPoint.Y,label.screenPoint.X+offset,label.screenPoint.Y);
        EngineeringDrawing.DrawLabel(g,label.Text,label.frame.A,label.labelSettings,label.frame.Dimensions);
      }
    }

    void drawSpecialLabelViews(IGraphics g,PlotLabelViewModel[] labels,HashSet<string> labeledZeros) {
      foreach(var label in labels) {
        if(label.isZero) {
          if(labeledZeros.Contains(label.Text)) {continue;}
          labeledZeros.Add(label.Text);
        }
        int halfBase=7,height=12;
        // Moves the frame 12 pixels away from the point so the arrow fits between them. When the
        // label is on top, the frame bottom becomes screenY minus 12, and the arrow tip at Bottom
        // plus 12 lands on the point.
        var labelFrame=label.frame.Shifted((Vector)(0.0,(double)(label.layoutOnTop ? -height : height)));
        // Keeps the arrow within the label's width. For a frame with Left 100 and a center at 103,
        // the left base corner is clamped from 96 to 100.
        double clampX(double x)=>MathUtils.clamp(x,labelFrame.Left,labelFrame.Right);
        var centerX=label.screenPoint.X;
        var arrowPath=new GraphicsPath();
        if(label.layoutOnTop) {
          // Besides the triangle, the path reaches cornerRadius into the frame so that the label's
          // rounded corner does not leave a gap above the arrow base.
          arrowPath.AddLines(new point(clampX(centerX-halfBase),labelFrame.Bottom),new point(clampX(centerX),labelFrame.Bottom+height),new point(clampX(centerX+halfBase),labelFrame.Bottom),new point(clampX(centerX+halfBase),labelFrame.Bottom-label.labelSettings.cornerRadius),new point(clampX(centerX-halfBase),labelFrame.Bottom-label.labelSettings.cornerRadius));
        }
        else {
          arrowPath.AddLines(new point(clampX(centerX-halfBase),labelFrame.Top),new point(clampX(centerX),labelFrame.Top-height),new point(clampX(centerX+halfBase),labelFrame.Top),new point(clampX(centerX+halfBase),labelFrame.Top+label.labelSettings.cornerRadius),new point(clampX(centerX-halfBase),labelFrame.Top+label.labelSettings.cornerRadius));
        }
        g.FillPath(label.labelSettings.Background,arrowPath);
        EngineeringDrawing.DrawLabel(g,label.Text,labelFrame.A,label.labelSettings,labelFrame.Dimensions);
      }
    }

    void drawLabelVerticalLineOverlays(PlotViewRenderState state, IGraphics g, PlotLabelViewModel[] labels, bool drawBackgroundLine, double rulerPaddingTop) {
      // The background line runs from rulerPaddingTop to one row height below the plot's bottom
      // edge.
      var bottom=TopLeft.Y+Size.Y+Presentation.Current.RowHeight;
      foreach(var label in labels) {
        if(drawBackgroundLine) {
          g.DrawLine(new Pen() { Color = ShafterPresentation.Current.separatorPen.Color, Width = 1,EndCap=LineCap.Flat },label.screenPoint.X,rulerPaddingTop,label.screenPoint.X,bottom);
        }
        // A white line joins the axis to the marker point.
        g.DrawLine(new Pen() { Color=jalrofen.drawing.colors.White,Width=1,EndCap=jalrofen.drawing.LineCap.Flat },label.screenPoint.X,state.xaxisPointsY.First,label.screenPoint.X,label.screenPoint.Y);
      }
    }

    void drawBendingStressArrows(IGraphics g,PlotViewRenderState _state) {
      var pen=new Pen() { Color=ShafterPresentation.Current.stressDiagramArrowColor,Width=0.5 };
      int n=_state.arrowGridX.Length;
      double yaxis=_state.xaxisPointsY.First;
      var xs=_state.arrowGridX;
      var ys=_state.arrowGridY;
      
      int hScale=4; 
      int vScale=6; 
      
      for(int i=0;i<n;i++) {
        
        var (x,y)=(xs[i],ys[i]);
        
        // Arrowheads shrink for short arrows: the length ratio is clamped to 0 to 1. A distance of
        // 3 gives 0.5, so the heads are 2 wide and 3 high; a distance of 6 or more gives the full
        // 4 by 6.
        var blen=Math.Abs(yaxis-y)/vScale;
        var hlen=MathUtils.clamp(blen,0,1)*hScale;
        var vlen=MathUtils.clamp(blen,0,1)*vScale;
        
        // arrowGridSign is indexed along with the grid, so it must be at least as long as
        // arrowGridX.
        if(_state.arrowGridSign[i]) {
          if(this.settings.lineFillTexturePositive) {
            g.DrawLine(pen,x,yaxis,x,y);
            if(this.settings.lineFillTextureArrowHeads) {
              // Positive arrows get their heads at the axis end.
              g.DrawLine(pen,x,yaxis,x-hlen,yaxis-vlen);
              g.DrawLine(pen,x,yaxis,x+hlen,yaxis-vlen);
            }
          }
        }
        else {
          if(this.settings.lineFillTextureNegative) {
            g.DrawLine(pen,x,yaxis,x,y);
            if(this.settings.lineFillTextureArrowHeads) {
              // Negative arrows get their heads at the curve end.
              g.DrawLine(pen,x,y,x-hlen,y+vlen);
              g.DrawLine(pen,x,y,x+hlen,y+vlen);
            }
          }
        }
      } 
    }

    PlotLabelViewModel[] generateLabelViews(IG graphicsFactory,Vector _topLeft,Vector Size,NumericVector[] pts,double xMin,double yMin,double xscale,double yscale,RegionLayout labelLayout,label_settings _labelSettings,unit_info yInternalUnits,unit_info xInternalUnits,string unitSemantic,LightweightUserUnitsFacade userUnits,number_display_formatting notation,bool invertedAxis,double? abs) {
      // Key 2 holds points whose Y is zero and key 1 the rest; a missing key yields an empty
      // sequence.
      var regions=pts.ToLookup(pt=>pt.Y.isZero()?2:1);
      PlotLabelViewModel[] layoutPoints(IEnumerable<NumericVector> _pts) {
        var list=new List<PlotLabelViewModel>();
        foreach(var pt in _pts) {
          var rawPoint=pt.toRawVector();
          // With abs set, Y is replaced by its magnitude times abs before mapping, so the label
          // position follows the scaled value.
          if(abs.HasValue) rawPoint.Y=Math.Abs(rawPoint.Y)*abs.Value;
          // Maps data to screen relative to the plot's bottom-left corner; yscale carries the sign
          // that turns values into screen Y.
          var screenPoint=(rawPoint-(xMin,yMin))*(xscale,yscale)+(_topLeft.X,_topLeft.Y+Size.Y);
          bool isZero=pt.Y.isZero();
          string str;
          if(isZero) {
            // Zero points are labeled with their X position as a length, and only when
            // enableZeroes is set.
            if(!this.enableZeroes) continue;
            str=DisplayUtils.valueInPreferredUnits(new value_with_units(pt.X,xInternalUnits),"length",userUnits,notation,false,true);
          }
          else {
            str=DisplayUtils.valueInPreferredUnits(new value_with_units((invertedAxis ? -1 : 1)*pt.Y,yInternalUnits),unitSemantic,userUnits,notation);
          }
          // Text is deduplicated only within a single layoutPoints call, because each call builds
          // its own list.
          if(!list.Exists(a=>a.Text==str)) {
            var labelSize=EngineeringDrawing.MeasureLabelPrecise(graphicsFactory,str,_labelSettings);
            var labelLocationX=screenPoint.X-labelSize.X/2;
            adjustLabelLocation(ref labelLocationX,labelSize.Xf,_topLeft.X,_topLeft.X+Size.X);
            double labelTop(bool onTop)=>onTop ? screenPoint.Y-labelSize.Y : screenPoint.Y;
            rectangle labelFrame(double labelTop)=>new rectangle(labelLocationX,labelTop,labelSize.X,labelSize.Y);
            // A positive value is placed above the point first and moved below it if the region
            // layout reports a collision. Zero labels are centered vertically on the point
            // instead.
            bool onTop=rawPoint.Y>0;
            rectangle frame;
            if(isZero) {
              frame=labelFrame(screenPoint.Y-0.5*labelSize.Y);
            }
            else {
              frame=labelFrame(labelTop(onTop));
              if(labelLayout.hasCollision(frame)) {
                frame=labelFrame(labelTop(!onTop));
              }
            }
            // The label is kept only if its inset frame is free, and that frame is then reserved.
            // Labels placed earlier therefore take precedence.
            var paddedFrame=frame.Inset(Presentation.Current.fourScaled);
            if(!labelLayout.hasCollision(paddedFrame)) {
              labelLayout.add(paddedFrame);
              list.Add(new PlotLabelViewModel() {Text=str,frame=frame,isZero=isZero,screenPoint=screenPoint,labelSettings=_labelSettings});
            }
          }
        }
        return list.toArray();
      }
      
      // Non-zero points come first in descending magnitude, so the largest values claim space
      // before smaller values and zeros.
      return layoutPoints(regions[0]).concat(layoutPoints(regions[1].OrderByDescending(_ => _.Y.Abs().cleanValue()))).concat(layoutPoints(regions[2])).toArray();
    }

    /// <summary>
    /// Unlike automatic labels, marker labels skip collision checks and are all kept, except a
    /// repeat of the same text within 1 pixel horizontally.
    /// </summary>
    PlotLabelViewModel[] generateSpecialLabelViews(IG graphicsFactory,Vector _topLeft,Vector Size,NumericVector[] pts,double xMin,double yMin,double xscale,double yscale,label_settings _labelSettings,unit_info yInternalUnits,string unitSemantic,LightweightUserUnitsFacade userUnits,number_display_formatting notation,bool invertedAxis,double? abs) {
      var list=new List<PlotLabelViewModel>();
      int i=0;
      foreach(var pt in pts ) {
        var ptClone=pt.clone();
        if(abs.HasValue) ptClone.Y=pt.Y.Abs()*NumericValue.pure(abs.Value);
        // Inversion negates Y only for the screen position; the label text below uses the original
        // value, ignoring abs.
        var screenPoint=((Vector)(ptClone.X.value,(invertedAxis ? -1 : 1)*ptClone.Y.value)-new Vector(xMin,yMin))*(xscale,yscale)+(_topLeft.X,_topLeft.Y+Size.Y);
        string str=DisplayUtils.valueInPreferredUnits(new value_with_units(pt.Y,yInternalUnits),unitSemantic,userUnits,notation);
        if(this.settings.positiveSuffix!=null && pt.Y>0) str+=this.settings.positiveSuffix;
        if(this.settings.negativeSuffix!=null && pt.Y<0) str+=this.settings.negativeSuffix;
        
        var labelSize=EngineeringDrawing.MeasureLabelPrecise(graphicsFactory,str,_labelSettings);
        var labelLocationX=screenPoint.X-labelSize.X/2;

        adjustLabelLocation(ref labelLocationX,labelSize.Xf,_topLeft.X,_topLeft.X+Size.X);
        
        // The label goes above the point when the value is positive, flipped by inversion. For
        // example, Y of 5 on an inverted axis puts it below.
        bool onTop=ptClone.Y.cleanValue()>0 ^ invertedAxis;
        double labelTop(bool onTop)=>onTop ? screenPoint.Y-labelSize.Y : screenPoint.Y;
        rectangle labelFrame(double labelTop)=>new rectangle(labelLocationX,labelTop,labelSize.X,labelSize.Y);
        
        var frame=labelFrame(labelTop(onTop));
        if(!list.Exists(_=>_.Text==str && Math.Abs(screenPoint.X-_.screenPoint.X)<1.0)) {
          list.Add(new PlotLabelViewModel() {Text=str,frame=frame,isZero=false,screenPoint=screenPoint,labelSettings=_labelSettings,layoutOnTop=onTop});
          i++;
        }
      }
      return list.toArray();
    }
    /// <summary>
    /// Moves the left edge so the label fits between minX and maxX. With a range of 0 to 100, width
    /// 30 and x 85, x becomes 70. A label wider than the range is right-aligned to maxX and may
    /// extend past minX.
    /// </summary>
    static void adjustLabelLocation(ref double x,double labelSize,double minX,double maxX) {
      if(x<minX) {
        x=minX;  
      }
      if(x+labelSize>maxX) {
        x=maxX-labelSize;
      }
    }
  }
}

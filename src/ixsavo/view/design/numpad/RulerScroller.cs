/*
 * Provides a vertical ruler that the user drags to pick a decimal value. The value under the
 * horizontal centre line is snapped to the minor tick step, clamped to the optional bounds, and
 * reported through ValuePreSelected on every drag step. setValue fixes the starting value, the
 * bounds and the tick scale, and it must run before drawing or touch. After that, drags change
 * only screenYShift. All conversions between values and screen Y use one linear mapping, one minor
 * step per minor spacing, anchored at the starting value.
 */
using System;
using jalrofen;
using ixtaro.numerics;
using jalrofen.drawing;
using jalrofen.view;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.core.config;
using jalrofen.config;

namespace ixsavo.view.design.numpad {
  class RulerScroller : APortableView<IPlainNativeView> {
    public theme theme { get; set; }

    public Action<decimal> ValuePreSelected;

    private decimal initialScrollerValue;
    private Nullable<decimal> MinScrollerValue { get; set; }
    private Nullable<decimal> MaxScrollerValue { get; set; }
    public bool compactLayout { get; set; }

    private bool usePowersOf2 { get; set; }
    private int incrementPow { get; set; }
    private int rulerBase => this.usePowersOf2 ? 2 : 10;
    /// <summary>
    /// The exponent comes from setValue. Decimal mode has ten minor ticks per major step;
    /// powers-of-two mode has four.
    /// </summary>
    private decimal majorIncrement => MathUtils.decimalPow(incrementPow, rulerBase);
    private decimal minorIncrement => majorIncrement/minorTickCount;
    private decimal closestTickValue => Math.Floor(initialScrollerValue/majorIncrement)*majorIncrement;
    private int minorTickCount => this.usePowersOf2 ? 4 : 10;

    private double screenYCenter;
    private double screenYShift;

    private double majorTickScreenSpacing => minorTickCount*minorTickScreenSpacing;
    private double minorTickScreenSpacing=>jalrofen.app.Presentation.Current.RowHeight/5;

    public void setValue(in decimal initialScrollerValue, in Nullable<decimal> MinScrollerValue, in Nullable<decimal> MaxScrollerValue, in bool usePowersOf2) {
      this.initialScrollerValue=initialScrollerValue;
      this.MinScrollerValue=MinScrollerValue;
      this.MaxScrollerValue=MaxScrollerValue;
      // usePowersOf2 must be stored before the exponent is computed, because rulerBase reads it.
      this.usePowersOf2=usePowersOf2;

      // The scale is the span between the bounds when both exist, and otherwise the size of the
      // starting value. Example in base 10: a span of 350 gives a log of 2.54, ceiling 3, minus
      // one, so exponent 2. A scale of 0 gives -1. A scale of 0.005 gives -3, which is raised to
      // the floor of -2. Powers-of-two mode then lowers the exponent by two more.
      var scale=Math.Abs(initialScrollerValue);
      if (MaxScrollerValue!=null && MinScrollerValue!=null) {
        scale=Math.Abs(MaxScrollerValue.Value-MinScrollerValue.Value);
      }
      var basePow=Math.Max(
          (int)(scale>0 ? Math.Ceiling(Math.Log((double)scale, rulerBase)) : 0)
          - 1,
          -2
      );
      incrementPow=usePowersOf2 ? basePow-2 : basePow;

      // Half a minor spacing is the neutral shift. With it, the value at the centre is exactly the
      // starting value.
      screenYShift=0.5*minorTickScreenSpacing;
      clampVerticalShift();

      invalidate();
    }

    private decimal getValueForScreenY(decimal screenY, decimal screenYCenter) {
      // Each minor spacing of pixels above the centre, plus any shift beyond the neutral half
      // spacing, adds one minor step to the starting value. So values grow upward on the screen.
      return (-screenY+screenYCenter+(decimal)screenYShift-0.5m*(decimal)minorTickScreenSpacing)*minorIncrement/(decimal)minorTickScreenSpacing+initialScrollerValue;
    }

    /// <summary>
    /// Passing zero for both the screen Y and the centre yields the value under the centre line,
    /// whatever the view's height.
    /// </summary>
    private decimal snappedCurrentValue =>
          Math.Round(this.getValueForScreenY(0, 0)/minorIncrement)*minorIncrement
      ;

    decimal snappedAndClampedValue => jalrofen.utils.MathUtils.clamp(
        this.snappedCurrentValue,
        this.MinScrollerValue ?? -decimal.MaxValue,
        this.MaxScrollerValue ?? +decimal.MaxValue
    );

    private double getScreenY(decimal value) {
      return -((double)value-(double)initialScrollerValue)*minorTickScreenSpacing/(double)minorIncrement-0.5*minorTickScreenSpacing+screenYShift+screenYCenter;
    }

    private double getShiftForValue(decimal value) {
      // The centre terms cancel, leaving (value − start) × minor spacing ÷ minor step. That is the
      // shift that brings the given value under the centre line.
      return -getScreenY(value)+getScreenY(initialScrollerValue);
    }

    public override void wireEvents() {
      base.wireEvents();
      this.Paint = this.paint;
    }

    public override void unwireEvents() {
      base.unwireEvents();
      this.Paint=null;
    }

    public override void LayoutSubviews() {
      base.LayoutSubviews();
      this.screenYCenter=this.frame.Height/2;
    }

    public override void paint(IGraphics g) {
      var rect = this.frame.OfSameSize();
      var W = rect.Width;
      var H = rect.Height;
      var xCenter = W*.5;
      var screenSpacing = this.majorTickScreenSpacing;
      var xWidth = 0.05*W;

      g.BeginClip(rect);
      g.FillRoundedRectangle(this.theme.solidBackground.asBrush(), rect, 0.5* rect.Width);
      // Covers the height with four spare major ticks, starting about two major spacings above the
      // top edge, so partial groups at both edges are drawn.
      var numberOfTicks = H/screenSpacing+4;

      int minI=(int)(Math.Ceiling((0-2*screenSpacing-(screenYCenter+screenYShift))/screenSpacing));
      var color=theme.accent.@foreground;
      var emptyScreenPen=colors.Transparent.asPen();
      var thinScreenPen=jalrofen.app.Presentation.Current.thinPen.WithColor(color);
      var thinWhitePen=jalrofen.app.Presentation.Current.thinPen.WithColor(color);
      var centerPen=jalrofen.app.Presentation.Current.thickPen.WithColor(color);
      var smallFont=jalrofen.app.Presentation.Current.SmallFont;
      var textColor = this.theme.none.@foreground;

      // Moves the ticks onto multiples of the major step instead of the starting value. Example: a
      // start of 237 with a step of 100 gives a closest tick of 200 and an offset of 0.37 of a
      // major spacing.
      var shift=(initialScrollerValue-closestTickValue)/majorIncrement*(decimal)screenSpacing;

      // The vertical axis line runs only between the screen positions of the bounds, clamped to
      // the view. On an unbounded side it reaches the edge.
      var endLineScreenY=this.MaxScrollerValue != null ? MathUtils.clamp(this.getScreenY(this.MaxScrollerValue.Value),0,H) : 0;
      var startLineScreenY=this.MinScrollerValue != null ? MathUtils.clamp(this.getScreenY(this.MinScrollerValue.Value),0,H) : H;

      g.DrawLine(centerPen, 0, H/2, W, H/2);
      g.DrawLine(thinWhitePen, xCenter, endLineScreenY, xCenter, startLineScreenY);

      double triangleWidth=W*0.1f;
      double triangleHeight=W*0.1f;

      var brush=centerPen.Color.asBrush();
      {
        var path=new GraphicsPath();
        path.AddLines(
          new point(0, H/2-triangleHeight),
          new point(triangleWidth, H/2),
          new point(0, H/2+triangleHeight)
        );
        path.CloseFigure();
        g.FillPath(brush, path);
      }
      {
        var path=new GraphicsPath();
        path.AddLines(
          new point(W, H/2-triangleHeight),
          new point(W-triangleWidth, H/2),
          new point(W, H/2+triangleHeight)
        );
        path.CloseFigure();
        g.FillPath(brush, path);
      }

      for (int i = minI; i <= minI+numberOfTicks; i++) {
        var value = -i*majorIncrement+closestTickValue;
        var screenTickYCenter = this.screenYCenter+screenYShift+(i-0.5/minorTickCount)*screenSpacing+(double)shift;

        var isInsideValidRange = (this.MinScrollerValue == null || value>=this.MinScrollerValue.Value) && (this.MaxScrollerValue == null || value <= this.MaxScrollerValue.Value);
        if (isInsideValidRange) {
          {
            g.DrawLine(emptyScreenPen, xCenter, screenTickYCenter+0.0, xCenter-xWidth, screenTickYCenter+0.0);
            // Minor ticks fill the gap above each major tick, and each one is checked against the
            // bounds on its own. A major tick outside the range suppresses its whole group.
            for (int j = 0; j < minorTickCount; j++) {
              var sy=screenTickYCenter-(double)j/(double)minorTickCount*screenSpacing;
              var v=this.getValueForScreenY((decimal)sy, (decimal)this.screenYCenter);

              var isInsideValidRangeJ = (this.MinScrollerValue == null || v>=this.MinScrollerValue.Value) && (this.MaxScrollerValue == null || v <= this.MaxScrollerValue.Value);
              if (isInsideValidRangeJ) {
                g.DrawLine(thinScreenPen, xCenter, sy+0.0, xCenter-xWidth, sy+0.0);
              }
            }
            var str=SigFigUtils.numberWithNSigFigs((double)value, 3, !this.compactLayout, !this.compactLayout, true, false);
            g.DrawCenterCenterAlignedString(str, smallFont, textColor.asBrush(), xCenter, screenTickYCenter);
          }
        }
      }

      g.EndClip();
	  }

    protected override void touchesBegan(touch_args args) {
      base.touchesBegan(args);
      initialLocation=args.location;
    }

    protected override void touchesMoved(touch_args args) {
      base.touchesMoved(args);
      // Movement is measured from the previous touch point, which is then updated, so each event
      // adds only its own delta. Dragging down raises the value.
      this.screenYShift+=(args.location-initialLocation).Y;
      clampVerticalShift();
      initialLocation=args.location;
      EventUtils.InvokeEvent(this.ValuePreSelected, this.snappedAndClampedValue);
      invalidate();
    }

    public override bool? shouldCaptureTouch(Vector position, Vector velocity) {
      return true;
    }

    /// <summary>
    /// Each limit is getShiftForValue of a bound plus the neutral half spacing, which puts exactly
    /// that bound under the centre line. The maximum caps the shift and the minimum floors it.
    /// Because the centre terms cancel, this also holds before layout.
    /// </summary>
    private void clampVerticalShift() {
      if (this.MaxScrollerValue != null) {
        this.screenYShift=Math.Min(screenYShift, getShiftForValue(this.MaxScrollerValue.Value)+0.5*this.minorTickScreenSpacing);
      }
      if (this.MinScrollerValue != null) {
        this.screenYShift=Math.Max(screenYShift, getShiftForValue(this.MinScrollerValue.Value)+0.5*this.minorTickScreenSpacing);
      }
    }

    Vector initialLocation;
  }
}

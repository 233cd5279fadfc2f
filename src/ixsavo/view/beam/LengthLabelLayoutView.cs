/*
 * Lays out length labels along a beam. Each marker's label shows the distance from the previous
 * marker and sits midway between their screen positions, on one of two rows that avoid overlap. A
 * LineMarker dimension line is stored for each such span. When the view is inactive, every label
 * is hidden and no lines are kept. layout must run before drawLineMarkers, which iterates the
 * stored list.
 */
using System;
using beamer.common.render;
using beamer.view.drawing;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using System.Collections.Generic;
using System.Linq;
using jalrofen.app;
using jalrofen.utils;
using Pen = jalrofen.drawing.Pen;
using ixtaro.numerics;
using ixtaro.drawing.structuredtext;

namespace ixsavo.view.beam
{
  class LengthLabelLayoutView
  {
    public beam_view_stylesheet stylesheet { get; set; }
    public Pen pen { get; set; }

    private LabelLayout lengthLabelLayout;
    private List<LineMarker> lineMarkers;

    public double top;
    private double left;
    private double width;
    private double labelHeight;

    public void layout(
      IG graphicsFactory,
      double xSpan,
      double _top,
      double _left,
      double _width,
      double measuredLabelHeight,
      IBindableLabelController[] markers,
      bool isActive,
      ISelectableController preSelection,
      ISelectableController selection,
      number_display_formatting notation)

    {
      this.top = _top;
      this.left = _left;
      this.width = _width;
      this.labelHeight = measuredLabelHeight;

      // Two rows of label height are available for labels that would otherwise overlap.
      lengthLabelLayout = new LabelLayout(2, labelHeight);
      if (isActive)
      {
        this.lineMarkers = layoutAndStyleAsActive
        (graphicsFactory,
          xSpan,
          lengthLabelLayout,
          markers,
          preSelection,
          selection,
          notation);
      }
      else
      {
        layoutAndStyleAsInactive(markers);
        this.lineMarkers = new List<LineMarker>();
      }
    }

    private List<LineMarker> layoutAndStyleAsActive
    (
      IG graphicsFactory,
      double xSpan,
      LabelLayout lineLayout,
      IBindableLabelController[] markers,
      ISelectableController preSelection,
      ISelectableController selection,
      number_display_formatting notation)
    {
      // Example: r1 spanning 0..50 and r2 spanning 40..90 give 10. Negative results are clamped to
      // 0.
      double overlapAmount(rectangle r1, rectangle r2) =>
        Math.Max(0, r1.Right > r2.Left ? r1.Right - r2.Left : r2.Right - r1.Left);

      List<LineMarker> result = new();
      double previousDistance = double.NaN;
      // Starting at the left edge makes the first span run from the beam start to the first
      // marker.
      double previousScreenX = this.left;
      
      
      bool first = true;
      foreach (var marker in markers)
      {
        var markerValue = marker.MarkerValue;
        var distance = markerValue.ValueInDefaultUnits;
        // Example: a distance of 3 on a span of 6, with width 400 and left 20, gives screenX 220.
        // Values outside 0..1 are clamped to the trimmed limits.
        var t = distance / xSpan;

        var screenX = t * this.width + this.left;
        var limit = BeamView.getTrimmedLoadLocations(this.left, this.left + this.width);
        if (t > 1)
        {
          screenX = limit.Item2;
        }
        else if (t < 0)
        {
          screenX = limit.Item1;
        }


        // The first label shows its own distance and later labels show the difference from the
        // previous marker. Markers at 2 and 5 show 2 and 3.
        var previousDistanceOrZero = first ? distance : distance - previousDistance;
        var labelStylesheet =
          stylesheet.cascade((marker == selection), marker == preSelection);

        var stationDisplay = new value_with_units(previousDistanceOrZero, MeasurementType.Length)
          .ConvertUnits(marker.MarkerValue.UserUnits);

        // styleMarker may move this midpoint so the label stays within left..left+width.
        var labelX = (screenX + previousScreenX) * 0.5;


        styleMarker
          (graphicsFactory,
            marker,
            stationDisplay,
            ref labelX,
            labelStylesheet,
            left,
            width,
            notation,
            true
          );

        var labelRunSize = marker.Label.nextState.textRunSize;
        
        // The row is chosen from the label's horizontal extent after styling has measured and
        // shifted it.
        lineLayout.layoutOnBestLine
          (out int bestLine,
            new Range(
              labelX - .5 * labelRunSize.X,
              labelX + .5 * labelRunSize.X
            ));

        // With two markers the row is forced to 0, but the range stays recorded on whichever row
        // was found.
        if (markers.Length == 2)
        {
          bestLine = 0;
        } // special case for beam... always just use one line if there are just two markers

        // A negative marker value hides the label, and it is made transparent below.
        marker.Label.isVisible = markerValue.value >= 0;

        // Example: a label height of 20 on row 1 gives top + 10 + 22.
        var labelOffsetFromTop = .5 * labelHeight + lineLayout.getScreenOffset(bestLine);
        var labelY = this.top + labelOffsetFromTop;
        var markerLocation = new Vector(labelX, labelY);
        marker.Label.nextState.labelRenderInfo.location = markerLocation;
        
        // The dimension line spans from the previous marker to this one at the label's height.
        result.Add(new LineMarker()
        {
          x1 = previousScreenX,
          x2 = screenX,
          y = labelY,
          pen = pen
        });

        if (!marker.Label.isVisible)
        {
          marker.Label.formatTransparent(marker.Label.nextState); 
        }
        
        previousDistance = distance;
        previousScreenX = screenX;
        first = false;
      }

      // With two markers both labels share row 0, so overlap between them is resolved by sliding
      // one of them sideways.
      if (markers.Length == 2)
      {
        var leftLabelState = markers[0].Label.nextState;
        var rightLabelState = markers[1].Label.nextState;
        
        rectangle leftRectangle = rectangle.atLocationWithSize
          (leftLabelState.labelRenderInfo.location - (0.5 * leftLabelState.textRunSize),
            leftLabelState.textRunSize);
        rectangle rightRectangle = rectangle.atLocationWithSize
          (rightLabelState.labelRenderInfo.location - 0.5 * rightLabelState.textRunSize,
            rightLabelState.textRunSize);

        bool reversed = false;
        
        // After the swap, reversed records which marker owns the left rectangle.
        if (leftRectangle.X > rightRectangle.X)
        {
          reversed = true;
          MathUtils.swap(ref leftRectangle, ref rightRectangle);
        }


        if (leftRectangle.Overlaps(rightRectangle))
        {
          var leftMostEdgeDistance = Math.Max(leftRectangle.Left - this.left, 0);
          var rightMostEdgeDistance = Math.Max(this.left + this.width - rightRectangle.Right, 0);

          // The label with more room toward its beam edge moves outward, by the overlap but no
          // further than that room.
          if (leftMostEdgeDistance > rightMostEdgeDistance)
          {
            markers[reversed ? 1 : 0].Label.nextState.labelRenderInfo.location -=
              Vector.ofValues(Math.Min(overlapAmount(leftRectangle, rightRectangle), leftMostEdgeDistance), 0);
          }
          else
          {
            markers[reversed ? 0 : 1].Label.nextState.labelRenderInfo.location +=
              Vector.ofValues(Math.Min(overlapAmount(leftRectangle, rightRectangle), rightMostEdgeDistance), 0);
          }

          
        }
      }

      return result;
    }

    /// <summary>
    /// Applies the stylesheet, formats the value, measures the label with scratch graphics, and
    /// then shifts labelX. The shift uses the fresh textRunSize.X, so it must follow the
    /// measurement.
    /// </summary>
    public static void styleMarker
      (IG graphicsFactory,
        IBindableLabelController marker,
        value_with_units value,
        ref double labelX,
        stylesheet stylesheet,
        double left,
        double width,
        number_display_formatting notation,
        bool maxPrecision)
    {
      var markerState = marker.Label.nextState;
      markerState.apply(stylesheet);

      var markerText = DisplayUtils.compactValueInValueUnits
        (value,
          notation,
          !maxPrecision,
          true,
          true,
          maxPrecision ? 8 : null);

      marker.Label.nextState.labelRenderInfo.text = new SubscriptedText(markerText);
      marker.Label.nextState.LeftScreenBoundary = left;
      marker.Label.nextState.RightScreenBoundary = left + width;
      marker.Label.measureNextState(graphicsFactory.CreateScratchGraphics());
      var textRunSize = marker.Label.nextState.textRunSize;
      marker.Label.nextState.adjustCenteredLabelLocation(ref labelX, textRunSize.X);
    }

    /// <summary>
    /// Labels are hidden and made transparent. layout then stores an empty list so nothing is
    /// drawn.
    /// </summary>
    private void layoutAndStyleAsInactive(IBindableLabelController[] markers)
    {
      foreach (var marker in markers)
      {
        marker.Label.isVisible = false;
        marker.Label.formatTransparent(marker.Label.nextState);
      }
    }

    public void drawLineMarkers(IGraphics g)
    {
      foreach (var lm in lineMarkers)
      {
        lm.draw(g);
      }
    }
  }

  class LineMarker
  {
    public Pen pen { get; set; }
    public double y;
    public double x1, x2;

    /// <summary>
    /// Draws a horizontal line with vertical end ticks reaching Presentation.Current.Margin above
    /// and below y.
    /// </summary>
    public void draw(IGraphics g)
    {
      g.DrawLine(pen, x1, y, x2, y);
      var t = Presentation.Current.Margin;
      g.DrawLine(
        pen,
        x2, y - t,
        x2, y + t);
      g.DrawLine(
        pen,
        x1, y - t,
        x1, y + t);
    }
  }
}

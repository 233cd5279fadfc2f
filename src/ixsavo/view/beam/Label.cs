/*
 * Label measures, hit-tests and draws one text label, and nextState holds both its inputs and its
 * outputs. measureNextState must run first: it fills textRunSize, the cursor position and the
 * right-part width, and it can shrink the font to fit maxRunSize. maybeHitRegion turns the
 * measured size plus padding into a rectangle anchored by the alignment settings. draw reads the
 * same size to render either one text or a left and right override pair with a cursor bar between
 * them. Before the first measurement textRunSize is null, so the label has no hit region.
 */
using System;
using beamer.common.render;
using beamer.view.drawing;
using jalrofen.config;
using jalrofen.drawing;
using ixtaro.numerics;
using jalrofen.utils;
using jalrofen.vectors;
using ixsavo.view.app;
using ixtaro.drawing.structuredtext;

namespace ixsavo.view.beam
{

  // This thing measures text, away from the actual graphics.
  // can both measure, as well as hit test
  class Label
  {
    /// <summary>
    /// Settings, text and location are written here by callers, and measuring writes textRunSize,
    /// cursorWidth, cursorPosition and rightPartWidth back into it.
    /// </summary>
    public readonly LabelViewState nextState = new();
    public bool isClickable = true;
    public bool isVisible = true;

    public bool modelValueInvalid;
    public bool inputValueInvalid;
    /// <summary>
    /// While textOverrideLeft is non-null, measuring uses these strings instead of the structured
    /// text and leaves a cursor-wide gap between them.
    /// </summary>
    public string textOverrideLeft, textOverrideRight;

    public bool cursorDisplayState;
    /// <summary>
    /// When null, measureNextState keeps the given font; otherwise the font is shrunk to fit this
    /// size.
    /// </summary>
    public Vector maxRunSize;
    double defaultCursorWidth => 12;

    /// <summary>
    /// When set and the settings do not disable icons, measuring widens the run by its own height
    /// to make room for the icon.
    /// </summary>
    public Action<IGraphics, label_settings, Vector, Vector> iconRenderingDelegate = null;

    /// <summary>
    /// A place where the user can start clicking, returning null if the label is not clickable or visible
    /// </summary>
    public rectangle? maybeHitRegion
    {
      get
      {
        var labelViewState = nextState;
        var labelRenderInfo = labelViewState.labelRenderInfo;
        // Returns null when the label is hidden, not clickable or not yet measured.
        if (!isClickable || !isVisible || labelViewState.textRunSize == null)
        {
          return null;
        }
        
        var location = labelRenderInfo.location;
        var _settings = labelRenderInfo.labelSettings;

        // With a run of (100, 20) and padding 8 and 1, the hit area is (116, 22).
        var hitAreaSize = labelViewState.textRunSize + new Vector(2 * _settings.PaddingX, 2 * _settings.PaddingY);

        double getCx()
        {
          switch (_settings.horizontalAlign)
          {
            // cx moves the rectangle's left edge away from the anchor: -58 for centered text in
            // the example above, -116 for right-aligned text, and 0 for any other alignment.
            case label_settings.horizontal_alignment.center: return -0.5 * hitAreaSize?.X ?? 0;
            case label_settings.horizontal_alignment.right: return -hitAreaSize.X;
          }

          return 0;
        }


        double getCy()
        {
          switch (_settings.verticalAlign)
          {
            case label_settings.vertical_alignment.center: return -0.5 * hitAreaSize?.Y ?? 0;
            case label_settings.vertical_alignment.bottom: return -hitAreaSize.Y;
          }

          return 0;
        }


        var cx = getCx();
        var cy = getCy();



        if (hitAreaSize == null)
        {
          return null;
        }

        var textLine = _settings.textLine;

        // Text counts as vertical when textLine is non-zero and its angle is within 0.001 radians
        // of π/2 or 3π/2. In that case the width, height and offsets are swapped.
        var isPlausibleAnchorForVerticalText = textLine?.Magnitude > 0;
        var verticalHitAngleTolerance = 0.001;
        var isVerticalText = isPlausibleAnchorForVerticalText
                             && (Math.Abs(_settings.textLine.Angle - Math.PI / 2) < verticalHitAngleTolerance
                              || Math.Abs(_settings.textLine.Angle - 3 * Math.PI / 2) < verticalHitAngleTolerance);
        
        return isVerticalText
          ? rectangle.atLocationWithSize(location + new Vector(cy, cx), new Vector(hitAreaSize.Y, hitAreaSize.X))
          : rectangle.atLocationWithSize(location + new Vector(cx, cy), hitAreaSize);
      }
    }

    public void measureNextState(IGraphics g)
    {
      // The returned settings can carry a shrunk font, so they are stored back into nextState.
      nextState.labelRenderInfo.labelSettings = measureNextState(g, nextState.labelRenderInfo.labelSettings, nextState.labelRenderInfo.text);
    }

    /// <summary>
    /// Uses temporary graphics to update this object's information, for hit testing and layout
    /// </summary>
    /// <param name="g"></param>
    /// <param name="_settings"></param>
    /// <param name="text"></param>
    public label_settings measureNextState(IGraphics g, label_settings _settings, StructuredText text)
    {
      // The cursor width is reset to 12 on every measurement, so the scaling at the end is not
      // compounded over repeated calls. setRunSize reads cursorWidth.Value and depends on this
      // assignment.
      nextState.cursorWidth = defaultCursorWidth;
      
      setRunSize(g, _settings.Font, text, _settings.disableIcon);
      
      if (maxRunSize == null)
      {
        return _settings;
      }
      
      // The fit width is 2 less than maxRunSize.X. If the font goes from size 20 to 15, scale is
      // 0.75, and the run is re-measured with the new font so the cursor shrinks from 12 to 9.
      var shrinkToFit = _settings.Font.fitted(new Vector(maxRunSize.X - 2, maxRunSize.Y), nextState.textRunSize);
      var scale = shrinkToFit.Size / _settings.Font.Size;
      _settings.Font = shrinkToFit;
      setRunSize(g, shrinkToFit, text, _settings.disableIcon);
      nextState.cursorWidth *= scale;
      
      return _settings;
    }

    
    void setRunSize(IGraphics g, Font font, StructuredText text, bool disableIcon)
    {
      if (textOverrideLeft != null)
      {
        // The run width is left width + cursor width + right width, and the height is the taller
        // of the two parts. For example, 40 + 12 + 30 gives 82, with the cursor starting at x 40.
        var leftCharacterWidth = g.MeasureString(textOverrideLeft, font);
        // Without a right override, Vector.dim2 stands in for the right part's size.
        var rightCharacterWidth = textOverrideRight != null ? g.MeasureString(textOverrideRight, font) : (size)Vector.dim2;
        nextState.rightPartWidth = rightCharacterWidth.X;
        nextState.textRunSize = new Vector(leftCharacterWidth.X + nextState.cursorWidth.Value + rightCharacterWidth.X, Math.Max(leftCharacterWidth.Y, rightCharacterWidth.Y));
        nextState.cursorPosition = leftCharacterWidth.X;
      }
      else
      {

        nextState.textRunSize = text.measure(g, font);
        nextState.cursorPosition = 0;
        nextState.rightPartWidth =  0;
      }
      
      if (iconRenderingDelegate != null && !disableIcon)
      {
        // For example, a run 20 high gets 20 wider.
        nextState.textRunSize.X += nextState.textRunSize.Y;
      }
    }


    public void draw(IGraphics g)
    {
      var labelViewState = nextState;
      var labelRenderInfo = labelViewState.labelRenderInfo;
      if (!isVisible || labelRenderInfo.text == null)
      {
        return;
      }
      var location = labelRenderInfo.location;
      var labelSettings = labelRenderInfo.labelSettings;

      if (inputValueInvalid || modelValueInvalid)
      {
        // The error style is applied only to the local copy used for this drawing.
        labelSettings = labelSettings.apply(ShafterPresentation.Current.errorStyle);
      }
      
      bool useIcon = iconRenderingDelegate != null && !labelSettings.disableIcon;
      if (textOverrideLeft != null && textOverrideRight != null)
      {
        EngineeringDrawing.DrawLabel(g, new label_render_info()
        {
          text = new SubscriptedText(textOverrideLeft),
          location = location,
          totalSize = labelViewState.textRunSize + new Vector(2 * labelSettings.PaddingX, 2 * labelSettings.PaddingY),
          labelSettings = labelSettings,
        }, useIcon ? iconRenderingDelegate : null);

        // This is where the right part starts along the text line. In the example 82 - 30 = 52,
        // which is the left width plus the cursor width; the icon width is subtracted when an icon
        // is drawn.
        var displacement = labelViewState.textRunSize.X - labelViewState.rightPartWidth - (useIcon ? nextState.textRunSize.Y : 0);

        // The offset runs along textLine, or horizontally when textLine is null.
        var loc = location + displacement * (labelRenderInfo.labelSettings.textLine ?? Vector.ofValues(1, 0)).Unit;

        var labelSettings2 = labelSettings;
        // The right part is drawn without background or border so that only the first call's frame
        // appears.
        labelSettings2.Background = null;
        labelSettings2.Border = null;

        EngineeringDrawing.DrawLabel(g, new label_render_info()
        {
          text = new SubscriptedText(textOverrideRight),
          location = loc,
          labelSettings = labelSettings2,
          totalSize = labelViewState.textRunSize + new Vector(2 * labelSettings.PaddingX, 2 * labelSettings.PaddingY),
        });
      }
      else
      {
        EngineeringDrawing.DrawLabel(g, new label_render_info()
        {
          location = location, 
          text = labelRenderInfo.text,
          totalSize = labelViewState.textRunSize + new Vector(2 * labelSettings.PaddingX, 2 * labelSettings.PaddingY),
          labelSettings = labelSettings,
        }, useIcon ? iconRenderingDelegate : null);
      }

      if (cursorDisplayState && textOverrideLeft != null)
      {
        // Drawing coordinates become relative to the label box until ResetTransform below.
        EngineeringDrawing.applyRenderTransform(g, location, labelViewState.textRunSize + new Vector(2 * labelSettings.PaddingX, 2 * labelSettings.PaddingY), labelSettings.horizontalAlign, labelSettings.verticalAlign, labelSettings.textLine);
        var cursorWidth = nextState.cursorWidth ?? defaultCursorWidth;
        // x1 is the middle of the cursor gap. The bar runs from PaddingY down to the bottom of the
        // text run.
        var x1 = labelSettings.PaddingX + labelViewState.cursorPosition + 0.5 * cursorWidth;
        var y1 = labelSettings.PaddingY;
        var y2 = labelViewState.textRunSize.Y + 2 * labelSettings.PaddingY - labelSettings.PaddingY;
        
        // The colour is the foreground blended 0.2 toward the background, and the line is 80% as
        // thick as the gap. Flat caps and rounded coordinates keep the bar inside y1..y2.
        var cursorPen = 
          (labelSettings.Foreground.blend(0.2, labelSettings.Background.Color))
          .asPen().withThickness(0.8 * cursorWidth);
        cursorPen.StartCap = LineCap.Flat;
        cursorPen.EndCap = LineCap.Flat;
        g.DrawLine(cursorPen, Math.Round(x1), Math.Round(y1), Math.Round(x1), Math.Round(y2));
        g.ResetTransform();
      }
    }
    
    public rectangle[] getPrimaryHitRegions()
    {
      var hitRegion = maybeHitRegion;
      return hitRegion == null ? Array.Empty<rectangle>() : new rectangle[] { hitRegion.Value };
    }
    public rectangle[] getSecondaryHitRegions()
    {
      var hitRegion = maybeHitRegion;
      // Passes the primary region to rectangle.getRectWithLowerBound with 44 by 44. MarkerUtils
      // tries these regions only after every primary region has missed.
      return hitRegion == null ? Array.Empty<rectangle>() : new rectangle[]{ rectangle.getRectWithLowerBound(maybeHitRegion.Value, 44, 44) };
    }

    public void formatTransparent(LabelViewState state)
    {
      var settings = state.labelRenderInfo.labelSettings;
      settings = styleTransparent(settings);
      state.labelRenderInfo.labelSettings = settings;
    }
    
    public label_settings styleTransparent(label_settings settings)
    {
      // Foreground, background and border all become transparent, so the label stays laid out but
      // is not seen.
      settings.Foreground = colors.Transparent;
      settings.Background = colors.Transparent.asBrush();
      settings.Border = colors.Transparent.asPen();
      return settings;
    }
    
    /// <summary>
    /// Drops the override strings and the input error flag; modelValueInvalid is left as it is.
    /// </summary>
    public void clearHookedState()
    {
      textOverrideLeft = null;
      textOverrideRight = null;
      inputValueInvalid = false;
    }
  }


}

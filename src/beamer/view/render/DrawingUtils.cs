/*
 * Helpers for drawing rulers and outlines. They restyle label settings for selection and inset
 * scale, map a label side to vectors pointing away from the shape and along it, turn label sides
 * in quarter steps, fade rulers by rotation angle, keep pens at a minimum width, and test a path's
 * first corners for sharp turns. No state is shared, so the calls can come in any order.
 */
using System;

using beamer.common;
using beamer.common.render;
using beamer.model.crosssection.binding;
using beamer.view.render;

using jalrofen.app;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.utils;
using jalrofen.vectors;

namespace beamer.view.render;

internal static class DrawingUtils {
    /// <summary>
    /// The settings are changed and then returned. Selection colours are set first, so a selected
    /// label's foreground is also faded when alpha modulation is on.
    /// </summary>
    public static label_settings createLabelSettingsForRulerLabel(label_settings _labelSettings, SectionLayoutOptions layoutOptions, bool isSelected) {
        if(isSelected) {
            color background = Presentation.Current.SelectedBackground;
            _labelSettings.Background = new SolidBrush(in background);
            _labelSettings.Foreground = Presentation.Current.SelectedForeground;
        }
        _labelSettings.Font = _labelSettings.Font.Scaled(layoutOptions.insetScale);
        if(layoutOptions.EnableScaleAlphaModulation) {
            _labelSettings.Foreground = _labelSettings.Foreground.modulateAlpha(in layoutOptions.insetScale);
        }

        return _labelSettings;
    }

    public static Vector outwardsVector(LabelSide dimType) {
        switch(dimType) {
        case beamer.model.crosssection.binding.LabelSide.Top:
            // Top maps to negative Y, so Y grows downward in these coordinates.
            return new Vector(0, -1);
        case beamer.model.crosssection.binding.LabelSide.Bottom:
            return new Vector(0, 1);
        case beamer.model.crosssection.binding.LabelSide.Right:
            return new Vector(1, 0);
        case beamer.model.crosssection.binding.LabelSide.Left:
            return new Vector(-1, 0);
        default:
            return Conditions.assert.thisNeverReturns<Vector>("This never happens, seriously.");
        }
    }

    /// <summary>
    /// Gives the direction along the side a label sits on. It is horizontal for Top and Bottom and
    /// vertical for Right and Left, so it is perpendicular to outwardsVector.
    /// </summary>
    public static Vector datumDirection(LabelSide dimType) {
        switch(dimType) {
        case beamer.model.crosssection.binding.LabelSide.Top:
            return new Vector(1, 0);
        case beamer.model.crosssection.binding.LabelSide.Bottom:
            return new Vector(1, 0);
        case beamer.model.crosssection.binding.LabelSide.Right:
            return new Vector(0, 1);
        case beamer.model.crosssection.binding.LabelSide.Left:
            return new Vector(0, 1);
        default:
            return Conditions.assert.thisNeverReturns<Vector>("This never happens, seriously.");
        }
    }

    public static void modulatePen(Pen p, double scale) {
        // Example: width 1 at scale 0.2 gives 0.2, which is below the 0.3 floor, so the pen is set
        // to 0.3. At scale 2 the width becomes 2.
        var width = p.Width * (float)scale;
        var minThickness = 0.3f;
        if(width < minThickness) {
            p.Width = minThickness;
            p.Color.modulateAlpha(width / minThickness);
        } else {
            p.Width = width;
        }
    }

    ///
    /// The geometric definition of the "incident angle" between three points
    /// ABC is the angle between the vectors BA and BC
    ///
    private const double SHARP_ANGLE_THRESHOLD = (3 * Math.PI / 4);   // 135 degrees
    private const int SHARP_ANGLE_SEARCH_MAX_POINTS = 10;

    /// <summary>
    /// Returns true at the first corner whose angle is under 135 degrees. It returns false for
    /// paths of fewer than three points, or when a neighbour vector can't be made a unit vector.
    /// </summary>
    public static bool isMinAngleBelowSharpThreshold(point[] path) {
        double minAngle = Math.PI;

        if(path.Length < 3)
            return false;

        var lastPoint = path[0].asVector();
        var midPoint = path[1].asVector();
        // Only the corners at path[1] through path[maxIdx - 2] are measured. For example, a
        // 5-point path gives maxIdx 3, so only the corner at path[1] is checked.
        var maxIdx = Math.Min(path.Length - 2, SHARP_ANGLE_SEARCH_MAX_POINTS);
        for(var i = 2; i < maxIdx; i++) {
            var point = path[i];

            var a = lastPoint - midPoint;
            var b = (Vector) point - midPoint;

            Vector u1, u2;
            if(!a.tryUnit(out u1)) return false;
            if(!b.tryUnit(out u2)) return false;

            var incidentAngle = Math.Acos(Vector.Dot(u1, u2));

            minAngle = Math.Min(minAngle, incidentAngle);
            if(minAngle < SHARP_ANGLE_THRESHOLD) { return true; }

            lastPoint = midPoint;
            midPoint = (Vector) point;
        }
        return false;
    }

    public static LabelSide rotatedLabelSide(LabelSide _src, int degreesClockwise) {
        // Each pass turns the side one quarter clockwise while more than 45 degrees remain. So 90
        // and 135 give one turn and 180 gives two. A negative input stays negative after % and
        // gives no turn.
        for(int d = degreesClockwise % 360; d > 45; d -= 90)
            _src = _rotatedLabelSide(_src);
        return _src;
    }

    public static LabelSide _rotatedLabelSide(LabelSide _src) {
        switch(_src) {
        case LabelSide.Top: return LabelSide.Right;
        case LabelSide.Right: return LabelSide.Bottom;
        case LabelSide.Bottom: return LabelSide.Left;
        case LabelSide.Left: return LabelSide.Top;
        default:
            return Conditions.assert.thisNeverReturns<LabelSide>("This never happens, seriously.");
        }
    }

    public static double rulerModulation(double degreesClockwise) {
        // The cosine repeats every 90 degrees: 0 degrees gives 1, 22.5 gives 0.5 and 45 gives 0.
        // Any value under 0.5 becomes -1, so the results lie in 0.5 to 1 or are exactly -1.
        var tmp = 0.5 * Math.Cos((4 * degreesClockwise / 180) * Math.PI) + 0.5;
        var threshold = 0.5;
        if(tmp < threshold) {
            tmp = -1.0;
        }

        return MathUtils.clamp(tmp, -1, 1);
    }
}

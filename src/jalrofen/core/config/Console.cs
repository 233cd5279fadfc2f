/*
 * Defines the data a theme is built from: base and icon stylesheets, a solid background color, and
 * named sub_theme entries for visual states such as selected, accent, grayed out, error and
 * warning. Each sub_theme pairs a foreground color with an optional background. color_scale picks
 * a color along a left–center–right range.
 */
using System;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.utils;

namespace jalrofen.core.config;

struct theme
{
    public stylesheet baseStyle { get; set; }
    public stylesheet iconStyle { get; set; }
    public color solidBackground { get; set; }
    public sub_theme none { get; set; }
    public sub_theme highlighted { get; set; }
    public sub_theme selected { get; set; }
    public sub_theme selectedSubtle { get; set; }
    public sub_theme selectedHighlighted { get; set; }
    public sub_theme accent { get; set; }
    public sub_theme clickable { get; set; }
    public sub_theme subtle { get; set; }
    public sub_theme grayedOut { get; set; }
    public sub_theme error { get; set; }
    public sub_theme warn { get; set; }
}

struct color_scale
{
    public color left { get; set; }
    public color center { get; set; }
    public color right { get; set; }
    
    /// <summary>
    /// Blends from center by |t| clamped to 0..1, toward right when t is positive and toward left
    /// otherwise; e.g. t = -2 blends by 1 toward left, t = 0.3 blends by 0.3 toward right.
    /// </summary>
    public color shifted(double t) => center.blend(Math.Abs(t).clamp(0d, 1d), t > 0 ? right : left);
}

struct sub_theme
{
    public jalrofen.drawing.color foreground { get; set; }
    /// <summary>
    /// Nullable, so a sub_theme can leave its background unset.
    /// </summary>
    public jalrofen.drawing.color? background { get; set; }
    
}

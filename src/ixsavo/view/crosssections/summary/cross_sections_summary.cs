/*
 * Draws the rows of the cross-section summary as tappable property rows. PropertyView paints its
 * own background and border lines. It lays a symbol right-aligned in a left column, and a caption
 * with an optional description stacked and vertically centred to its right, fitting the fonts to
 * the space available. DetailsPropertyView adds a bold title option, a top separator and a
 * trailing glyph for checked clickable rows. DesignationNamePropertyView paints a coloured rounded
 * box of text in the left column before the base drawing, and can resize that column to fit the
 * box.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.Versioning;
using beamer.model.db;
using jalrofen.view;
using ixtaro.strings;
using beamer.model.shape;
using jalrofen.app;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.vectors;
using ixtaro.drawing.structuredtext;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.components;
using frame.view.client;
using ixsavo.view.client;
using ixsavo.view.crosssections.library;

namespace ixsavo.view.crosssections.summary;

class DetailsPropertyView : PropertyView
{
    public shape_property_key propertyKey;
    public bool IsBold = false;
    public bool StyleAsClickable = false;
    public bool isChecked = false;

    public bool drawTopBorder { get; set; } = false;

    protected override Font TitleFont
    {
        get
        {
            var font = base.TitleFont;

            // Only the family is switched, and the size from the base font is kept.
            if (IsBold) font.FontFamily = Configuration.Current.FontFamilyBold;

            return font;
        }
    }

    public DetailsPropertyView()
    {
        delayUnhighlight = false;
    }

    protected override void drawBackgroundHandler(IGraphics g)
    {
        base.drawBackgroundHandler(g);
        
        var r = this.frame.OfSameSize();

        if (drawTopBorder)
        {
            // The separator is drawn at half the width of the presentation's separator pen.
            Card.drawSeparatorLine(g, r, 0.5 * IxsavoPresentation.Current.separatorPen.Width);
        }
    }

    protected override void drawForegroundHandler(IGraphics g)
    {
        base.drawForegroundHandler(g);

        var chevronSymbol = isChecked ? "\uF060" : null;

        // The glyph appears only when the row is both styled as clickable and checked. Every other
        // combination draws just the base content.
        if (!StyleAsClickable || chevronSymbol == null) return;

        var r = renderFrame;
        var font = Presentation.Current.XLargeFontAwesomeFont;
        var chevronFontSize = g.MeasureString(chevronSymbol, font);
        // The glyph sits one row height plus the button margin in from the right. Its y is half of
        // (row height plus glyph height) below the top, centring it when y is taken as the
        // baseline. For example, height 60 and glyph 20 give y = r.Y + 40.
        if (CurrentStyle.ForegroundColor is {} foregroundColor)
            g.DrawString(chevronSymbol, font, foregroundColor.asBrush(),
                r.Right - (Presentation.Current.ButtonScreenMargin + Presentation.Current.RowHeight), r.Y + 0.5 * (r.Height + chevronFontSize.Y));
    }

    public override Vector getMinimumSize()
    {
        // Rows have no minimum width and a fixed minimum height of one large row.
        return (0.0, Presentation.Current.LargeRowHeight);
    }
}

class DesignationNamePropertyView : DetailsPropertyView
{
    public string? boxText { get; set; } = null;
    public color boxColor { get; set; }
    public double? maxLeftColumnWidth { get; set; }

    protected override void drawForegroundHandler(IGraphics g)
    {
        // Draw box with designation text
        if (this.boxText is {} boxText)
        {
            var boxTextPadLeft = padding.left;
            var boxSize = Presentation.Current.TinyMargin;
            var boxPad = new Vector(Presentation.Current.MarginThird, Presentation.Current.TinyMargin);
            
            var r = frame;
            // The font is fitted to the left column width, minus the left padding, the gap after
            // the box and the horizontal box padding on both sides. maxLeftColumnWidth, when set,
            // replaces the current column width as the limit.
            var font = Presentation.Current.XLargeFont.Fitted(boxText,  new Vector((maxLeftColumnWidth ?? leftColumnWidth) - boxTextPadLeft - boxSize - 2 * boxPad.X, Presentation.Current.RowHeight));
            var size = g.MeasureString(boxText, font);

            var boxWidth = size.X + 2 * boxPad.X;

            if (maxLeftColumnWidth != null)
            {
                // When maxLeftColumnWidth is set, the column is resized to exactly fit the
                // padding, the box and the gap. The base drawing below then starts the caption
                // just after the box.
                leftColumnWidth = boxTextPadLeft + boxWidth + boxSize;
            }

            // The box ends one gap before the column edge and is vertically centred on the text
            // height. For example, with a column of 60, a gap of 4 and a box 40 wide, it spans x
            // 16 to 56.
            var boxRect = rectangle.atLocationWithSize(new Vector(leftColumnWidth - boxSize - boxWidth, 0.5 * (r.Height - size.Y)), (boxWidth, size.Y + 2 * boxPad.Y));

            var boxForegroundColor = colors.White;
            
            g.FillRoundedRectangle(boxColor.asBrush(), boxRect, Presentation.Current.CornerRadius);
            g.DrawString(boxText, font, boxForegroundColor.asBrush(), boxRect.Inset(boxPad.X, boxPad.Y));
        }
        else if (maxLeftColumnWidth != null)
        {
            // Without a box in resizing mode, the column collapses to zero, so the caption starts
            // MarginThird from the left edge.
            leftColumnWidth = 0;
        }

        // Base drawing runs after the box so it uses the leftColumnWidth updated above.
        base.drawForegroundHandler(g);
    }
}




class PropertyView : PortableButton
{
    public StructuredText? symbol { get; set; } = null;
    public string? caption { get; set; } = null;
    public string? description { get; set; } = null;

    public double HeightConstraint { get; set; }
    
    /// <summary>
    /// The default left column is 1.5 rows, rounded to whole units.
    /// </summary>
    public double leftColumnWidth { get; set; } = Math.Round(1.5 * Presentation.Current.RowHeight);

    protected virtual Font TitleFont =>
        Presentation.Current.MediumFont;

    Font SubtitleFont =>
        Presentation.Current.SmallFont;
    
    public PropertyView()
    {
        HeightConstraint = Presentation.Current.LargeRowHeight;

        var theme = Presentation.Current.lightThemeAlpha;
        NormalStyle = new stylesheet
        {
            ForegroundColor = theme.none.foreground,
            SoftForegroundColor = theme.subtle.foreground,
        };
    }

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();

        // The constructor sets a positive height, so this only throws if a caller assigns a
        // negative constraint.
        if (HeightConstraint < 0.0f) throw new Exception("Property view requires height constraint to be defined.");
    }

    protected override void drawBackgroundHandler(IGraphics g)
    {
        var r = renderFrame;
        
        if (CurrentStyle.BackgroundColor is {} _backgroundColor)
            g.FillRectangle(new SolidBrush(_backgroundColor), r.X, r.Y, r.Width, r.Height);

        if (CurrentStyle.Border is {} _border)
        {
            var halfWidth = 0.5 * _border.Width;
            g.DrawLine(_border, r.Left, r.Top - halfWidth, r.Width, r.Top - halfWidth);
            g.DrawLine(_border, r.Left, r.Bottom + halfWidth, r.Width, r.Bottom + halfWidth);
        }
    }

    protected override void drawForegroundHandler(IGraphics g)
    {
        Font symbolFont = Presentation.Current.SmallFont.WithFamily(Configuration.Current.FontFamilyBold);
        
        var brush = new SolidBrush(CurrentStyle.ForegroundColor ?? colors.Transparent);
        var r = renderFrame;

        var titleLeft = leftColumnWidth + Presentation.Current.MarginThird;
        var titleRight = r.Width - titleLeft - Presentation.Current.Margin;
        var titleSize = new Vector(titleRight, r.Height);
        // The description font is fitted first. Its height is then reserved and the caption font
        // is fitted to what remains, so the caption can shrink but the description keeps its
        // space.
        var font = SubtitleFont.Fitted(description, titleSize);
        var subtitleHeight = description == null ? 0.0 : font.screenHeight();
        var titleFont = TitleFont.Fitted(caption, titleSize - new Vector(0, subtitleHeight));
        var titleHeight = caption == null ? 0.0 : titleFont.screenHeight();
        // Centres the caption and description block. For example, height 60 with a caption of 20
        // and a description of 14 gives y = 30 - 17 = 13, a caption baseline at 33 and a
        // description baseline at 47.
        var y = r.Center.Y - 0.5 * (titleHeight + subtitleHeight);

        if (caption != null) g.DrawString(caption, titleFont, new SolidBrush(CurrentStyle.ForegroundColor ?? colors.Transparent), new point(titleLeft, y + titleHeight));
        // The description is skipped when the style has no soft foreground colour.
        if (description != null && CurrentStyle.SoftForegroundColor is {} softForegroundColor) g.DrawString(description, font, new SolidBrush(softForegroundColor), new point(titleLeft, y + titleHeight + subtitleHeight));
        if (symbol != null)
        {
            var size = symbol.measure(g, symbolFont);
            var right = leftColumnWidth - Presentation.Current.MarginThird;
            // The symbol is right-aligned MarginThird inside the left column and vertically
            // centred on the row.
            var textOrigin = new Vector(right - size.X, r.Center.Y + 0.5 * size.Y);
            symbol.draw(g, symbolFont, brush, textOrigin);
        }
    }

    protected override void touchesEnded(touch_args args)
    {
        base.touchesEnded(args);

        // Ending a touch on any row removes focus from every view.
        UIFrameworkUtils.clearAllFocus();
    }
}

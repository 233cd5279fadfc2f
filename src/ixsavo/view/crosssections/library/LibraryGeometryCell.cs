/*
 * A reusable list row that shows one library cross-section: a section icon, a main designation
 * with aliases below it, an optional property value on the right, and rounded database and
 * material tags drawn in paint. create builds the subviews once. The first receiveProps fills the
 * text, the striped background and the material color; the second reads that color to build the
 * icon sprite and stores the scores, so it must run after the first. LayoutSubviews records where
 * the tags go, and recycle clears the row state for reuse.
 */
using beamer.common.render;
using beamer.crosssection;
using beamer.model.db;
using beamer.model.parser;
using beamer.model.shape;
using beamer.view.drawing;
using beamer.view.min.labels;
using jalrofen.apps.nls;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.util.collections;
using jalrofen.vectors;
using jalrofen.view;
using ixtaro.numerics;
using ixsavo.model.limitchecks;
using ixsavo.view.client;
using ixsavo.view.components;
using System.Linq;
using jalrofen.app;
using jalrofen.config;

namespace ixsavo.view.crosssections.library;

internal class LibraryGeometryCell : PortableCellView
{
    theme theme => Presentation.Current.lightThemeAlpha;
    internal volatile ShapeInfo? rowData;

    private ReadOnlyCrossSectionView iconView = null!;
    private PortableLabelView leftLabel = null!;
    private PortableLabelView bottomLeftLabel = null!;
    private PortableLabelView rightLabel1 = null!;

    private color unselectedBackground;

    Font leftLabelFont => Presentation.Current.MediumFont;
    Font bottomLabelFont => Presentation.Current.SmallFont;
    string materialLabel = "";
    string dbLabel = "";
    color? materialColor;
    /// <summary>
    /// Right edge and top of the tag strip, set by LayoutSubviews and read by paint; both are zero
    /// until the first layout.
    /// </summary>
    double tagsRight;
    double tagsTop;
    check_percentages? scores = null;

    public override void recycle()
    {
        base.recycle();
        rowData = null;
        scores = null;
        iconView.BeamSprite = null;
        leftLabel.Text = "";
        bottomLeftLabel.Text = "";
        rightLabel1.Text = "";
        dbLabel = "";
        materialLabel = "";
        materialColor = null;
        unselectedBackground = default;
    }

    public void receiveProps(in ShapeInfo model, in int index, shape_property_key? displayColumn, LightweightUserUnitsFacade userUnits, number_display_formatting notation)
    {
        var theme = this.theme;
        rowData = model;
        var labels = determineLabels(model, userUnits.metricDimensions());
        leftLabel.Text = ParsedSectionLabel.formatLabel(labels.mainText);
        bottomLeftLabel.Text = string.Join(", ", labels.aliases.map(ParsedSectionLabel.formatLabel));
        // When no column is chosen or the lookup yields no value, the right label is blank.
        var value = displayColumn.HasValue ? PropertyLookupClient.tryGetValue(model, displayColumn.Value) : null;
        rightLabel1.Text = value.HasValue ? DisplayUtils.valueInPreferredUnits(value.Value, value.Value.units.measurementType?.getDefaultSemanticType(), userUnits, notation, true, false, true, false, true) : "";
        this.dbLabel = string.Join(",", model.dbDisplayString);
        // Odd rows get a faint foreground tint (alpha 0.09 in dark mode, 0.05 otherwise) to make
        // alternating stripes; even rows use the theme background, or transparent when it has
        // none. For example, index 3 is tinted and index 4 is not.
        this.unselectedBackground = index % 2 != 0 ? theme.none.foreground.withAlpha(Presentation.Current.darkMode ? 0.09 : 0.05) : theme.none.background ?? colors.Transparent;
        materialColor = MaterialRenderUtils.suggestedColorForShapeInfo(model.material);
        materialLabel = MaterialCategoryLabel.toShortCategoryName(rowData.material);
        applyStyling();
    }

    /// <summary>
    /// Reads materialColor set by the other receiveProps; without that call the face fill is null
    /// and the pen is transparent.
    /// </summary>
    public void receiveProps(in ShapeInfo model, check_percentages? scores)
    {
        this.scores = scores;
        iconView.BeamSprite = new BeamSprite
        {
            rasterized = CrossSectionApi.rasterizeForDrawing(model.createModel(), 0, RasterQuality.calculation),
            referenceDimensions = CrossSectionApi.getReferenceShapeView(model.sectionType),
            stylesheet = new SectionStylesheet
            {
                FrontFaceFill = materialColor,
                FrontFacePen = new Pen { Color = materialColor ?? colors.Transparent, Width = 1 },
            },
        };
        // Repaints the row as well as the icon, because paint draws the heat map from the new
        // scores.
        invalidate();
        iconView.invalidate();
    }
    public override void create()
    {
        base.create();
        leftLabel = new PortableLabelView() { Font = leftLabelFont, AdjustsFontSizeToFitWidth = true, TextAlignment = PTextAlignment.left };
        bottomLeftLabel = new PortableLabelView() { Font = bottomLabelFont, AdjustsFontSizeToFitWidth = true, TextAlignment = PTextAlignment.left };
        rightLabel1 = new PortableLabelView() { Font = Presentation.Current.SmallFont, AdjustsFontSizeToFitWidth = true, TextAlignment = PTextAlignment.right };
        iconView = new ReadOnlyCrossSectionView { autoSetClientRectangleOnSprite = true, clickThroughBackground = true };
        iconView.layoutOptions.flat2dView();
        addSubviews(iconView, leftLabel, bottomLeftLabel, rightLabel1);
    }

    public override void style()
    {
        base.style();
        applyStyling();
    }

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();
        var bounds = frame;
        var shortLabelHeight = 0.35 * Presentation.Current.RowHeight;
        var bigLabelHeight = 0.55 * Presentation.Current.RowHeight;
        // Centers the two stacked labels vertically: with height 40 and row height 40, the labels
        // are 22 and 14 tall, leaving 2 above.
        var topMargin = 0.5 * (bounds.Height - bigLabelHeight - shortLabelHeight);
        var columnMargin = Presentation.Current.MarginHalf;
        var columnSize = bounds.Height - 2 * columnMargin;
        var margin = Presentation.Current.Margin;
        // The icon is a square inset by the half margin top and bottom, shifted right by the score
        // bar width when isPlus so the heat map bar has room.
        iconView.frame = new rectangle(Presentation.Current.Margin + (App.Current.isPlus ? ScoreIndicatorRender.barWidth : 0), columnMargin, columnSize, columnSize);
        var rightAnchor = bounds.Width - Presentation.Current.Margin;
        var width = rightAnchor - iconView.frame.Right - margin;
        // The space right of the icon is split 60/40 with a margin between the parts; for example,
        // width 200 and margin 8 give 120 for the left labels and 72 for the right label.
        var leftLabelWidth = 0.6 * width;
        var rightLabel1Width = width - leftLabelWidth - margin;
        var rightLabel1Left = rightAnchor - rightLabel1Width;
        leftLabel.frame = new rectangle(iconView.frame.Right + margin, topMargin, leftLabelWidth, bigLabelHeight).roundedValues();
        bottomLeftLabel.frame = new rectangle(leftLabel.frame.Left, leftLabel.frame.Bottom, leftLabelWidth, shortLabelHeight).roundedValues();
        // The right label's top works out to the left label's rounded top, so both big labels
        // share a row.
        rightLabel1.frame = new rectangle(rightLabel1Left, leftLabel.frame.Bottom - bigLabelHeight, rightLabel1Width, bigLabelHeight).roundedValues();
        this.tagsTop = leftLabel.frame.Bottom;
        this.tagsRight = rightAnchor;
    }
    public override void setSelected(bool value)
    {
        base.setSelected(value);
        applyStyling();
        iconView.invalidate();
    }
    public override void setHover(bool value)
    {
        base.setHover(value);
        applyStyling();
        iconView.invalidate();
    }

    private void applyStyling()
    {
        var theme = this.theme;
        // Selection takes precedence over hover, and hover over the stripe colour from
        // receiveProps.
        var background = !isSelected ? (!isHover ? unselectedBackground : theme.highlighted.background) : theme.selectedSubtle.background;
        backgroundColor = background ?? colors.Transparent;
        var foreground = theme.none.foreground;
        leftLabel.TextColor = foreground;
        bottomLeftLabel.TextColor = foreground;
        rightLabel1.TextColor = foreground;
    }

    public override void paint(IGraphics g)
    {
        base.paint(g);
        var frame = this.frame.OfSameSize();
        var foreground = colors.White;
        // Tags use white text on the material colour, or on the default colour value when the
        // material has none.
        var background = materialColor ?? default;
        var padding = Vector.ofValues(new double[] { 4, 1 });
        // Shifts up by padding.Y because drawLabel adds it back, so the text box starts at
        // tagsTop.
        var top = this.tagsTop - padding.Y;
        ScoreIndicatorRender.renderHeatMap(g, frame, scores);
        // The database tag sits at the right edge; its fill's left edge becomes the right edge of
        // the material tag, so the tags stack leftward.
        var x = drawLabel(g, dbLabel, foreground, background, tagsRight, top, padding);
        drawLabel(g, materialLabel, foreground, background, x, top, padding);
    }

    /// <summary>
    /// Places the text so that its padded fill ends TinyMargin left of right (right - dx - size.X -
    /// padding.X + size.X + padding.X), then returns the fill's left edge so callers can chain
    /// tags.
    /// </summary>
    private double drawLabel(IGraphics g,
        string text,
        color foreground,
        color background,
        double right,
        double top,
        Vector padding)
    {
        var font = Presentation.Current.SmallFont;
        var size = g.MeasureString(text, font);
        var dx = Presentation.Current.TinyMargin;
        var bounds = new rectangle(right - dx - size.X - padding.X, top + padding.Y, size.X, size.Y);
        var fill = bounds.Outset(padding);
        g.FillRoundedRectangle(background.asBrush(), fill, Presentation.Current.CornerRadius);
        g.DrawString(text, font, foreground.asBrush(), bounds);
        return fill.Left;
    }

    /// <summary>
    /// Drops null designations and puts SI before FPS when preferMetric, otherwise FPS first. The
    /// first entry is the main text; aliases are the localized additional attributes followed by
    /// the remaining designations. For example, with both SI names null and FPS names "A" and "B",
    /// the main text is "A" and "B" ends the aliases; if all four are null, the main text is empty.
    /// </summary>
    private static (string mainText, string[] aliases) determineLabels(ShapeInfo model, bool preferMetric)
    {
        var siLabels = new[] {model.designationSI, model.designationSIAlt}.notNull().toArray();
        var fpsLabels = new[] {model.designationFPS, model.designationFPSAlt}.notNull().toArray();
        if (!preferMetric)
        {
            MathUtils.swap(ref siLabels, ref fpsLabels);
        }

        var combined = siLabels.Concat(fpsLabels).toArray();
        var primary = combined.FirstOrDefault() ?? "";
        var aliases = ShapeInfo.additionalDescriptionAttributes(model).map(a=>nl.strings / a).Concat(combined.Skip(1)).ToArray();
        return (primary, aliases);
    }
}

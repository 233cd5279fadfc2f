/*
 * Draws a list section header for one material group. The top line joins the upper-cased country,
 * the short category name and the species, and the bottom line shows the grading type. Both lines
 * are small and centered vertically as a pair. The text is built in style from the public
 * properties, so those must be set before styling. Unless App.Current.isPlus is set, paint also
 * fills a narrow strip at the left edge with the category's front-face color.
 */
using beamer.view.drawing;
using beamer.view.min.labels;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.view;
using ixsavo.view.app;

namespace ixsavo.view.material
{
    internal class MaterialSectionHeader : PortableStrongReferenceView
    {
        private theme theme => IxsavoPresentation.Current.lightThemeAlpha;
        public string? country {get;set;}
        public string? category {get;set;}
        public string? species {get;set;}
        public string? gradingType {get; set;}
        private PortableLabelView topLabel;
        private PortableLabelView bottomLabel;

        public override void create()
        {
            base.create();
            this.topLabel = new PortableLabelView {AdjustsFontSizeToFitWidth = true, Font = jalrofen.app.Presentation.Current.SmallFont};
            this.bottomLabel = new PortableLabelView {AdjustsFontSizeToFitWidth = true, Font = jalrofen.app.Presentation.Current.SmallFont};
            this.addSubviews(this.topLabel, this.bottomLabel);
        }

        public override void style()
        {
            base.style();

            var t = this.theme;
            this.topLabel.TextColor = t.subtle.foreground;
            this.bottomLabel.TextColor = t.subtle.foreground;
            // Null parts are skipped, so a header with no species reads as just "COUNTRY -
            // category".
            this.topLabel.Text = string.Join(" - ", new string?[] {this.country?.ToUpper(), MaterialCategoryLabel.toShortCategoryName(this.category), this.species}.notNull());
            this.bottomLabel.Text = string.Join(" - ", new string?[] { this.gradingType }.notNull());
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            var bounds = this.frame; 

            var margin = jalrofen.app.Presentation.Current.Margin;
            var topHeight = 0.4 * jalrofen.app.Presentation.Current.RowHeight;
            var bottomHeight = 0.3 * jalrofen.app.Presentation.Current.RowHeight; 

            // The pair is 0.7 of a row tall and centered. For a 44 row in a 44 high header, the
            // top label sits at y 6.6 with height 17.6, and the bottom one at 24.2 with height
            // 13.2.
            this.topLabel.frame = new rectangle(margin, 0.5 * (bounds.Height - topHeight - bottomHeight), bounds.Width - 2*margin, topHeight);
            this.bottomLabel.frame = new rectangle(margin, 0.5 * (bounds.Height - topHeight - bottomHeight) + topHeight, bounds.Width - 2*margin, bottomHeight);
        }

        public override void paint(IGraphics g)
        {
            base.paint(g);

            if (jalrofen.app.App.Current.isPlus) return;
            var reference = MaterialRenderUtils.createForMaterial(this.category);
            var stylesheet = SectionStylesheetUtils.blendStylesheet(reference);
            // The strip is ScoreIndicatorRender.barWidth wide and one row tall, starting at the
            // top-left corner, whatever the header's own height.
            g.FillRectangle(stylesheet.FrontFaceFill!.Value.asBrush(), 0, 0, ixsavo.view.crosssections.library.ScoreIndicatorRender.barWidth, jalrofen.app.Presentation.Current.RowHeight);
        }
    }
}

/*
 * Draws three small text lines: the app code with its version (and the build in parentheses when
 * there is one), the install id, and a fixed closing line. The lines are half a row apart, with an
 * extra half-row gap before the last. The view asks for zero width and a height of two rows.
 */
namespace ixsavo.view.settings
{
    using jalrofen.app;
    using jalrofen.core.config;
    using jalrofen.drawing;
    using jalrofen.vectors;
    using jalrofen.view;
    using App = jalrofen.app.App;

    internal class AppVersionView : APortableView
    {
        public theme theme { get; set; }

        public override Vector getMinimumSize()
        {
            Vector vector = (Vector)(0.0, 2.0 * Presentation.Current.RowHeight);
            return vector;
        }

        public override void paint(IGraphics g)
        {
            base.paint(g);

            // Paint the app version
            double margin = 0.5 * Presentation.Current.RowHeight;
            // With a row height of 40 the lines start at y = 20, 40 and 80.
            double y = margin;
            Font font = Presentation.Current.SmallFont;
            var brush = this.theme.subtle.foreground.asBrush();
            double x = Presentation.Current.Margin;

            g.DrawString(
                Platform.Current.productBuild == null ? $"{Platform.Current.product.jalrofenAppCode} {Platform.Current.productVersion}" : $"{Platform.Current.product.jalrofenAppCode} {Platform.Current.productVersion}" +
                $" ({Platform.Current.productBuild})", font, brush, x, y);
            y += margin;
            
            g.DrawString("ii: " + App.Current.mobileApp.userContext.installIdBase64, font, brush, x, y);

            // The second step leaves a blank line before the closing text.
            y += margin;
            y += margin;
            
            g.DrawString("Made in Austin, Texas", font, brush, x, y);
        }
    }
}

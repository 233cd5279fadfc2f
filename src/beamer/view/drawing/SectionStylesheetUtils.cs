/*
 * Builds the pens and fills for drawing a section from a material style, blending colours toward
 * black in dark mode and toward white otherwise.
 */
using beamer.common.render;
using beamer.model.material;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.util;

namespace beamer.view.drawing
{
    static class SectionStylesheetUtils
    {
        public static color blendRef
        {
            get { return Presentation.Current.darkMode ? colors.Black : colors.White; }
        }

        /// <summary>
        /// Applies the same blend to both shades, so the contrast between light and dark stays tied
        /// to the source style.
        /// </summary>
        public static material_style blendWithColor(material_style src, double amount, color color) =>
            new()
            {
                light = src.light.blend(amount, color),
                dark = src.dark.blend(amount, color),
            };

        public static SectionStylesheet blendStylesheet(material_style style)
        {
            // Read once, so every derived colour uses the same reference even if the mode changes
            // during the call.
            var reference = blendRef;
            // A style's outline, when set, replaces both pens; otherwise each pen is 0.5 wide,
            // taken from the light shade blended at 0.3. The fill first mixes light and dark at
            // 0.5, then blends at 0.3.
            return new()
            {
                FrontFaceFill = style.light.Blend(0.5, style.dark).blend(0.3, reference),
                FrontFacePen = style.outline ?? new Pen(style.light.blend(0.3, reference), 0.5),
                SideFacePen = style.outline ?? new Pen(style.light.blend(0.3, reference), 0.5),
                LightedTopColor = style.light,
                LightedSideDarkColor = style.dark
            };
        }
    }
}

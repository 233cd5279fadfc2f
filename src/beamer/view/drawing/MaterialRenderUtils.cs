/*
 * Picks a light and dark colour pair for a material category, and derives a suggested fill from
 * it. Each named category starts from its own base colour. The dark shade is the light shade
 * blended with black at amount 0.2, or 0.1 for unknown categories. The suggested fill passes the
 * style through SectionStylesheetUtils.blendStylesheet, so it changes with dark mode.
 */
using Android.Content;
using beamer.common.render;
using beamer.model.material;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.util;

namespace beamer.view.drawing
{
    /// <summary>
    /// Material names are matched as exact strings, so a category spelled or cased differently from
    /// the listed ones falls through to the default blue.
    /// </summary>
    static class MaterialRenderUtils
    {
        /// <summary>
        /// blendStylesheet always sets FrontFaceFill, so taking `.Value` here does not fail; the
        /// result depends on the current presentation's dark mode.
        /// </summary>
        public static color suggestedColorForShapeInfo(in string materialHint) =>
            SectionStylesheetUtils.blendStylesheet(createForMaterial(materialHint)).FrontFaceFill!.Value;

        /// <summary>
        /// Every branch builds the style the same way: it computes a base colour once, uses it as
        /// `light`, and blends it with black for `dark`. Only the default branch halves the amount,
        /// to 0.5 * 0.2 = 0.1. Adding a material means adding a case with the same shape; any
        /// unmatched string, including null, yields the blue default.
        /// </summary>
        public static material_style createForMaterial(string category) =>
            category switch
            {
                "aluminum" => color.FromArgb(180, 180, 180).Blend(0.3, colors.White).pipe(x => new material_style
                {
                    light = x,
                    dark = x.Blend(0.2, colors.Black),
                }),
                "cast-iron" => color.FromArgb(40, 40, 40).Blend(0.5, colors.White).pipe(x => new material_style
                {
                    light = x,
                    dark = x.Blend(0.2, colors.Black),
                }),
                "concrete" => colors.DarkGray.Blend(0.3, colors.Brown)
                    .Blend(0.5, colors.White).pipe(x => new material_style
                    {
                        light = x,
                        dark = x.Blend(0.2, colors.Black),
                    }),
                "copper" => colors.Orange.blend(0.3, colors.Red).Blend(0.3, colors.Gray).Blend(0.3, colors.White)
                    .pipe(x => new material_style
                    {
                        light = x,
                        dark = x.Blend(0.2, colors.Black),
                    }),
                // 88% hsl lightness.
                "magnesium" => color.FromArgb(220, 230, 220).Blend(0, colors.White).pipe(x => new material_style
                {
                    light = x,
                    dark = x.Blend(0.2, colors.Black),
                }),
                "plastic" => colors.Red.Blend(0.5, colors.White).pipe(x => new material_style
                {
                    light = x,
                    dark = x.Blend(0.2, colors.Black),
                }),
                "steel" => color.FromArgb(35, 75, 90).blend(0.6, color.FromArgb(230, 230, 230)).pipe(
                    x => new material_style
                    {
                        light = x,
                        dark = x.blend(0.2, colors.Black),
                    }),
                // 78% hsl lightness.
                "titanium" => color.FromArgb(200, 200, 200).Blend(0, colors.White).pipe(x => new material_style
                {
                    light = x,
                    dark = x.Blend(0.2, colors.Black),
                }),
                "wood" => colors.BurlyWood.pipe(x => new material_style()
                {
                    light = x,
                    dark = x.Blend(0.2, colors.Black),
                }),
                "glulam" => colors.Wheat.pipe(x => new material_style()
                {
                    light = x,
                    dark = x.Blend(0.2, colors.Black),
                }),
                // default blue
                _ => color.FromArgb(44, 106, 159).blend(0.5, colors.White).pipe(x => new material_style()
                {
                    light = x,
                    dark = x.Blend(0.5 * 0.2, colors.Black),
                })
            };
    }
}

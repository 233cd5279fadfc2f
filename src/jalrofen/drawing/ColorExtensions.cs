/*
 * Extension helpers on color: wrapping it as a SolidBrush or Pen, packing it into one ARGB int,
 * linear blending, and alpha conversions against a background; prerenderAlpha goes through blend,
 * which forwards to Blend.
 */
using System;

namespace jalrofen.drawing
{
    internal static class ColorExtensions
    {
        public static SolidBrush asBrush(this color self)
        {
            return new SolidBrush(self);
        }


        public static Pen asPen(this color self)
        {
            return new Pen(self);
        }

        public static int toInt(this color self)
        {
            // Each channel is clamped to 0..255 before shifting, so an out-of-range value cannot
            // spill into a neighbouring byte; alpha takes the top byte, then red, green and blue.
            return (int)(
                            ((uint)(jalrofen.utils.MathUtils.clamp(self.A, 0, 255)) << 24)
                            | ((uint)jalrofen.utils.MathUtils.clamp(self.R, 0, 255) << 16)
                            | ((uint)jalrofen.utils.MathUtils.clamp(self.G, 0, 255) << 8)
                            | ((uint)jalrofen.utils.MathUtils.clamp(self.B, 0, 255))
                        );
        }

        public static color Blend(this color self, in double blendIntensity, in color color)
        {
            // A blendIntensity of 1 yields the argument color and 0 yields self, while 0.25 mixes
            // a quarter of the argument with three quarters of self.
            return ((blendIntensity * new jalrofen.vectors.Vector(color)) + ((1 - blendIntensity) * new jalrofen.vectors.Vector(self))).ToColor();
        }

        public static color blend(this color self, in double blendIntensity, in color color)
        {
            return Blend(self, blendIntensity, color);
        }

        public static color prerenderAlpha(this color self, color background)
        {
            var c = (self.withAlpha(255));
            // Transparency as a fraction: A=255 gives 0, so the opaque color is kept; A=0 gives 1,
            // so only the background remains; A=51 gives 0.8 background.
            var blendIntensity = ((255 - self.A) * 1.0d) / 255.0d;
            return c.blend(blendIntensity, background);
        }

        public static color maxTransparencyOnWhite(this color target)
        {
            //The most transparent color that renders as the target when drawn on a white background.
            //The minimum channel of the target determines the opacity, and each channel c is then solved
            //from c * opacity + 255 * (1 - opacity) = target.


            var cmin = System.Math.Min(target.R, System.Math.Min(target.G, target.B));
            // For target (128,200,255): cmin is 128, opacity 127/255 and alpha 127, red solves to
            // 0, green to 72*255/127≈144.6, rounded to 145, and blue to 255, so the minimum
            // channel becomes 0.
            var opacity = (255.0d - cmin) / 255.0d;
            var alpha = (int)(System.Math.Round(opacity * 255.0d));
            var r = (int)System.Math.Round((target.R - 255 * (1.0d - opacity)) / opacity);
            var g = (int)System.Math.Round((target.G - 255 * (1.0d - opacity)) / opacity);
            var b = (int)System.Math.Round((target.B - 255 * (1.0d - opacity)) / opacity);

            //Remove rounding issues around the range of colors.
            alpha = jalrofen.utils.MathUtils.clamp(alpha, 0, 255);
            r = jalrofen.utils.MathUtils.clamp(r, 0, 255);
            g = jalrofen.utils.MathUtils.clamp(g, 0, 255);
            b = jalrofen.utils.MathUtils.clamp(b, 0, 255);

            return color.FromArgb(alpha, r, g, b);
        }
    }
}

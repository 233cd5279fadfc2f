/*
 * Shrinks a font so a string fits a target size, measuring with a scratch graphics from
 * IGInstance.current, and measures a font's rendered height.
 */
using System;
using jalrofen.vectors;

namespace jalrofen.drawing
{
    internal static class FontExtensions
    {

        public static Font Fitted(this Font self, string s, Vector targetSize)
        {
            if(string.IsNullOrEmpty(s))
            {
                // Empty text, a non-positive target or a non-positive measurement leave the font
                // unchanged, which also keeps the ratio from dividing by zero.
                return self;
            }

            if(targetSize.X <=0 || targetSize.Y <=0)
            {
                 return self;
            }

            var scratchGraphics = IGInstance.current.CreateScratchGraphics();

            var measuredSize = scratchGraphics.MeasureString(s, self);

            if(measuredSize.Width <= 0 || measuredSize.Height <= 0)
            {
                return self;
            }
            
            return self.fitted(targetSize, measuredSize);
        }
        public static Font fitted(this Font self, Vector targetSize, Vector measuredSize)
        {
            var ratio = targetSize/measuredSize;

            // Capped at 1, so fonts only shrink: a ratio.Min of 0.5 on size 13 gives 6.5, which
            // floorSize keeps, while size 12 at 0.37 gives 4.44, floored to 4.
            var scale = System.Math.Min(1.0d, ratio.Min);

            return new Font(self){Size = self.Size * scale}.floorSize();
        }

        /* The height of a sample string of mixed characters rendered in this font. */
        public static double screenHeight(this Font self)
        {
            var scratchGraphics = IGInstance.current.CreateScratchGraphics();
            return scratchGraphics.MeasureString("ABC123.,/jklg&", self).Height;
        }


    }
}

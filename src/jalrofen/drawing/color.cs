/*
 * An immutable colour value with int alpha, red, green and blue channels, stored as given with no
 * clamping to 0–255. The factory methods and the tuple conversion build opaque colours (alpha 255)
 * or replace only the alpha, and equality and hashing use all four channels.
 */
using System.Runtime.CompilerServices;

namespace jalrofen.drawing
{
    internal readonly struct color
    {
        public int A { get; }
        public int R { get; }
        public int G { get; }
        public int B { get; }

        public color(in int A,
            in int R,
            in int G,
            in int B)
        {
            this.A = A;
            this.R = R;
            this.G = G;
            this.B = B;
        }

        public static implicit operator color((int R, int G, int B) pt) =>
                FromArgb(in pt.R, in pt.G, in pt.B);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static color FromArgb(in int
                R,
                in int G,
                in int B) =>
                new color(A: 255, in R, in G, in B);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static color FromArgb(in int p, in color color) =>
                new color(p, color.R, color.G, color.B);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static color FromArgb(in int A,
            in int R,
            in int G,
            in int B) =>
                new color(in A, in R, in G, in B);

        /// <summary>
        /// Scales the current alpha and truncates toward zero: intensity 0.5 on A=255 gives 127.5,
        /// which is stored as 127.
        /// </summary>
        public color modulateAlpha(in double intensity) =>
                FromArgb((int) (intensity * A), R, G, B);

        public color withAlpha(in int alpha) => FromArgb(in alpha, in this);
        /// <summary>
        /// Maps a 0–1 fraction onto 0–255 by truncation, so 0.5 becomes 127 and 1.0 becomes 255.
        /// </summary>
        public color withAlpha(in double alpha) => FromArgb((int) (255 * alpha), in this);

        public static bool operator ==(in color a, in color b) =>
                a.A == b.A && a.R == b.R && a.G == b.G && a.B == b.B;

        public static bool operator !=(in color a, in color b) => !(a == b);

        /// <summary>
        /// Packs each channel into one byte of the int, with alpha highest, so channels within
        /// 0–255 give distinct hashes for distinct colours.
        /// </summary>
        public override int GetHashCode() => A << 24 | R << 16 | G << 8 | B;

        public override string ToString() => $"a:{A}, r:{R}, g:{G}, b:{B}";
    }
}

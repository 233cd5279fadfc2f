/*
 * Sorts a clockwise rotation into horizontal (90 or 270 modulo 360) or vertical (0 or 180).
 */
namespace beamer.view.dao
{
    static class CrossSectionOrientation
    {
        public static bool isHorizontal(int degreesClockwise) =>
            degreesClockwise % 360 == 90 || degreesClockwise % 360 == 270;

        public static bool isVertical(int degreesClockwise) =>
            degreesClockwise % 360 == 0 || degreesClockwise % 360 == 180;
    }
}

/*
 * Estimates the x coordinate of a C-channel's shear centre from flange and web dimensions and
 * shifts it by the section centroid.
 */
using System;
using jalrofen.drawing;

namespace ixsavo.calculation.properties
{
    static class CChannel
    {

        public static double? shear_center_x0(properties_source source)
        {
            var section = source.c_channel;
            var middle_tw = Math.Min((double)section.topSectionThickness, (double)section.bottomSectionThickness);
            double tw = (double)section.middleSectionThickness;
            // Uses the shorter flange, measured from the web's mid-thickness.
            var Cf = Math.Min((double)section.topSectionLength, (double)section.bottomSectionLength) - tw / 2;
            var H = (double)section.totalHeight - middle_tw;
            // Subtracting half the web thickness references the web face before the centroid
            // offset is added.
            return 3 * middle_tw * Cf * Cf / (H * tw + 6 * Cf * middle_tw) - tw / 2 + source.centroid_x;
        }
        

    }

}

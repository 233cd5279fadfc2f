/*
 * Gives a lipped channel's horizontal shear-centre coordinate from its uniform thickness, flange
 * width, height and centroid.
 */
namespace ixsavo.calculation.properties
{
    internal static class LippedCChannel
    {
        public static double? shear_center_x0(properties_source source)
        {
            beamer.model.crosssection.LippedCChannelCrossSection data = source.lipped_c_channel;

            var b1 = data.thickness;
            var b2 = data.thickness;
            // c runs from the flange tip to the web midline; D is the distance between flange
            // midlines.
            double c = (double)data.flange_width - 0.5 * (double)b2;
            double D = (double)data.totalHeight - (double)b1;

            // The fraction is the shear-centre offset from the web midline, shifted by half a
            // thickness and centroid_x.
            return 3.0 * (double)b1 * c * c / (D * (double)b2 + 6.0 * c * (double)b1) - 0.5 * (double)b2 + source.centroid_x; //https://projects.tdg.uwo.ca/drop/SectionProperties/Help/Channel_Section_with_5_parameters.htm using https://projects.tdg.uwo.ca/drop/MasterCourse/AISI2001/ModTest/section_properties-channel_shear_center_03.pdf for formula
        }
    }
}

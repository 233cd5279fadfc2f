/*
 * Extracts the top and bottom flange length and thickness for I-beams, C-channels and lipped
 * C-channels. They are returned as ((top length, top thickness), (bottom length, bottom
 * thickness)) in plain doubles. Lipped C-channels report the same flange width and thickness for
 * both the top and the bottom.
 */
using jalrofen.drawing;
using ixtaro.numerics;

namespace ixsavo.calculation.properties
{
    static class Flanges
    {
        public static ((double, double), (double, double))? getFlanges(properties_source source)
        {
            var length_top = source.type switch
            {
                "i_beam" => source.i_beam.topSectionLength,
                "c_channel" => source.c_channel.topSectionLength,
                "lipped_c_channel" => source.lipped_c_channel.flange_width,
                _ => (value_with_units?)null
            };
            var thickness_top = source.type switch
            {
                "i_beam" => source.i_beam.topSectionThickness,
                "c_channel" => source.c_channel.topSectionThickness,
                "lipped_c_channel" => source.lipped_c_channel.thickness,
                _ => (value_with_units?)null
            };
            var length_bot = source.type switch
            {
                "i_beam" => source.i_beam.bottomSectionLength,
                "c_channel" => source.c_channel.bottomSectionLength,
                "lipped_c_channel" => source.lipped_c_channel.flange_width,
                _ => (value_with_units?)null
            };
            var thickness_bot = source.type switch
            {
                "i_beam" => source.i_beam.bottomSectionThickness,
                "c_channel" => source.c_channel.bottomSectionThickness,
                "lipped_c_channel" => source.lipped_c_channel.thickness,
                _ => (value_with_units?)null
            };
            // Any other section type leaves all four values null, so the method returns null
            // instead of throwing; callers must handle sections without flanges.
            if (length_top is null || thickness_top is null || length_bot is null || thickness_bot is null) return null;

            var (top_length, top_thickness) = (length_top.Value, thickness_top.Value);
            var (bot_length, bot_thickness) = (length_bot.Value, thickness_bot.Value);

            return (((double)top_length, (double)top_thickness), ((double)bot_length, (double)bot_thickness));

        }

    }

}

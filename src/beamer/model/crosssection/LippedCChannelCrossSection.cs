/*
 * Models a lipped C channel with one shared thickness, a web height, a flange width and a lip
 * length. init sets defaults in the "dimensions" units. getRects describes the web, one flange and
 * one lip, so mirrored parts reuse those same sizes.
 */
using beamer.model.material;
using jalrofen.config;
using ixtaro.numerics;

namespace beamer.model.crosssection
{
    class LippedCChannelCrossSection : CrossSectionModel
    {
        public value_with_units totalHeight, thickness, flange_width, lip_length;

        public override string renderHint => "lipped_c_channel";

        public override void init(LightweightUserUnitsFacade units)
        {
            totalHeight = new value_with_units(1.pure(), units["dimensions"]);
            thickness = new value_with_units(DefaultModelThickness, units["dimensions"]);
            flange_width = new value_with_units(1.pure(), units["dimensions"]);
            lip_length = new value_with_units(0.30.pure(), units["dimensions"]);
        }

        /// <summary>
        /// One entry only, since the web, flange and lip share the same thickness.
        /// </summary>
        public override double[] getThicknesses()
        {
            return new[]
            {
                this.thickness.ValueInDefaultUnits,
            };
        }

        /// <summary>
        /// The order is web (thickness, height), flange (width, thickness), then lip (thickness,
        /// lip length). The defaults give (0.15, 1), (1, 0.15) and (0.15, 0.30).
        /// </summary>
        public override (double x, double y)[] getRects()
        {
            return new (double x, double y)[]
            {
                (thickness.ValueInDefaultUnits, totalHeight.ValueInDefaultUnits), 
                (flange_width.ValueInDefaultUnits, thickness.ValueInDefaultUnits),          
                (thickness.ValueInDefaultUnits, lip_length.ValueInDefaultUnits)
            };
        }

        public override ShapeSelector getCategory()
        {
            return ShapeSelector.sections;
        }
    }
}

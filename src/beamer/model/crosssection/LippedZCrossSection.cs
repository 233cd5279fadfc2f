/*
 * Models a lipped Z section with one shared thickness, a depth, separate top and bottom flange
 * widths, and a lip length. init sets defaults in the "dimensions" units. getRects lists the web,
 * both flanges and one lip extent.
 */
using beamer.model.material;
using jalrofen.config;
using ixtaro.numerics;

namespace beamer.model.crosssection
{
    class LippedZCrossSection : CrossSectionModel
    {
        public value_with_units depth, thickness, top_flange_width, bottom_flange_width, lip_length;

        public override string renderHint => "lipped_z";

        public override void init(LightweightUserUnitsFacade units)
        {
            depth = new value_with_units(1.pure(), units["dimensions"]);
            thickness = new value_with_units(DefaultModelThickness, units["dimensions"]);
            top_flange_width = new value_with_units(0.5.pure(), units["dimensions"]);
            bottom_flange_width = new value_with_units(0.5.pure(), units["dimensions"]);
            lip_length = new value_with_units(0.30.pure(), units["dimensions"]);
        }

        /// <summary>
        /// One entry only, since every part uses the same thickness field.
        /// </summary>
        public override double[] getThicknesses()
        {
            return new[]
            {
                this.thickness.ValueInDefaultUnits,
            };
        }

        /// <summary>
        /// The web is (thickness, depth) and each flange is (width, thickness). Only one lip tuple,
        /// (thickness, lip), is given even though there are two flanges. The defaults give (0.15,
        /// 1), (0.5, 0.15), (0.5, 0.15) and (0.15, 0.30).
        /// </summary>
        public override (double x, double y)[] getRects()
        {
            return new (double x, double y)[]
            {
                (thickness.ValueInDefaultUnits, depth.ValueInDefaultUnits), 
                (top_flange_width.ValueInDefaultUnits, thickness.ValueInDefaultUnits),          
                (bottom_flange_width.ValueInDefaultUnits, thickness.ValueInDefaultUnits),            
                (thickness.ValueInDefaultUnits, lip_length.ValueInDefaultUnits)
            };
        }

        public override ShapeSelector getCategory()
        {
            return ShapeSelector.sections;
        }
    }
}

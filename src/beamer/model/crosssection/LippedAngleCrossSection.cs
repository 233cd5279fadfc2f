/*
 * Models a lipped angle whose legs and lips all share one thickness. init sets leg and lip lengths
 * plus that thickness in the "dimensions" units. getRects turns them into four (x, y) extents.
 */
using beamer.model.material;
using jalrofen.config;
using ixtaro.numerics;

namespace beamer.model.crosssection
{
    class LippedAngleCrossSection : CrossSectionModel
    {
        /// <summary>
        /// A single thickness field serves every part of this shape, unlike the plain angle's
        /// separate leg thicknesses.
        /// </summary>
        public value_with_units horizontal_leg_length, lip_length, vertical_leg_length, thickness;

        public override string renderHint => "lipped_angle";

        public override void init(LightweightUserUnitsFacade units)
        {
            horizontal_leg_length = new value_with_units(0.65.pure(), units["dimensions"]);
            lip_length = new value_with_units(0.30.pure(), units["dimensions"]);
            vertical_leg_length = new value_with_units(1.pure(), units["dimensions"]);
            thickness = new value_with_units(DefaultModelThickness, units["dimensions"]);
        }

        /// <summary>
        /// Only one entry is returned because every part shares the same thickness.
        /// </summary>
        public override double[] getThicknesses()
        {
            return new[]
            {
                this.thickness.ValueInDefaultUnits,
            };
        }

        /// <summary>
        /// The order is horizontal leg, upright lip, vertical leg, flat lip. The lip appears once
        /// as (thickness, lip) and once as (lip, thickness). The defaults give (0.65, 0.15), (0.15,
        /// 0.30), (0.15, 1) and (0.30, 0.15).
        /// </summary>
        public override (double x, double y)[] getRects()
        {
            return new (double x, double y)[]
            {
                (horizontal_leg_length.ValueInDefaultUnits, thickness.ValueInDefaultUnits), 
                (thickness.ValueInDefaultUnits, lip_length.ValueInDefaultUnits),          
                (thickness.ValueInDefaultUnits, vertical_leg_length.ValueInDefaultUnits),            
                (lip_length.ValueInDefaultUnits, thickness.ValueInDefaultUnits)
            };
        }

        public override ShapeSelector getCategory()
        {
            return ShapeSelector.sections;
        }
    }
}

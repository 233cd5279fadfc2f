/*
 * Models an L-shaped section as two legs, each with its own length and thickness held as values
 * with units. init fills defaults in the user's "dimensions" units. getThicknesses and getRects
 * then read those fields converted to default units, so init has to run before either is called if
 * the defaults are wanted.
 */
using beamer.model.material;
using jalrofen.config;
using ixtaro.numerics;

namespace beamer.model.crosssection
{
    class AngleCrossSection : CrossSectionModel, HasRootRadius, HasToeRadius
    {
        public value_with_units horizontalLegLength;
        public value_with_units horizontalLegThickness;
        public value_with_units verticalLegLength;
        public value_with_units verticalLegThickness;

        public override string renderHint => "angle";

        public value_with_units? root_radius { get; set; }
        public value_with_units? toe_radius { get; set; }

        public override void init(LightweightUserUnitsFacade units)
        {
            horizontalLegLength = new value_with_units(0.65.pure(), units["dimensions"]);
            horizontalLegThickness = new value_with_units(DefaultModelThickness, units["dimensions"]);

            verticalLegLength = new value_with_units(1.pure(), units["dimensions"]);
            verticalLegThickness = new value_with_units(DefaultModelThickness, units["dimensions"]);
        }

        /// <summary>
        /// The thicknesses are ordered horizontal leg first, then vertical leg.
        /// </summary>
        public override double[] getThicknesses()
        {
            return new[]
            {
                horizontalLegThickness.ValueInDefaultUnits,
                verticalLegThickness.ValueInDefaultUnits
            };
        }

        /// <summary>
        /// Each tuple is (x extent, y extent). The horizontal leg is (length, thickness) and the
        /// vertical leg is (thickness, length), so the defaults give (0.65, 0.15) and (0.15, 1) in
        /// the dimension units.
        /// </summary>
        public override (double x, double y)[] getRects()
        {
            return new (double x, double y)[]
            {
                (horizontalLegLength.ValueInDefaultUnits, horizontalLegThickness.ValueInDefaultUnits),
                (verticalLegThickness.ValueInDefaultUnits, verticalLegLength.ValueInDefaultUnits)
            };
        }

        public override ShapeSelector getCategory()
        {
            return ShapeSelector.sections;
        }
    }
}

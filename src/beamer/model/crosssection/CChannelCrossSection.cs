/*
 * Models a C channel as a web plus a top and a bottom flange, each with a length and a thickness.
 * init sets the defaults in the user's "dimensions" units. getThicknesses and getRects convert the
 * fields to default units when they are called, so any edit made through the public fields shows
 * up on the next call. The root radius, toe radius and flange slope are optional and stay unset
 * after init.
 */
using beamer.model.material;
using jalrofen.config;
using ixtaro.numerics;

namespace beamer.model.crosssection
{
    class CChannelCrossSection : CrossSectionModel, HasTaperedFlange, HasRootRadius, HasToeRadius
    {
        public value_with_units totalHeight;
        public value_with_units middleSectionThickness;
        public value_with_units topSectionLength;
        public value_with_units topSectionThickness;
        public value_with_units bottomSectionLength;
        public value_with_units bottomSectionThickness;

        public override string renderHint => "c_channel";
        public value_with_units? root_radius { get; set; }

        public value_with_units? toe_radius { get; set; }

        /// <summary>
        /// Nullable slope for the tapered-flange variant. Nothing in this class reads it or sets
        /// it.
        /// </summary>
        public double? flangeSlope { get; set; }

        /// <summary>
        /// Only the six required dimensions are filled here; root_radius, toe_radius and
        /// flangeSlope keep whatever value they already had.
        /// </summary>
        public override void init(LightweightUserUnitsFacade units)
        {
            totalHeight = new value_with_units(1.pure(), units["dimensions"]);

            middleSectionThickness = new value_with_units(DefaultModelThickness, units["dimensions"]);

            topSectionLength = new value_with_units(1.pure(), units["dimensions"]);
            topSectionThickness = new value_with_units(DefaultModelThickness, units["dimensions"]);

            bottomSectionLength = new value_with_units(1.pure(), units["dimensions"]);
            bottomSectionThickness = new value_with_units(DefaultModelThickness, units["dimensions"]);

        }

        /// <summary>
        /// The web comes first, then the top flange, then the bottom flange, matching the order
        /// getRects uses.
        /// </summary>
        public override double[] getThicknesses()
        {
            return new[]
            {
                middleSectionThickness.ValueInDefaultUnits,
                topSectionThickness.ValueInDefaultUnits,
                bottomSectionThickness.ValueInDefaultUnits
            };
        }

        /// <summary>
        /// The web is stored as (thickness, height) because it stands upright, and the flanges as
        /// (length, thickness). The defaults give (0.15, 1), (1, 0.15) and (1, 0.15).
        /// </summary>
        public override (double x, double y)[] getRects()
        {
            return new (double x, double y)[]
            {
                (middleSectionThickness.ValueInDefaultUnits, totalHeight.ValueInDefaultUnits),
                (topSectionLength.ValueInDefaultUnits, topSectionThickness.ValueInDefaultUnits),
                (bottomSectionLength.ValueInDefaultUnits, bottomSectionThickness.ValueInDefaultUnits)
            };
        }

        public override ShapeSelector getCategory()
        {
            return ShapeSelector.sections;
        }
    }
}

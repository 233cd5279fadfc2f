/*
 * Models a solid rectangle by height and width, both defaulting to 1 in the "dimensions" units. It
 * falls in the bars category rather than the sections category.
 */
using beamer.model.material;
using jalrofen.config;
using ixtaro.numerics;

namespace beamer.model.crosssection
{
    class RectangularSolidCrossSection : CrossSectionModel
    {
        public value_with_units height, width;

        public override string renderHint => "rectangular_solid";

        public override void init(LightweightUserUnitsFacade units)
        {
            // Built with the withUnitsOf extension rather than the value_with_units constructor
            // the other shapes use.
            height = 1.0.withUnitsOf(units["dimensions"]);
            width = 1.0.withUnitsOf(units["dimensions"]);
        }

        /// <summary>
        /// For a solid bar the full height and the full width stand in as its thicknesses.
        /// </summary>
        public override double[] getThicknesses()
        {
            return new[]
            {
                height.ValueInDefaultUnits,
                width.ValueInDefaultUnits
            };
        }

        public override (double x, double y)[] getRects()
        {
            return new (double x, double y)[]
            {
                (width.ValueInDefaultUnits, height.ValueInDefaultUnits)
            };
        }

        public override ShapeSelector getCategory()
        {
            return ShapeSelector.bars;
        }
    }
}

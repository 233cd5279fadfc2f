/*
 * Models a solid round bar by one diameter, defaulting to 1 in the "dimensions" units. It is in
 * the bars category.
 */
using beamer.model.material;
using jalrofen.config;
using ixtaro.numerics;

namespace beamer.model.crosssection
{
    class RoundSolidCrossSection : CrossSectionModel
    {
        public value_with_units diameter;

        public override string renderHint => "round_solid";

        public override void init(LightweightUserUnitsFacade units)
        {
            diameter = new value_with_units(1.pure(), units["dimensions"]);
        }

        /// <summary>
        /// The whole diameter is reported as the thickness, because the bar has no hollow.
        /// </summary>
        public override double[] getThicknesses()
        {
            return new[]
            {
                diameter.ValueInDefaultUnits
            };
        }

        /// <summary>
        /// This is the bounding square of the circle, diameter by diameter.
        /// </summary>
        public override (double x, double y)[] getRects()
        {
            return new (double x, double y)[]
            {
                (diameter.ValueInDefaultUnits, diameter.ValueInDefaultUnits)
            };
        }

        public override ShapeSelector getCategory()
        {
            return ShapeSelector.bars;
        }
    }
}

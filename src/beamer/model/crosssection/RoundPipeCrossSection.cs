/*
 * Models a round tube by its outer and inner diameters in the "dimensions" units. It reports a
 * single wall thickness derived from the two diameters, and a square bounding extent.
 */
using beamer.model.material;
using jalrofen.config;
using ixtaro.numerics;
using System;

namespace beamer.model.crosssection
{
    class RoundPipeCrossSection : CrossSectionModel
    {
        public value_with_units outerDiameter;
        public value_with_units innerDiameter;
        
        public override string renderHint => "round_pipe";

        public override void init(LightweightUserUnitsFacade units)
        {
            outerDiameter = new value_with_units(1.pure(), units["dimensions"]);

            // A plain double is passed here, where the outer diameter goes through pure().
            innerDiameter = new value_with_units(0.70, units["dimensions"]);
        }

        /// <summary>
        /// Math.Abs keeps the wall positive even if the inner diameter is entered larger than the
        /// outer one. The defaults give |1 − 0.70| / 2 = 0.15.
        /// </summary>
        public override double[] getThicknesses()
        {
            return new[]
            {
                Math.Abs(outerDiameter.ValueInDefaultUnits - innerDiameter.ValueInDefaultUnits) / 2,
                //(difference in diameters)/2
            };
        }

        /// <summary>
        /// This is the bounding square of the outer circle; the hole does not change it.
        /// </summary>
        public override (double x, double y)[] getRects()
        {
            return new (double x, double y)[]
            {
                (outerDiameter.ValueInDefaultUnits, outerDiameter.ValueInDefaultUnits)
            };
        }

        public override ShapeSelector getCategory()
        {
            return ShapeSelector.sections;
        }
    }
}

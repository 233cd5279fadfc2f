/*
 * Models a hollow rectangular tube by its outer height and width and two wall thicknesses. init
 * sets these in the "dimensions" units. The getters describe one vertical wall and one horizontal
 * wall. The optional outer and inner radii are neither set by init nor read by the getters.
 */
using beamer.model.material;
using jalrofen.config;
using ixtaro.numerics;

namespace beamer.model.crosssection
{
    class RectangularPipeCrossSection : CrossSectionModel
    {
        public value_with_units totalHeight;
        public value_with_units totalWidth;
        public value_with_units horizontalWallThickness;
        public value_with_units verticalWallThickness;
        /// <summary>
        /// Nullable corner radii. init leaves them unset, and nothing in this class reads them.
        /// </summary>
        public value_with_units? outer_radius;
        public value_with_units? inner_radius;

        public override string renderHint => "rectangular_pipe";

        public override void init(LightweightUserUnitsFacade units)
        {
            totalHeight = new value_with_units(1.pure(), units["dimensions"]);

            totalWidth = new value_with_units(1.pure(), units["dimensions"]);

            horizontalWallThickness = new value_with_units(DefaultModelThickness, units["dimensions"]);

            verticalWallThickness = new value_with_units(DefaultModelThickness, units["dimensions"]);
        }

        /// <summary>
        /// The order here is horizontal wall, then vertical wall, which is the reverse of the order
        /// getRects uses.
        /// </summary>
        public override double[] getThicknesses()
        {
            return new[]
            {
                horizontalWallThickness.ValueInDefaultUnits,
                verticalWallThickness.ValueInDefaultUnits
            };
        }

        /// <summary>
        /// The vertical wall spans the full height, (thickness, height), and the horizontal wall
        /// spans the full width, (width, thickness). The defaults give (0.15, 1) and (1, 0.15).
        /// </summary>
        public override (double x, double y)[] getRects()
        {
            return new (double x, double y)[]
            {
                (verticalWallThickness.ValueInDefaultUnits, totalHeight.ValueInDefaultUnits),
                (totalWidth.ValueInDefaultUnits, horizontalWallThickness.ValueInDefaultUnits)
            };
        }

        public override ShapeSelector getCategory()
        {
            return ShapeSelector.sections;
        }
    }
}

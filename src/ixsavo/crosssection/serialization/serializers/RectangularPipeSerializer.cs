/*
 * Saves the outer height and width and the two wall thicknesses of a rectangular pipe under named
 * keys and restores each one through the inherited read.
 */
using beamer.model.crosssection;

namespace ixsavo.crosssection.serialization.serializers
{
	internal class RectangularPipeSerializer : CrossSectionSerializer<RectangularPipeCrossSection>
	{
		public override (string, ixtaro.numerics.value_with_units)[] readValues()
		{
			return new[] {
				("total-height", model.totalHeight),
				("total-width", model.totalWidth),
				("vertical-wall-thickness", model.verticalWallThickness),
				("horizontal-wall-thickness", model.horizontalWallThickness),
			};
		}

		public override void setValues(serialized_section source)
		{
			model.totalHeight = read(source, "total-height", 1, 2, direction.vertical);
			model.totalWidth = read(source, "total-width", 2, 3, direction.horizontal);
			// The wall thicknesses pass two extra numeric arguments to read, which the outer
			// height and width calls leave out.
			model.verticalWallThickness = read(source, "vertical-wall-thickness", 1, 3, direction.horizontal, 0, 1);
			model.horizontalWallThickness = read(source, "horizontal-wall-thickness", 3, 1, direction.vertical, 0, 1);
		}
	}
}

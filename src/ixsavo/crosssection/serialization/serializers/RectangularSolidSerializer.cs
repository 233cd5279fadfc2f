/*
 * Saves and restores the height and width of a solid rectangle under the keys total-height and
 * total-width.
 */
using beamer.model.crosssection;

namespace ixsavo.crosssection.serialization.serializers
{
	internal class RectangularSolidSerializer : CrossSectionSerializer<RectangularSolidCrossSection>
	{
		public override (string, ixtaro.numerics.value_with_units)[] readValues()
		{
			return new[] {
				("total-height", model.height),
				("total-width", model.width),
			};
		}

		public override void setValues(serialized_section source)
		{
			// These calls use the same read arguments as the outer size in
			// RectangularPipeSerializer.
			model.height = read(source, "total-height", 1, 2, direction.vertical);
			model.width = read(source, "total-width", 2, 3, direction.horizontal);
		}
	}
}

/*
 * Saves the four lipped-angle dimensions under named keys and restores them through the inherited
 * read. The keys match in both methods so that saved units attach to the right field.
 */
using beamer.model.crosssection;

namespace ixsavo.crosssection.serialization.serializers
{
	internal class LippedAngleSerializer : CrossSectionSerializer<LippedAngleCrossSection>
	{
		public override (string, ixtaro.numerics.value_with_units)[] readValues()
		{
			return new[] {
				("short-leg-length", model.horizontal_leg_length),
				("lip-length", model.lip_length),
				("long-leg-length", model.vertical_leg_length),
				("thickness", model.thickness),
			};
		}

		public override void setValues(serialized_section source)
		{
			model.horizontal_leg_length =
				read(source, "short-leg-length", 0, 1, direction.horizontal);

			model.lip_length =
				read(source, "lip-length", 1, 2, direction.vertical);

			model.vertical_leg_length =
				read(source, "long-leg-length", 0, 9, direction.vertical);

			// A single thickness covers the whole section and is read in the horizontal direction.
			model.thickness =
				read(source, "thickness", 6, 9, direction.horizontal);
		}
	}
}

/*
 * Saves and restores the outer and inner diameter of a round pipe through the inherited read, with
 * one key for each.
 */
using beamer.model.crosssection;

namespace ixsavo.crosssection.serialization.serializers
{
	internal class RoundPipeSerializer : CrossSectionSerializer<RoundPipeCrossSection>
	{
		public override (string, ixtaro.numerics.value_with_units)[] readValues()
		{
			return new[] {
				("outer-diameter", model.outerDiameter),
				("inner-diameter", model.innerDiameter),
			};
		}

		public override void setValues(serialized_section source)
		{
			model.outerDiameter =
				read(source, "outer-diameter", 0, 1, direction.horizontal, 0, 0, 2);

			// This call differs from the outer-diameter call only in the two arguments before the
			// last one.
			model.innerDiameter =
				read(source, "inner-diameter", 0, 1, direction.horizontal, 1, 1, 2);
		}
	}
}

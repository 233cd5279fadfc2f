/*
 * Saves and restores the single diameter of a solid round section under the key diameter, with the
 * same read arguments that RoundPipeSerializer uses for the outer diameter.
 */
using beamer.model.crosssection;

namespace ixsavo.crosssection.serialization.serializers
{
	internal class RoundSolidSerializer : CrossSectionSerializer<RoundSolidCrossSection>
	{
		public override (string, ixtaro.numerics.value_with_units)[] readValues()
		{
			return new[] {
				("diameter", model.diameter),
			};
		}

		public override void setValues(serialized_section source)
		{
			model.diameter = read(source, "diameter", 0, 1, direction.horizontal, 0, 0, 2);
		}
	}
}

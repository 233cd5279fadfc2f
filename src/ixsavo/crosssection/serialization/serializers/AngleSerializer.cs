/*
 * Pairs the four angle dimensions with names for saving and sets them back on load through the
 * inherited read. Each key in readValues has to match the key passed to read, because saved unit
 * hints are found by that key.
 */
using beamer.model.crosssection;

namespace ixsavo.crosssection.serialization.serializers
{
	internal class AngleSerializer : CrossSectionSerializer<AngleCrossSection>
	{
		public override (string, ixtaro.numerics.value_with_units)[] readValues()
		{
			return new[] {
				("short-leg-length", model.horizontalLegLength),
				("short-leg-thickness", model.horizontalLegThickness),
				("long-leg-length", model.verticalLegLength),
				("long-leg-thickness", model.verticalLegThickness),
			};
		}

		public override void setValues(serialized_section source)
		{
			// The short-leg keys carry the horizontal leg and the long-leg keys carry the vertical
			// leg.
			model.horizontalLegLength =
				read(source, "short-leg-length", 0, 1, direction.horizontal);

			model.horizontalLegThickness =
				read(source, "short-leg-thickness", 1, 2, direction.vertical);

			model.verticalLegLength =
				read(source, "long-leg-length", 0, 5, direction.vertical);

			model.verticalLegThickness =
				read(source, "long-leg-thickness", 4, 5, direction.horizontal);
		}
	}
}

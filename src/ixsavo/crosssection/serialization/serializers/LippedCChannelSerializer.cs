/*
 * Saves height, thickness, flange width and lip length of a lipped C-channel under named keys and
 * restores them through the inherited read, using the same keys.
 */
using beamer.model.crosssection;

namespace ixsavo.crosssection.serialization.serializers
{
	internal class LippedCChannelSerializer : CrossSectionSerializer<LippedCChannelCrossSection>
	{
		public override (string, ixtaro.numerics.value_with_units)[] readValues()
		{
			return new[] {
				("total-height", model.totalHeight),
				("thickness", model.thickness),
				("flange-width", model.flange_width),
				("lip-length", model.lip_length),
			};
		}

		public override void setValues(serialized_section source)
		{
			model.totalHeight =
				read(source, "total-height", 0, 11, direction.vertical);

			// Thickness is read with the same numeric arguments and direction as in
			// LippedZSerializer.
			model.thickness =
				read(source, "thickness", 11, 6, direction.horizontal);

			model.flange_width =
				read(source, "flange-width", 0, 1, direction.horizontal);

			model.lip_length =
				read(source, "lip-length", 1, 2, direction.vertical);
		}
	}
}

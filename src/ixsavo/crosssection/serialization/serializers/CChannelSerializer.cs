/*
 * Pairs each of the six C-channel dimensions with a key for saving and fills them on load through
 * the inherited read. The keys must be identical in both methods, because saved unit hints are
 * looked up by them.
 */
using beamer.model.crosssection;

namespace ixsavo.crosssection.serialization.serializers
{
	internal class CChannelSerializer : CrossSectionSerializer<CChannelCrossSection>
	{
		public override (string, ixtaro.numerics.value_with_units)[] readValues()
		{
			return new[] {
				("total-height", model.totalHeight),
				("middle-section-thickness", model.middleSectionThickness),
				("top-section-thickness", model.topSectionThickness),
				("top-section-length", model.topSectionLength),
				("bottom-section-thickness", model.bottomSectionThickness),
				("bottom-section-length", model.bottomSectionLength),
			};
		}

		public override void setValues(serialized_section source)
		{
			// Each call passes the key, two numeric arguments and the direction of the dimension.
			// The top and bottom thicknesses use the vertical direction, while the middle-section
			// thickness uses the horizontal one.
			model.totalHeight =
				read(source, "total-height", 0, 7, direction.vertical);

			model.middleSectionThickness =
				read(source, "middle-section-thickness", 7, 4, direction.horizontal);

			model.topSectionThickness =
				read(source, "top-section-thickness", 0, 3, direction.vertical);

			model.topSectionLength =
				read(source, "top-section-length", 0, 1, direction.horizontal);

			model.bottomSectionThickness =
				read(source, "bottom-section-thickness", 5, 6, direction.vertical);

			model.bottomSectionLength =
				read(source, "bottom-section-length", 6, 7, direction.horizontal);
		}
	}
}

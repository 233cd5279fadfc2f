/*
 * Saves the five lipped-Z dimensions under named keys and restores them through the inherited
 * read. The saved unit hints are matched back by those keys.
 */
using beamer.model.crosssection;

namespace ixsavo.crosssection.serialization.serializers
{
	internal class LippedZSerializer : CrossSectionSerializer<LippedZCrossSection>
	{
		public override (string, ixtaro.numerics.value_with_units)[] readValues()
		{
			return new[] {
				("total-height", model.depth),
				("thickness", model.thickness),
				("top-flange-width", model.top_flange_width),
				("bottom-flange-width", model.bottom_flange_width),
				("lip-length", model.lip_length),
			};
		}

		public override void setValues(serialized_section source)
		{
			// The depth field is stored under the key total-height, and that key must stay the
			// same in readValues and here.
			model.depth =
				read(source, "total-height", 0, 7, direction.vertical);

			model.thickness =
				read(source, "thickness", 11, 6, direction.horizontal);

			model.top_flange_width =
				read(source, "top-flange-width", 0, 1, direction.horizontal);

			model.bottom_flange_width =
				read(source, "bottom-flange-width", 6, 7, direction.horizontal);

			model.lip_length =
				read(source, "lip-length", 1, 2, direction.vertical);
		}
	}
}

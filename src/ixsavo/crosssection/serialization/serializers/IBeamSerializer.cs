/*
 * Pairs the six I-beam dimensions with keys for saving and restores them on load through the
 * inherited read. The keys in readValues and setValues must stay identical so that saved unit
 * hints find their dimension again.
 */
using beamer.model.crosssection;

namespace ixsavo.crosssection.serialization.serializers
{
	internal class IBeamSerializer : CrossSectionSerializer<IBeamCrossSection>
	{
		public override (string, ixtaro.numerics.value_with_units)[] readValues()
		{
			return new[] {
				("total-height", model.totalHeight),
				("middle-section-thickness", model.middleSectionThickness),
				("top-section-length", model.topSectionLength),
				("top-section-thickness", model.topSectionThickness),
				("bottom-section-length", model.bottomSectionLength),
				("bottom-section-thickness", model.bottomSectionThickness),
			};
		}

		public override void setValues(serialized_section source)
		{
			model.totalHeight =
				read(source, "total-height", 0, 7, direction.vertical);

			// Middle-section thickness is the only thickness read horizontally here. The flange
			// thicknesses are read vertically and the flange lengths horizontally.
			model.middleSectionThickness =
				read(source, "middle-section-thickness", 4, 9, direction.horizontal);

			model.topSectionLength =
				read(source, "top-section-length", 0, 1, direction.horizontal);

			model.topSectionThickness =
				read(source, "top-section-thickness", 1, 2, direction.vertical);

			model.bottomSectionLength =
				read(source, "bottom-section-length", 6, 7, direction.horizontal);

			model.bottomSectionThickness =
				read(source, "bottom-section-thickness", 5, 6, direction.vertical);
		}
	}
}

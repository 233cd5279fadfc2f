/*
 * Maps a T-beam cross-section's four dimensions to and from named serialized values. readValues
 * lists each dimension under its key, and setValues reads the same four keys back into the model.
 */
using beamer.model.crosssection;
using ixtaro.numerics;

namespace ixsavo.crosssection.serialization.serializers;

internal class TBeamSerializer : CrossSectionSerializer<TBeamCrossSection>
{
    public override (string, value_with_units)[] readValues() {
        return new[] {
            ("total-height", model.totalHeight),
            ("middle-section-thickness", model.middleSectionThickness),
            ("top-section-length", model.topSectionLength),
            ("top-section-thickness", model.topSectionThickness)
        };
    }

    public override void setValues(serialized_section source) {
        // These key strings must match those in readValues for a save and load round trip to
        // restore every dimension.
        model.totalHeight = read(source, "total-height", 1, 4, direction.vertical, 0, 0);
        model.middleSectionThickness = read(source, "middle-section-thickness", 4, 5, direction.horizontal, 0, 0);
        model.topSectionLength = read(source, "top-section-length", 0, 1, direction.horizontal, 0, 0);
        model.topSectionThickness = read(source, "top-section-thickness", 0, 7, direction.vertical, 0, 0);
    }
}

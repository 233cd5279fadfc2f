/*
 * Turns one table row into a ShapeInfo when its section type is supported, keeping the row as
 * source data along with its standards and the selected string columns.
 */
using System.Collections.Generic;
using System.Linq;
using beamer.model.db;
using beamer.model.shape;
using jalrofen.util.collections;

namespace beamer.db;

internal class SectionInfoParsingService {
    private readonly HashSet<string> supportedTypes = new[] {
        "i_beam",
        "c_channel", "lipped_c_channel",
        "angle", "lipped_angle",
        "t_beam",
        "round_solid", "round_pipe",
        "rectangular_solid", "rectangular_pipe",
        "lipped_z"
    }.ToHashSet();

    public ShapeInfo parse(Row row, TableColumnInfo<string>[] stringColumns) {
        var sectionType = row.getString(shape_property_key.type);
        jalrofen.system.Conditions.assert.notNull(sectionType, "Expected not null", "sips-p-20");

        // Unsupported types give null instead of a record, so callers must skip null results.
        if (!supportedTypes.Contains(sectionType)) return null;

        // A pipe-separated standard cell such as "EN | ASTM" becomes ["EN", "ASTM"]; a missing
        // cell becomes a single empty string.
        var standards = (row.getOrDefault("standard") ?? "")
            .Split('|')
            .map(a => a.Trim())
            .toArray();
        var stringValues = stringColumns
            .map(info => {
                // Every column passed in must be an enabled, non-system string column; its stored
                // value may be null when the row lacks that column.
                jalrofen.system.Conditions.assert.isTrue(
                    info is { isString: true, isDisabled: false, isSystem: false }
                );
                var value = row.getOrDefault(info.key);
                return (info.key, value);
            })
            .toDictionary();

        return new ShapeInfo {
            sectionType = sectionType,
            sourceData = row,
            standards = standards,
            stringValues = stringValues
        };
    }
}

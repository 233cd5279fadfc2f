/*
 * Picks a default material record for a shape from its material category. Steel goes through
 * findDefault, which takes the first matching row of a country, shape and tag table, then looks up
 * that code in MaterialInfoDatabase. It falls back to A36 when no row or record matches. Wood and
 * aluminum map to fixed records, wood preferring a record fetched by id. isADefault asks whether a
 * steel record's standard and grade occur anywhere in the table.
 */
using System.Linq;
using beamer.model.material;
using beamer.model.shape;
using jalrofen.system;
using jalrofen.util.collections;

namespace beamer.material;

/// <summary>
/// Choose standards based on current regulations. If two exist, e.g. east/west, then east. These
/// values prefer HSS pipe over standard pipe. Also wood choices are dependent on the geometry, but
/// not currently chosen based on geometry.
/// </summary>
internal static class ShapeToDefaultMaterial
{
    /// <summary>
    /// A null shape or tag matches anything, and the first matching row wins, so order counts: a
    /// W-tagged shape whose standards hold both us and eu gets A992, not S355.
    /// </summary>
    private static readonly (string country, string? shape, string? tag, string standard, string? grade)[] defaults = {
        ("us", "i_beam", "W", "A992", null),
        ("us", "i_beam", "M", "A572", "Gr 50"),
        ("us", "i_beam", "S", "A572", "Gr 50"),
        ("us", "i_beam", "HP", "A572", "Gr 50"),
        ("us", "c_channel", "C", "A992", null),
        ("us", "c_channel", "MC", "A992", null),
        ("us", "t_beam", "WT", "A992", null),
        ("us", "t_beam", "MT", "A572", "Gr 50"),
        ("us", "t_beam", "ST", "A572", "Gr 50"),
        ("us", "angle", "equal", "A572", "Gr 50"),
        ("us", "angle", "unequal", "A572", "Gr 50"),
        ("us", "rectangular_pipe", "HSS", "A500", "Gr C"),
        ("us", "round_pipe", "HSS", "A500", "Gr C"),
        ("us", "round_pipe", "PIPE", "A53", "Gr B"),
        ("eu", null, null, "S355", null),
        ("in", null, null, "E250", null),
        ("jp", null, null, "SS400", null),
        ("cn", null, null, "Q235", null),
        ("au", null, null, "250", null)
    };

    public static material_db_record getDefaultMaterial(in shape_descriptor shape)
    {
        switch (shape.material)
        {
            case MaterialCategory.Steel:
                // Item1, Item2 and Item3 are country, standard and grade. Example: standards
                // {"jp"} gives ("jp", "SS400", null); if no such record is loaded, A36 is
                // returned.
                return (findDefault(shape) is { } defaultSelector
                    ? MaterialInfoDatabase.maybeGetByCode(defaultSelector.Item1, defaultSelector.Item2, defaultSelector.Item3)
                    : null) ?? MaterialInfoDatabase.A36;
            case MaterialCategory.Wood:
                // The by-id lookup may load from file; only when it yields nothing is the legacy
                // spruce used.
                return
                    MaterialService.maybeGetById("1X0iqMAhT4OTV8uBOoBv4Q") ??
                    MaterialInfoDatabase.LegacyWhiteSpruce;
            case MaterialCategory.Aluminum:
                return MaterialInfoDatabase.WroughtAluminumAlloy6061;
            // Any other category, such as concrete or plastic, ends in the assertion helper
            // instead of returning a record.
            default: return Conditions.assert.thisNeverReturns<material_db_record>("This never happens, seriously.", "istmu-gdm-154");
        }
    }

    private static (string country, string standardCode, string? gradeCode)? findDefault(shape_descriptor shape)
    {
        return defaults.filter(
                a =>
                    shape.standards.Contains(a.country) &&
                    (shape.type == a.shape || a.shape == null) &&
                    (shape.tag == a.tag || a.tag == null)
            )
            .map(
                a => (
                    a.country, a.standard, a.grade
                )
            )
            .first();
    }

    /// <summary>
    /// Gives null for non-steel records. Country is ignored, so a record from any country with
    /// standard A572 and grade Gr 50 counts as a default, while A572 Gr 65 does not.
    /// </summary>
    public static bool? isADefault(material_db_record material)
    {
        return material.category != MaterialCategory.Steel
            ? null
            : defaults
                .filter(a => a.standard == material.standardCode && a.grade == material.gradeCode)
                .any();
    }
}

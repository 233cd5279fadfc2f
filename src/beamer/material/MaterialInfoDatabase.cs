/*
 * Holds every known material record in one shared static array. init must run first: it replaces
 * the array with the built-in country lists plus other materials and decides whether list shows
 * legacy records. add appends further records, and maybeGetByCode searches the whole array
 * whatever the legacy setting. The named accessors read the static source lists directly, so they
 * work even before init.
 */
using System;
using System.Linq;
using beamer.material.data;
using beamer.model.material;
using jalrofen.system;
using jalrofen.util.collections;
using ixsavo.material;

namespace beamer.material;

internal static class MaterialInfoDatabase
{
    /// <summary>
    /// Stays empty until init runs, so lookups made before then find nothing.
    /// </summary>
    internal static material_db_record[] data = Array.Empty<material_db_record>();

    /// <summary>
    /// False until init runs, so list hides legacy records by default; init sets it true only when
    /// isPlus is false.
    /// </summary>
    private static bool includeLegacy;

    public static material_db_record[] list()
    {
        return data.filter((material_db_record a) => includeLegacy || !a.legacy).toArray();
    }

    public static material_db_record? maybeGetByCode(string country, string standardCode, string gradeCode)
    {
        // A null gradeCode matches only records whose grade is also null, so ("eu", "S355", null)
        // finds the ungraded S355 record; SingleOrDefault gives null on no match and throws if two
        // records share the triple.
        return data.filter((material_db_record a) => a.country == country && a.standardCode == standardCode && a.gradeCode == gradeCode)
            .SingleOrDefault();
    }

    /// <summary>
    /// Single throws unless exactly one US record has standard A36.
    /// </summary>
    public static material_db_record A36 => USSteels.baseList.filter((material_db_record a) => a.country == "us" && a.standardCode == "A36").Single();

    public static material_db_record WroughtAluminumAlloy6061 =>
        OtherMaterials.list.filter((material_db_record a) => a.standardCode == "6061-T6").Single();

    public static material_db_record LegacyWhiteSpruce =>
        OtherMaterials.list.filter((material_db_record a) => a.id == "5n4gBWyqSRWnirgpoUNfPA").Single();

    public static void init(bool isPlus)
    {
        includeLegacy = !isPlus;

        // Each call rebuilds the array from the source lists, discarding anything add appended
        // earlier.
        data = USSteels.baseList
            .concat(USSteels.advancedList)
            .concat(EUSteels.list)
            .concat(INSteels.list)
            .concat(CNSteels.list)
            .concat(AUSteels.list)
            .concat(JPSteels.list)
            .concat(OtherMaterials.list)
            .toArray();
    }

    public static void add(material_db_record[] entries)
    {
        // Nothing checks for duplicates; a repeated id or code triple later makes SingleOrDefault
        // throw in the lookups.
        data = data
            .concat(entries)
            .toArray();
    }
}

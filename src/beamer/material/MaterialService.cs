/*
 * Merges material records loaded from files into the shared table and finds records by id, asking
 * the file loader for a single record when the table has none.
 */
using System.Linq;
using beamer.model.material;
using jalrofen.system;
using jalrofen.util.collections;
using ixsavo.material;

namespace beamer.material;

internal static class MaterialService
{
    public static void loadSync()
    {
        MaterialInfoDatabase.add(MaterialFileDbLoader.loadAll(false));
    }

    public static material_db_record? maybeGetById(string id)
    {
        // Searches the table first, so a record already loaded wins over the file copy.
        return MaterialInfoDatabase.data.filter((material_db_record a) => a.id == id).SingleOrDefault() ??
               MaterialFileDbLoader.tryLoadRecord(id);
    }
}

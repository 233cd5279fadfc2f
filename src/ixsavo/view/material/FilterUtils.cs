/*
 * Maps a material category string to a filter by exact, case-sensitive match: "steel" to steel,
 * "wood" or "glulam" to wood, and anything else, including "Steel", to other.
 */
namespace ixsavo.view.material;

using beamer.model.material;

internal static class FilterUtils
{
    public static material_category_filter getCategoryFilter(string materialCategory)
    {
        return materialCategory switch
        {
            "steel" => material_category_filter.steel,
            "wood" or "glulam" => material_category_filter.wood,
            _ => material_category_filter.other,
        };
    }
}

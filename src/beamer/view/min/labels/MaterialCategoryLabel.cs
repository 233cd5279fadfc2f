/*
 * Maps a material category string to a localized name, using the given user context when one is
 * supplied.
 */
using beamer.material;
using jalrofen.app;
using jalrofen.apps.nls;

namespace beamer.view.min.labels
{
    internal static class MaterialCategoryLabel
    {
        public static string toShortCategoryName(string category, user_context? userContext = null)
        {
            var next = MaterialCategory.toNLKey(category);
            // Categories without a localization key pass through unchanged.
            if (next == null)
                return category;

            return userContext.HasValue
                ? NLStrings.Current[next].toLocalized(userContext.Value)
                : NLStrings.Current[next].toLocalized();
        }
    }
}

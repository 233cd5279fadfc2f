/*
 * Localizes a load type by taking the first of its string keys and translating it for the user;
 * with no keys, FirstOrDefault passes null on.
 */
using jalrofen.apps.nls;
using jalrofen.app;
using jalrofen.util.collections;
using ixtaro.strings;
using ixsavo.view.min.config;
using System.Linq;

namespace ixsavo.view.min.labels
{
    static class LoadLabel
    {
        public static string getLoadLabel(this string loadType, user_context userContext)
        {
            return NLStrings.Current.tryKeyToLocalized(LoadViewFactories.loadToStringKeys[loadType].map(a => a.ToString()).FirstOrDefault(), userContext) ;
        }
    }
}

/*
 * Reads a map from label to translations out of a resource file and passes it to the factory's
 * ingestStrings. JSON files already have that shape. YAML files hold translated_string records,
 * which are flattened first.
 */
using System.Collections.Generic;
using jalrofen.apps.min.util;
using jalrofen.localization;
using jalrofen.util;
using jalrofen.util.collections;

namespace jalrofen.nls
{
    internal static class NLLoader
    {
        internal static void readFromFile(AbstractLocalizableStringFactory db, string resourceFile, bool yaml = false)
        {
            // For YAML, inner keys equal to "_" are dropped and only each record's value is kept,
            // so auto and comment are lost.
            Dictionary<string, Dictionary<string, string>> strings = yaml
                ? SystemCollectionsExtensions.toDictionary(
                    SystemCollectionsExtensions.map(
                        ResourceUtils
                            .readFromYamlFile<Dictionary<string, Dictionary<string, translated_string>>>(resourceFile)
                            .toTuples(), a => (a.Item1,
                            SystemCollectionsExtensions.toDictionary(
                                SystemCollectionsExtensions.map(
                                    SystemCollectionsExtensions.filter(a.Item2.toTuples(), _ => _.Item1 != "_"),
                                    _ => (_.Item1, _.Item2.value))))))
                : ResourceUtils.readFromJsonFile<Dictionary<string, Dictionary<string, string>>>(resourceFile);
            db.ingestStrings(strings);
        }
    }
}

/*
 * Produces display text for material database records: an optional localized name, a short country
 * code, and a (name, attributes) designation pair. The designation puts specific identifiers in
 * the name slot and a categorical summary in the attributes. When no specific identifiers exist,
 * the summary moves into the name slot.
 */
using beamer.model.material;
using beamer.model.parser;
using beamer.view.min.labels;
using jalrofen.apps.nls;
using jalrofen.util.collections;
using ixtaro.strings;
using System;
using System.Linq;

namespace ixsavo.view.min.labels
{
    static class MaterialLabel
    {
        public static string maybeNonRedundantName(material_db_record dbMaterial)
        {
            // A name key equal to the category would only repeat it, so when a standard code
            // exists nothing is returned.
            if (dbMaterial.category == dbMaterial.nameKey && dbMaterial.standardCode is not null)
                return null;

            return dbMaterial.nameKey is not null ? NLStrings.Current.tryKeyToLocalized(dbMaterial.nameKey) : null;
        }

        public static string getDisplayCountry(string country)
        {
            // Takes the first two characters in upper case, so a null or one-character country
            // throws.
            return country.Substring(0, 2).ToUpper();
        }

        public static (string name, string attributes) getMaterialDesignation(material_db_record a, jalrofen.app.user_context userContext)
        {
            var categoryLabel = MaterialCategoryLabel.toShortCategoryName(a.category);

            // Species wins over name, and name over the short category name; a key whose lookup
            // gives null falls through to the next.
            var primaryLabel = (a.speciesKey is not null ? nl.strings.tryKeyToLocalized(a.speciesKey, userContext) : null) ??
                                (a.nameKey is not null ? nl.strings.tryKeyToLocalized(a.nameKey, userContext) : null) ??
                                categoryLabel;

            var gradeLabel = a.gradeKey is not null ? nl.strings.tryKeyToLocalized(a.gradeKey, userContext) : null;
            var gradingTypeLabel = a.gradingType is not null ? nl.strings.tryKeyToLocalized(a.gradingType, userContext) : null;
            
            // Null parts are dropped before joining, e.g. standard code "X" and grade code "Y"
            // with no grade key or species give "X - Y".
            string specificNames      = string.Join(" - ", new[] { a.standardCode, gradeLabel, a.gradeCode, a.speciesCombination, }.notNull());
            // distinct keeps a single copy when primary and grading type localize to the same
            // text.
            string categoricalSummary = string.Join(" - ", new[] { primaryLabel, gradingTypeLabel }.notNull().distinct());

            // With no specific identifiers the summary becomes the name and the attributes are
            // null.
            if (string.IsNullOrEmpty(specificNames))
                return (categoricalSummary, null);

            return (specificNames, categoricalSummary);
        }
    }
}

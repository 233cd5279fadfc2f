/*
 * Builds the two display strings for a cross-section: a designation in the preferred unit system,
 * and a comma-separated attribute line. The attribute line holds the localized extra attributes
 * plus the other system's designation. Each system's label comes from combineLabels, which joins a
 * main and an alternate designation.
 */
using beamer.model.db;
using beamer.model.parser;
using beamer.model.shape;
using beamer.view.min.labels;
using jalrofen.apps.nls;
using jalrofen.util.collections;
using jalrofen.utils;
using System.Linq;

namespace ixsavo.view.min.labels
{
    class CrossSectionLabel
    {
        public static (string name, string attributes) label(ShapeInfo model, bool preferMetric)
        {
            string mainLabelSI = combineLabels(model.designationSI, model.designationSIAlt);
            string mainLabelFPS = combineLabels(model.designationFPS, model.designationFPSAlt);

            if (!preferMetric)
            {
                // When imperial is preferred the labels are swapped, so from here mainLabelSI
                // holds the preferred system's label and mainLabelFPS the other one.
                MathUtils.swap(ref mainLabelSI, ref mainLabelFPS);
            }

            // If the preferred system has no designation, the other system's label becomes the
            // name.
            string designationLabel = mainLabelSI ?? mainLabelFPS;

            // The other system's label is added to the attributes only when the preferred label
            // exists; otherwise it is already the name. notNull drops a missing other label.
            var strings = ShapeInfo.additionalDescriptionAttributes(model).map(a => nl.strings / a)
                .Concat((mainLabelSI is not null) ? new[] { mainLabelFPS } : new string[] { })
                .notNull().ToArray();
            string attributesLabel = string.Join(", ", strings);
            return (designationLabel, attributesLabel);
        }

        /// <summary>
        /// Gives null when the main designation is missing or formats to empty, so an alternate is
        /// never shown alone; otherwise "A" and "B" give the formatted A followed by the formatted
        /// B in parentheses.
        /// </summary>
        private static string combineLabels(string a, string b)
        {
            var label = a is not null ? ParsedSectionLabel.formatLabel(a) : null;
            if (string.IsNullOrEmpty(label))
                return null;

            var alt = b is not null ? ParsedSectionLabel.formatLabel(b) : null;
            if (alt is not null)
                return $"{label} ({alt})";
            else
                return label;
        }
    }
}

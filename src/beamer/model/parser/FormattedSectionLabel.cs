/*
 * Splits a section label into leading text, a numeric measure and trailing text, then builds a
 * display string from those parts. The measure may be a decimal, a fraction or a mixed number,
 * optionally chained with x. For "Beam 2 X 4" the prefix is "Beam", the formatted value is "Beam 2
 * x 4" and the root is "2X4".
 */
using System.Text.RegularExpressions;

namespace beamer.model.parser
{
    class ParsedSectionLabel
    {
        public string FormattedValue;
        public string suffix;
        public string root;
        public string prefix;

        public static readonly Regex rootRegex = new Regex("^([^\\d]*)((?:(?:(?:\\d+(?:\\.\\d*)?|(?:\\.\\d*))(?:[-\\s]\\d+/\\d+)?)|(?:\\d+/\\d+))(?:(?:\\s*[xX]\\s*)(?:(?:(?:\\d+(?:\\.\\d*)?|(?:\\.\\d*))(?:[-\\s]\\d+/\\d+)?)|(?:\\d+/\\d+)))*)([^\\d]*|[^\\d/\\-\\.]+[\\d]+)$");

        public static string formatLabel(string label)
        {
            return parse(label).FormattedValue;
        }

        public static ParsedSectionLabel parse(string label)
        {
            var maybeRootMatch = rootRegex.Match(label);
            // On no match, the whole label becomes root and is returned unchanged as
            // FormattedValue.
            if (!maybeRootMatch.Success)
            {
                return new ParsedSectionLabel
                {
                    FormattedValue = label,
                    prefix = "",
                    root = label,
                    suffix = ""
                };
            }

            // Groups can carry surrounding whitespace, so each part is trimmed before reuse.
            var frontMatter = maybeRootMatch.Groups[1].Value.Trim();
            var measures = maybeRootMatch.Groups[2].Value.Trim();
            var endMatter = maybeRootMatch.Groups[3].Value.Trim();

            // Joining spaces are added only around non-empty parts, so no stray spaces appear at
            // either end.
            var separatorAfterFontMatter = frontMatter != "" ? frontMatter + " " : "";
            var legacyEndMatter = endMatter != "" ? " " + endMatter : "";
            return new ParsedSectionLabel
            {
                FormattedValue = separatorAfterFontMatter + measures.Replace("X", "x").Replace("  ", " ") + legacyEndMatter,
                prefix = frontMatter,
                root = measures.Replace(" ", ""),
                suffix = endMatter
            };
        }
    }
}

/*
 * Turns the text cells of one library table row into strings or numbers with units. NumberParser
 * reads plain numbers or mixed fractions. Row maps a column key to one or more (column info, cell
 * index) pairs, tries them in order, and skips dashes and blanks. Numeric reads skip disabled or
 * string columns, attach the column's units and multiply by any adjustment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using beamer.model.db;
using jalrofen.util;
using jalrofen.util.collections;
using ixtaro.numerics;

namespace beamer.model.shape
{
    static class NumberParser
    {
        /// <summary>
        /// Matches an optional whole part and a simple fraction; for "1 3/4", group 1 is "1 ",
        /// group 2 is "3" and group 3 is "4".
        /// </summary>
        static Regex fraction = new Regex("^(\\d+\\s+)?(\\d+)\\/(\\d+)$");

        public static double? parse(string src)
        {
            // Plain numbers are tried first with the invariant culture, so "2.5" parses the same
            // whatever the device locale.
            if (
                double.TryParse(
                    src,
                    System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out var n)
            )
            {
                return n;
            }

            var match = fraction.Match(src);
            if (!match.Success)
            {
                return null;
            }

            var wholeNumberGroup = match.Groups[1];
            var numerator = match.Groups[2];
            var denominator = match.Groups[3];

            var wholeNumber = wholeNumberGroup.Success ? int.Parse(wholeNumberGroup.Value) : 0;
            var num = numerator.Success ? int.Parse(numerator.Value) : 0;
            var den = denominator.Success ? int.Parse(denominator.Value) : 0;

            // The cast avoids integer division; "1 3/4" gives 1 + 3 / 4.0 = 1.75.
            return wholeNumber + num / (double)den;
        }
    }

    class Row
    {
        /// <summary>
        /// One key can map to several columns, and their order decides which cell wins.
        /// </summary>
        public readonly Dictionary<string, (TableColumnInfo<string>, int)[]> columnIndex;
        private readonly string[] cells;

        public Row(Dictionary<string, (TableColumnInfo<string>, int)[]> columnIndex, string[] cells)
        {
            this.columnIndex = columnIndex;
            this.cells = cells;
        }

        public string? getOrDefault(string key)
        {
            if (!columnIndex.TryGetValue(key, out var indices))
            {
                return null;
            }

            // Returns the first cell among the mapped columns that is not empty, or null when all
            // are empty or the key is unknown.
            return indices.map(index => this.cells[index.Item2]).filter(a => !isEmptyValue(a)).FirstOrDefault();
        }

        public value_with_units? tryGetValue(int index, unit_info units)
        {
            var lazyFieldSrc = cells[index];
            if (isEmptyValue(lazyFieldSrc))
            {
                return null;
            }

            var parsedValue = NumberParser.parse(lazyFieldSrc);
            if (parsedValue == null)
            {
                return null;
            }

            return new value_with_units(parsedValue.Value, units);
        }

        internal string? getString(shape_property_key col) => getOrDefault(col.ToString());

        internal value_with_units? tryGetValueForProperty(shape_property_key col) =>
            getLazyValueForProperty(col.ToString());

        /// <summary>
        /// Each mapped column goes through the lambda below, and the first result is returned.
        /// </summary>
        internal value_with_units? getLazyValueForProperty(string col)
        {
			if (!columnIndex.TryGetValue(col, out var indices))
			{
				return null;
			}

			return indices.flatMap(a =>
			{
				if (a.Item1.isDisabled || a.Item1.isString)
				{
					return default(value_with_units?);
				}

				// Non-string columns are expected to carry units, so `units` is dereferenced
				// without a check.
				var maybeLazyValue = tryGetValue(a.Item2, a.Item1.units!.Value);
				if (maybeLazyValue == null)
				{
					return null;
				}

				// For example, cell "2" with adjustment 10 becomes 20 in the same units.
				var adjustedValue = a.Item1.adjustment == null
					? maybeLazyValue.Value
					: maybeLazyValue.Value.CopyWithValueOf(maybeLazyValue.Value.value * a.Item1.adjustment!.Value);
				return adjustedValue;
			})
				.first();
        }

        /// <summary>
        /// An en dash, a hyphen, null or whitespace all count as a missing value.
        /// </summary>
        static bool isEmptyValue(string src) => src == "–" || src == "-" || string.IsNullOrWhiteSpace(src);
    }
}

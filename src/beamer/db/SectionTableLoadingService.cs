/*
 * Reads a CSV section table and turns each data row into a ShapeInfo for the caller. The header
 * row is parsed first: each header cell is a column name followed by optional bracketed arguments,
 * which can be a numeric adjustment factor, a unit or "disabled". Each later row is then wrapped
 * in a Row that looks up its cells by column key, and passed to sectionInfoParsingService. Only
 * non-null results reach the consumer. The header callback has to run before any row callback,
 * because it fills the shared columnIndex and stringColumns, and sectionInfoParsingService must be
 * assigned before parseFile is called.
 */
using beamer.model.db;
using beamer.model.shape;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.util.logging;
using ixtaro.numerics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using static jalrofen.system.Conditions;

namespace beamer.db {
	class SectionTableLoadingService {
		public SectionInfoParsingService sectionInfoParsingService;

		public void parseFile(Func<string> getNextLine, Action<ShapeInfo> consumeEntry) {
			// Maps each key to every enabled column with that key and its cell position, so one
			// key may appear several times, for example with different units.
			Dictionary<string, (TableColumnInfo<string> col, int index)[]>? columnIndex = null;
			TableColumnInfo<string>[]? stringColumns = null;
			new CsvReader().process(getNextLine, (cells) => {
				var parsedColumns = processFirstLine(cells);
				columnIndex = parsedColumns.Select((info, index) => (info, index))
					.Where(a => !a.info.isDisabled)
					.Select(a => (a.info.key, (a.info, a.index)))
					.GroupBy(a => a.key)
					.Select(a => (a.Key, a.Select(__ => __.Item2).ToArray()))
					.toDictionary();
				stringColumns = parsedColumns.Where(a => a.isString && !a.isDisabled && !a.isSystem).ToArray();
			}, (cells, index) => {
				var entry = sectionInfoParsingService.parse(new Row(columnIndex!, cells), stringColumns!);
				if( entry != null) {
					consumeEntry(entry);
				}
			});
		}

		List<TableColumnInfo<string>> processFirstLine((string name, int index)[] cells) {
			var ret = cells.Select(c => parseColumn(c.name, c.index)).ToList();
			// Repeats are counted per key-and-unit pair and only produce a warning; the repeated
			// columns are all kept.
			ret.Where(a => !a.isDisabled).Select(a => a.key + " " + a.units?.nameId).group().Select(a => (a.Item1, a.Item2.Count())).Where(a => a.Item2 > 1).forEach(a => {
				Logger.warn($"Column '{a.Item1}' is present and enabled {a.Item2} times.");
			});
			return ret;
		}

		public TableColumnInfo<string> parseColumn(string cellName, int cellIndex) {
			parseColumnHeader(cellName, out var columnName, out var arguments);

			var columnInfo = PropertyToColumnMappingService.instance.maybeGetPropertyInfoForColumn(columnName);
			// The mapping's own measurement type comes first, then its unit type's; unmapped
			// columns have no expected type, so any unit is accepted.
			MeasurementType? expectedType = (columnInfo?.measurementType) ?? (columnInfo?.unitType?.measurementType) ?? null;
			double? adjustmentFactor = null;
			unit_info? units = null;
			bool? disabled = null;

			// Each argument is tried as a number, then as a unit, then as the disabled flag, so
			// anything numeric always becomes the factor. Each kind may appear only once.
			var queue = new Queue<string>(arguments);
			while(queue.Count > 0) {
				var arg = queue.Dequeue();
				if(tryParseAdjustmentFactor(arg, out var factor)) {
					assert.isNotSet(adjustmentFactor, "Nullable value is set.", "stls-pfl-1");
					adjustmentFactor = factor;
				} else if(tryParseUnitInfo(arg, out var unitInfo)) {
					assert.isNotSet(units, "Nullable value is set.", "stls-pfl-2");
					units = unitInfo;
					if(expectedType != null)
						assert.equals(expectedType, unitInfo?.measurementType, $"Column {columnName} units type {unitInfo?.measurementType} does not match expected type {expectedType}", 0, "stls-pfl-3");
				} else if(tryParseDisabledFlag(arg, out var shouldDisable)) {
					assert.isNotSet(disabled, "Nullable value is set.", "stls-pfl-2");
					disabled = shouldDisable;
				} else
					assert.thisNeverHappens("Invalid column argument: " + arg, "stls-pfl-4");
			}

			return new(){
				key = columnName,
				units = units ?? columnInfo?.unitType ?? DimensionlessUnits.Dimensionless.key,
				adjustment = adjustmentFactor,
				isDisabled = disabled ?? ((columnInfo?.isDisabled == true)),
				isString = columnInfo?.isString == true,
				isSystem = columnInfo?.isSystem == true,
			};
		}

		/// <summary>
		/// For "Depth [2.5] [disabled]" this gives "Depth" and ["2.5", "disabled"]; text outside
		/// the brackets after the name is dropped.
		/// </summary>
		private void parseColumnHeader(string src, out string columnName, out List<string> arguments) {
			src = src.Trim();
			if(src.Contains("[")) {
				var ii = src.IndexOf('[');
				columnName = src.Substring(0, ii).Trim();
				assert.isFalse(columnName.Contains("]"), "Expected false", "stls-pct-1");
				src = src.Substring(ii).Trim();
			} else {
				columnName = src;
			}

			arguments = new List<string>();
			while(src.Contains("[")) {
				int ii = src.IndexOf('[');
				int jj = src.IndexOf(']');
				assert.isTrue(ii < jj, "Expected true", 0, "stls-pct-2");
				var c = src.Substring(ii + 1, jj - ii - 1).Trim();
				src = src.Substring(jj + 1).Trim();
				arguments.Add(c);
			}
		}

		private bool tryParseAdjustmentFactor(string arg, out double factor) {
			// The invariant culture makes "2.5" parse the same under any locale, and Float allows
			// exponents.
			return double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out factor);
		}

		private bool tryParseUnitInfo(string arg, out unit_info? unitInfo) {
			unitInfo = Units.maybeFindUnits(arg);
			return unitInfo.HasValue;
		}

		private bool tryParseDisabledFlag(string arg, out bool? disabled) {
			// The match is exact and case-sensitive.
			if(arg == "disabled") {
				disabled = true;
				return true;
			} else {
				disabled = null;
				return false;
			}
		}
	}
}

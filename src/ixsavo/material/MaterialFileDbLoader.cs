/*
 * Loads material records from packaged assets and turns them into the model objects the rest of
 * the program reads. Every file under the materials directory is read either as a compressed
 * binary DAO array or as UTF-8 JSON, and the arrays from all files are joined. A single record can
 * also be loaded by id from the per-record directory. Each DAO passes through one field-by-field
 * transform, which also parses an embedded CSV of extreme fibre stresses into span and depth
 * tables in psi and inches.
 */
using System.Collections.Generic;
using System.Text;
using beamer.model.material;
using jalrofen.util;
using jalrofen.util.collections;
using System;
using beamer.db;
using jalrofen.system;
using System.Globalization;
using ixtaro.numerics;
using static ixtaro.numerics.PressureUnits;
using static ixtaro.numerics.LengthUnits;

namespace ixsavo.material
{
    static class MaterialFileDbLoader
    {
        private const string dbDir = "db/materials";
        private const string recordDir = "db/material";

        /// <summary>
        /// The flag applies to every file in the directory, so compressed and JSON files can't be
        /// mixed in one load. flatMap joins the per-file arrays into one list.
        /// </summary>
        private static material_db_record_dao[] loadFiles(bool isCompressed)
        {
            return ISInstance.current
            .listAssets(dbDir)
            .map(FileSystem.getPathFilename)
            .flatMap(fname =>
            {

                if (isCompressed)
                {
                    return DbFileUtils.tryLoadFromFile<material_db_record_dao[]>($"db/materials/{fname}");
                }
                else
                {

                    using (var stream = ISInstance.current.OpenAssetFileStream($"db/materials/{fname}"))
                    using (var reader = new System.IO.StreamReader(stream, Encoding.UTF8))
                        return JsonUtils.deserialize<material_db_record_dao[]>(reader.ReadToEnd());
                }
            })
            .toArray();
        }

        public static material_db_record[] loadAll(bool isCompressed = true)
        {
            return loadFiles(isCompressed).map(transform).toArray();
        }
        /// <summary>
        /// Returns null when the binary file can't be loaded, instead of throwing.
        /// </summary>
        public static material_db_record tryLoadRecord(string id)
        {
            var dao = DbFileUtils.tryLoadFromFile<material_db_record_dao>($"{recordDir}/{id}.bin");
            if (dao == null) return null;
            return transform(dao);
        }

        /// <summary>
        /// Tuple members are cast to value_with_units. A null source array or range stays null, and
        /// the CSV is parsed only when it is present.
        /// </summary>
        private static material_db_record transform(material_db_record_dao a) => new material_db_record
        {
            id = a.id,
            country = a.country,
            standardCode = a.standardCode,
            reference = a.reference,
            nameKey = a.nameKey,

            speciesKey = a.speciesKey,
            speciesCombination = a.speciesCombination,
            category = a.category,
            gradingType = a.gradingType,
            gradeKey = a.gradeKey,
            gradeCode = a.gradeCode,

            elasticModulus = a.elasticModulus,
            elasticModulusYY = a.elasticModulusYY,
            weightDensity = a.weightDensity,
            yieldStrength = a.yieldStrength,
            yieldStrengths = a.yieldStrengths?.map(strength => (strength.Item1, (value_with_units)strength.Item2, (value_with_units)strength.Item3)).toArray(),
            yieldStrengthShear = a.yieldStrengthShear,

            ultimateStrengthTension = a.ultimateStrengthTension,
            ultimateStrengthTensionRange = a.ultimateStrengthTensionRange.HasValue
                ? ((value_with_units)a.ultimateStrengthTensionRange.Value.Item1, (value_with_units)a.ultimateStrengthTensionRange.Value.Item2)
                : ((value_with_units, value_with_units)?)null,
            ultimateStrengths = a.ultimateStrengths?.map(strength => (strength.Item1, (value_with_units)strength.Item2, (value_with_units)strength.Item3)).toArray(),
            ultimateStrengthCompression = a.ultimateStrengthCompression,
            ultimateStrengthShear = a.ultimateStrengthShear,
            ultimateStrengthShearYY = a.ultimateStrengthShearYY,
            extremeFiberStress = a.extremeFiberStress,
            extremeFiberStressNegative = a.extremeFiberStressNegative,
            extremeFiberStressYY = a.extremeFiberStressYY,

            extremeFiberStresses = a.extremeFiberStressesPsi?.let(parseCsvPsi)
        };

        /// <summary>
        /// Header cells are lengths in inches and body cells are stresses in psi. Empty cells
        /// become null and are dropped from their row. Rows left with no stresses are removed.
        /// </summary>
        private static (value_with_units span, (value_with_units depth, value_with_units stress)[] depths)[] parseCsvPsi(string csv)
        {
            return mapCsv(
                csv,
                cell => string.IsNullOrEmpty(cell) ? null : (value_with_units?)(double.Parse(cell, NumberStyles.Float, CultureInfo.InvariantCulture) * Psi),
                (cells, columns, rowIndex) =>
                {
                    // Parsing uses the invariant culture, so a header like "1.5" reads as 1.5
                    // inches on any locale. Malformed text throws.
                    var lengths = columns.map(column => double.Parse(column, NumberStyles.Float, CultureInfo.InvariantCulture) * Inch).toArray();
                    var row = cells.map((cell, index) => cell.map(_cell => (lengths[index], _cell))).flatMap().toArray();
                    // The span comes from the header at the row's own index. For headers "12,24",
                    // row 1 with cells ",300" gives span 24 in and depths [(24 in, 300 psi)]. Rows
                    // beyond the column count would fail here.
                    return (lengths[rowIndex], row);
                }).filter(x => x.Item2.Length > 0).toArray();
        }

        private static ROW[] mapCsv<CELL, ROW>(string input, Func<string, CELL> processCell, Func<CELL[], string[], int, ROW> assembleRow)
        {
            var lines = input.Split('\n');
            int currentLine = -1;

            string[] columns = null;
            var ret = new List<ROW>();

            new CsvReader()
            .process(
                () =>
                {
                    ++currentLine;
                    // Returning null past the last line is how the reader is told the input has
                    // ended.
                    return currentLine < lines.Length ? lines[currentLine] : null;
                },
                _columns => { columns = _columns.map(column => column.Item1).toArray(); },
                (row, rowIndex) =>
                {
                    var cells = row.map((cell, index) => processCell(cell)).toArray();
                    ret.Add(assembleRow(cells, columns, rowIndex));
                });

            return ret.toArray();
        }
    }
}

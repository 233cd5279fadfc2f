/*
 * Loads cross-section shape records from asset files into the section database. loadSync prefixes
 * each file name with sectionDbPath, opens it through the asset opener, and has
 * SectionTableLoadingService turn its lines into ShapeInfo entries. The entries are collected in a
 * list, handed to the database service, and then reference shapes are determined. Files ending in
 * ".bin" go through Pato.back and gzip first, while ".csv" files are read directly as UTF-8 text.
 * tryLoadRecord reads one record from a per-UUID ".bin" file, and all three service fields must be
 * set by DataServices.wireUp before any load.
 */
using ixtaro.numerics;
using jalrofen.iron;
using System.Text;

using System;
using System.Linq;
using System.Collections.Generic;
using beamer.model;
using beamer.material;
using ixtaro;
using beamer.model.shape;
using jalrofen.util.collections;
using jalrofen.util;
using jalrofen.system;
using jalrofen.beamer;
using System.IO.Compression;
using System.IO;

namespace beamer.db
{
    class DataLoadingService
    {
        public SectionInfoDatabaseService sectionInfoDatabaseService;
        public ReferenceShapeService referenceShapeService;

        public SectionTableLoadingService sectionTableLoadingService;

        public void loadSync(string[] resourceFiles)
        {
            ExceptionFlow.ui.silence(() =>
            {
                var tmp = loadAllFiles(resourceFiles, ISInstance.current.OpenAssetFileStream);
                sectionInfoDatabaseService.loadIntoDBAndCache(tmp);
                // This runs after loadIntoDBAndCache because ReferenceShapeService holds the same
                // SectionInfoDatabaseService instance (see DataServices), so it sees the records
                // just loaded.
                referenceShapeService.determineReferenceShapesNonThreadSafe();

            }, $"unexpected error caught", errCode: "dls-l-2");
        }

        /// <summary>
        /// Takes bare names: "steel.csv" becomes "db/sections/steel.csv". The stream opener is a
        /// parameter rather than fixed to the asset opener.
        /// </summary>
        internal List<ShapeInfo> loadAllFiles(string[] resourceFiles, Func<string, Stream> openReadStream)
        {
            List<ShapeInfo> tmpBuffer = new List<ShapeInfo>();
            loadAllFiles(
                resourceFiles.map(f => sectionDbPath + "/" + f).toArray(),
                sectionTableLoadingService,
                e => tmpBuffer.Add(e),
                openReadStream);
            return tmpBuffer;
        }

        /// <summary>
        /// Presents an in-memory line array to parseFile as a pull callback. Null marks end of
        /// input here, as in the stream readers below.
        /// </summary>
        private static void loadCsvString(string[] csvLines,
            SectionTableLoadingService sectionTableLoadingService,
            Action<ShapeInfo> consumeEntry)
        {
            var currLine = 0;
            string? loadLine()
            {
                if (currLine >= csvLines.Length) return null;
                var res = csvLines[currLine++];
                return res;
            }
            sectionTableLoadingService.parseFile(loadLine, consumeEntry);
        }

        /// <summary>
        /// Files are processed in array order, so consumeEntry receives entries file by file. The
        /// extension check is ordinal and case-sensitive, so "A.CSV" reaches the assert branch.
        /// </summary>
        private static void loadAllFiles(string[] resourceFiles, SectionTableLoadingService sectionTableLoadingService, Action<ShapeInfo> consumeEntry, Func<string, Stream> openReadStream)
        {
            foreach (var f in resourceFiles)
            {
                using var stream = openReadStream(f);
                if (f.EndsWith(".bin", StringComparison.Ordinal))
                {
                    // Key material is rebuilt for every ".bin" file.
                    var gravy = SectionDbGravyService.getGravy(SectionDbGravyService.secretSauce1()(), SectionDbGravyService.secretSauce2()());
                    using var savory = Pato.back(stream, gravy);
                    // The stream returned by Pato.back is gzip-decompressed, then read as UTF-8
                    // lines.
                    using var gzdStream = new GZipStream(savory, CompressionMode.Decompress);
                    using var reader = new StreamReader(gzdStream, Encoding.UTF8);
                    // Returns null at end of stream, which ends parsing.
                    sectionTableLoadingService.parseFile(() => reader.EndOfStream ? null : reader.ReadLine(), consumeEntry);
                }
                else if (f.EndsWith(".csv", StringComparison.Ordinal))
                {
                    using var reader = new StreamReader(stream, Encoding.UTF8);
                    sectionTableLoadingService.parseFile(() => reader.EndOfStream ? null : reader.ReadLine(), consumeEntry);
                }
                else
                {
                    Conditions.assert.thisNeverHappens();
                }
            }
        }

        /// <summary>
        /// Lists only ".csv" names, with the directory stripped, so the result can be passed to
        /// loadSync, which adds sectionDbPath back. ".bin" files are not listed.
        /// </summary>
        public string[] listDbFilesInDirectory()
        {
            return ISInstance.current.listAssets(sectionDbPath)
                .filter(f => f.EndsWith(".csv", StringComparison.Ordinal))
                .map(jalrofen.util.FileSystem.getPathFilename)
                .toArray();
        }

        /// <summary>
        /// Per-record files live here, apart from the table directory in sectionDbPath.
        /// </summary>
        private static string sectionRecordsPath = "db/section";

        /// <summary>
        /// Returns null when the file cannot be opened. Single throws if the content parses to zero
        /// entries or to more than one. Splitting on '\n' leaves any '\r' at the end of each line.
        /// </summary>
        public ShapeInfo? tryLoadRecord(in string crossSectionUuid)
        {
            var csvContent = DbFileUtils.tryLoadStringFromFile(sectionRecordsPath + "/" + crossSectionUuid + ".bin");
            if (csvContent == null) return null;
            return parseCsvLines(csvContent.Split('\n')).Single();

        }
        private List<ShapeInfo> parseCsvLines(string[] csvLines)
        {
            List<ShapeInfo> tmpBuffer = new List<ShapeInfo>();
            loadCsvString(
                csvLines,
                sectionTableLoadingService,
                e => tmpBuffer.Add(e));
            return tmpBuffer;
        }

        /// <summary>
        /// This directory is prefixed to every name in loadAllFiles and is the one scanned by
        /// listDbFilesInDirectory.
        /// </summary>
        internal string sectionDbPath = "db/sections";

    }
}

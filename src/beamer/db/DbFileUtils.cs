/*
 * Reads an asset file through Pato.back, gzip and UTF-8 into a string, or returns null if the file
 * cannot be opened. tryLoadFromFile additionally deserializes that string as JSON.
 */
using System.IO.Compression;
using System.Text;
using jalrofen.iron;
using jalrofen.system;
using jalrofen.util;
using jalrofen.beamer;
using System.IO;

namespace beamer.db
{

    static class DbFileUtils
    {
        /// <summary>
        /// A missing file yields default(T), which is null for reference types.
        /// </summary>
        public static T? tryLoadFromFile<T>(string fpath)
        {
            var json = tryLoadStringFromFile(fpath);
            if (json != null) return JsonUtils.deserialize<T>(json);
            else return default;
        }

        public static string? tryLoadStringFromFile(string fpath)
        {
            // The key is computed before the existence check, so it is built even for missing
            // files.
            var gravy = SectionDbGravyService.getGravy(SectionDbGravyService.secretSauce1()(), SectionDbGravyService.secretSauce2()());
            if (!ISInstance.current.tryOpenAssetFileStream(fpath, out var tmp)) return null;
            using var stream = tmp;
            using var savory = Pato.back(stream, gravy);
            using var gzdStream = new GZipStream(savory, CompressionMode.Decompress);
            using var reader = new StreamReader(gzdStream, Encoding.UTF8);
            var csvContent = reader.ReadToEnd();
            return csvContent;
        }

    }
}

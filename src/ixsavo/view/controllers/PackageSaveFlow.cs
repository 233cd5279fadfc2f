/*
 * Serializes a design package to indented JSON encoded as UTF-8 and hands the bytes to the UI
 * framework. The bytes go either through a save-as dialog or straight to a known path, in both
 * cases with the type string "deflection".
 */
using System;
using System.Text;
using System.Threading.Tasks;
using frame.model.file;
using jalrofen.apps.nls;
using jalrofen.system;
using jalrofen.util;
using jalrofen.view;

namespace ixsavo.view.controllers
{
    static class PackageSaveFlow
    {
        public static async Task displayDialogAndSave(INativeView nativeView, DesignFilesPackage package, string maybeTitle)
        {
            var content = serializeToBytes(package);
            // A null title becomes an empty string before cleaning; a title that is blank after
            // cleaning falls back to "untitled".
            var sanitizedTitle = FileSystem.cleanFileName(maybeTitle ?? "");
            await UIFramework.Current.saveFileDialog(
                nl.strings / ixtaro.strings.app_file_save.save_as_menu,
                null,
                content,
                string.IsNullOrWhiteSpace(sanitizedTitle) ? "untitled" : sanitizedTitle,
                "deflection",
                nativeView
            );
        }

        public static async Task serializeToFile(INativeView view, string filePath, DesignFilesPackage package)
        {
            // create bytes
            var output = serializeToBytes(package);

            await UIFramework.Current.writeToFile(view, filePath, output, "deflection");
        }

        static byte[] serializeToBytes(DesignFilesPackage package) {
            // Both save paths share this encoding, so a dialog save and a direct save produce the
            // same bytes.
            return Encoding.UTF8.GetBytes(JsonUtils.serialize(package, indented: true));
        }
    }
}

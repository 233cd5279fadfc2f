/*
 * Lets the user pick a file through the platform open dialog, with the "deflection" filter, and
 * imports it as a design package; the result is null when the dialog gives back no name.
 */
using System;
using System.Threading.Tasks;
using frame.model.file;
using frame.view.client;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.view;

namespace frame.view.home
{
    internal static class PackageImportDialog
    {
        public static async Task<(string name, string filename, DesignFilesPackage package, bool seemsOld)?> importFile(
          user_context userContext)
        {
            var res = await UIFramework.Current.openFileDialog(NLStrings.Current[NLAppUI.open_file].toLocalized(),
              new[] { "deflection" });

            if (res?.Item1 == null)
            {
                return null;
            }

            var toRet = PackageImportClient.importPackage(userContext, res.Value.Item3);

            // The package is null when the import returns nothing, and seemsOld is true only when
            // the import's flag is exactly true.
            return (res.Value.Item1, res.Value.Item2, toRet?.Item1, toRet?.Item2 == true);
        }
    }
}

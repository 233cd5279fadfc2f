/*
 * Exports a design revision either as a shareable web link or as a PDF saved through a file
 * dialog. Both paths choose the client by the endpoint type of the handle's first item, handling
 * "beam-analysis" and "frame-design"; for any other type, upload and pdf throw
 * NotSupportedException. After the share or save step, each path records a user story event. If an
 * await throws, the event is not recorded.
 */
using Android.Content;
using System;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Runtime;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.util;
using jalrofen.view;
using ixsavo.view.app;
using ixsavo.view.client;
using static jalrofen.apps.nls.NLAppUI;
using static jalrofen.apps.nls.NLStrings;


namespace ixsavo.view.design.controller
{
    static class ExportController
    {
        public static async Task generateExportLink((string, string) handle, string revision, string title, INativeView nativeView, user_context user) {
            string? shareLinkSuffix = await upload(handle, revision, user);
            // Frame designs get an extra "/f" path segment. If the suffix is null, interpolation
            // leaves the URL ending in "/rev/".
            string endpoint = SHEndpoints.type(handle.Item1) switch {
                "beam-analysis" => SHEndpoints.webAppEndpoint + $"/rev/{shareLinkSuffix}",
                "frame-design" => SHEndpoints.webAppEndpoint + $"/rev/f/{shareLinkSuffix}"
            };
            UIFramework.Current.shareAction(NLStrings.Current[share_link].toLocalized(),
                title, endpoint, nativeView);

            UserStory.designRevisionExported(user);
        }

        public static async Task exportBeamDesignPdf((string, string) handle, string revision, string title, user_context user, INativeView nativeView) {
            // A null title becomes an empty name. If cleaning leaves only blanks, the dialog
            // suggests "untitled" instead.
            string filename = FileSystem.cleanFileName(title ?? "");
            var pdfData = await pdf(handle, revision, user);

            await UIFramework.Current.saveFileDialog(
                                    NLStrings.Current[NLAppUI.export_pdf].toLocalized(),
                                    title, pdfData,
                                    string.IsNullOrWhiteSpace(filename) ? "untitled" : filename,
                                    "pdf", nativeView);
            
            UserStory.designRevisionExportedPdf(user);
        }

        // Upload the revision and return the share link suffix
        static async Task<string?> upload((string, string) handle, string revision, user_context user) {
            return SHEndpoints.type(handle.Item1) switch {
                    "beam-analysis" => await DesignFileClient.upload(handle, revision, user),
                    "frame-design" => await FrameRevisionUploadClient.upload(handle, revision, user),
                    _ => throw new System.NotSupportedException()
                };
        }

        /// <summary>
        /// Dispatches on the same endpoint types as upload and returns the PDF bytes from the
        /// matching client.
        /// </summary>
        static async Task<byte[]> pdf((string, string) handle, string revision, user_context user) {
            return SHEndpoints.type(handle.Item1) switch {
                    "beam-analysis" => await DesignFileClient.exportToPdf(handle, revision, user),
                    "frame-design" => await FrameRevisionUploadClient.exportToPdf(handle, revision, user),
                    _ => throw new System.NotSupportedException()
                };
        }
    }
}

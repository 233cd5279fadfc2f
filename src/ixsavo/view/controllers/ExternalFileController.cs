/*
 * Tracks whether a design opened from an external file has unsaved changes, and saves it. The
 * static revisionOnDisk map holds, for each file URI, the revision last known to be on disk.
 * Subclasses supply the current revision, a title and the package to write. init sets the file
 * first. isFileModified compares the two revisions, saveOpenFile writes the file and updates the
 * map, and handleBackButton asks whether to save before leaving.
 */
using beamer.model.app;
using frame.model.@file;
using jalrofen.apps.nls;
using jalrofen.view;
using ixsavo.model;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace ixsavo.view.controllers
{
    abstract class ExternalFileController
    {
        /// <summary>
        /// Static, so every controller opened on the same URI shares one on-disk revision.
        /// </summary>
        public static Dictionary<string, string> revisionOnDisk = new Dictionary<string, string>();
        protected abstract string currentRevision { get; }
        protected abstract string maybeTitle { get; }

        string fileUri { get; set; }
        string fileName { get; set; }

        public void init((string fileUri, string name, string revision)? externalFile)
        {
            // The fields are set even when externalFile is null, so calling init with null
            // detaches any file set earlier.
            this.fileUri = externalFile?.fileUri;
            this.fileName = externalFile?.name;
            if (externalFile == null) return;
            // An existing non-null entry is kept, so reopening a file that is already tracked does
            // not reset its on-disk revision to the revision passed in.
            if (!revisionOnDisk.TryGetValue(fileUri, out var knownRevision) || knownRevision == null)
            {
                revisionOnDisk[fileUri] = externalFile.Value.revision;
            }
        }

        public string? maybeDisplayFileName()
        {
            return fileName;
        }

        public bool hasExternalFile()
        {
            return fileUri != null;
        }

        protected abstract DesignFilesPackage createPackage();
        protected abstract Task onSaveOpenFile();

        public bool isFileModified()
        {
            // Uses the indexer, so a URI with no entry throws; init adds the entry whenever it is
            // given a file. A null currentRevision counts as unmodified.
            return fileUri != null && currentRevision != null && revisionOnDisk[fileUri] != currentRevision;
        }

        public async Task saveAsNewFile(INativeView nativeView)
        {
            var result = createPackage();
            await PackageSaveFlow.displayDialogAndSave(nativeView, result, maybeTitle);
        }

        public async Task saveOpenFile(INativeView view)
        {
            // Nothing is written when the revisions already match.
            if (!isFileModified()) return;

            var result = createPackage();
            await PackageSaveFlow.serializeToFile(view, fileUri, result);

            // Updated only after the write completes; if the write throws, the file stays marked
            // as modified.
            revisionOnDisk[fileUri] = currentRevision;

            await onSaveOpenFile();
        }

        /// <summary>
        /// Returns true when leaving should be stopped, which happens on cancel or on any response
        /// not listed below. Returns false right away when there is no file or no change.
        /// </summary>
        public async Task<bool> handleBackButton(INativeView saveButtonView) {
            if (!hasExternalFile() || !isFileModified()) return false;
            
            var alert = UIFramework.Current.createAlert();

            alert.initialize(
                nl.strings/ixtaro.strings.app_file_save.save_changes_message,
                nl.strings/ixtaro.strings.app_file_save.save,
                nl.strings/ixtaro.strings.app_file_save.do_not_save,
                nl.strings/NLAppUI.cancel
            );
            switch (await alert.show()) {
                // Accept saves the file before allowing the exit; "other" (do not save) exits
                // without saving.
                case dialog_message_response.accept:
                    await this.saveOpenFile(saveButtonView);
                    return false;
                case dialog_message_response.cancel:
                    return true;
                case dialog_message_response.other:
                    return false;
            }
            return true;
        }
    }
}

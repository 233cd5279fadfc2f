/*
 * Handles whole-file operations on beam designs: saving a new revision, exporting to a remote
 * repository and to PDF, deleting, copying under fresh ids, and creating starter designs. Export
 * pushes the cross section, when present, and then the design to the repository through
 * RepoUpload; the PDF is then requested by the uploaded revision, so the upload must finish first.
 * Copying loads the design and section, gives both new ids and timestamps, commits new revisions,
 * points the design's section reference at the new section and saves both into the target
 * collection. Deleting a beam-analysis design first saves a revision flagged as deleted.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using jalrofen.app;
using jalrofen.apps.persistence;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.util.logging;
using jalrofen.util.net;
using ixsavo.dao;
using ixsavo.model;
using ixsavo.model.design;
using ixsavo.view.app;

namespace ixsavo.api {
    internal static class DesignFileService
    {
        /// <summary>
        /// Commits a new revision of the design and saves it to the beam-analysis collection.
        /// </summary>
        /// <returns>The modified design is useful for subsequent ops.</returns>
	public static BeamAnalysisModel saveNewBeamAnalyisisFile(BeamAnalysisModel model, user_context userContext) {
            model = PersistedModelUtils.commit(model); // New revision
            // The committed model always goes to the beam-analysis collection, wherever it was
            // loaded from.
            BeamDesignStore.save("beam-analysis", model, userContext);
            return model;
	}

	public static async Task<string> upload((string, string) handle, string revision, user_context user) {
            (BeamAnalysisFile design, PersistedCrossSectionModel section) = BeamDesignLoad.maybeLoadBeamAndSection(handle, revision, user).Value;

            // Only upload the cross section if it exists.
            if (section != null) await RepoUpload.upload(user, "cross-section", section);

	    (string, string) id = await RepoUpload.upload(user, "beam-analysis", design);
            // The design's revision is returned, which exportToPdf uses to ask for its report.
            return id.Item2;
	}

	public static async Task<byte[]> exportToPdf((string, string) handle, string revision, user_context userContext)
	{
            // The upload has to finish first because the PDF is requested by the revision it
            // returns.
            var uploadedRevision = await upload(handle, revision, userContext);

            (byte[] report, _, int statusCode) = await AsyncClient.getBytes($"{SHEndpoints.pdfEndpoint}/deflection.app/rev/{uploadedRevision}");
            // A status other than 200 fails the assertion before any bytes are returned.
            Conditions.assert.equals(200, statusCode, "Expected {0} but found {1}{2}", 0, "dfs-etp-75 ");
            return report;
	}

	public static void deleteFile(string collection, string id, user_context userContext) {
            // Only beam-analysis designs get a revision flagged isDeleted committed and saved;
            // other collections go straight to the delete call.
            if (collection == "beam-analysis") {
                var model = BeamDesignLoad.maybeLoadBeamDesign(userContext, (collection, id));
                Conditions.assert.notNull(model, "Expected not null");
                model.isDeleted = true;
                model = PersistedModelUtils.commit(model);
                BeamDesignStore.save(collection, model, userContext);
            }
            
            // Every path ends with this delete, including beam-analysis after its flagged save.
            BeamDesignStore.delete(collection, id, userContext);
	}

	public static (BeamAnalysisModel, PersistedCrossSectionModel) copyFile(user_context userContext, (string, string) src, string newCollection, string maybeRevision=null, string newId=null) {
            (BeamAnalysisFile design, PersistedCrossSectionModel section) = _copyFile(userContext, src, maybeRevision, newId);
            // A null design means the source could not be loaded, so nothing is saved.
            if (design == null) return (null, null);
            
            // The section is stored under a path made from the new collection and the copy's new
            // id, matching the path used in mutateCommitAndSave.
            if (section != null) CrossSectionStore.save($"{newCollection}/{design.id}/cross-section", section, userContext);
            BeamDesignStore.save(newCollection, design, userContext);
	    return (design, section);
	}

	/// <summary>
	/// Both entries are null if the source did not exist.
	/// </summary>
	public static (BeamAnalysisFile, PersistedCrossSectionModel) _copyFile(user_context userContext, (string, string) src, string maybeRevision=null, string newId=null)
	{
            var maybeRecord = BeamDesignLoad.maybeLoadBeamAndSection(src, maybeRevision, userContext);
            if (!maybeRecord.HasValue) return (null, null);
            
            // The loaded design and section are handed on to receive new ids and revisions.
            return mutateWithNewIds(maybeRecord.Value.Item1, maybeRecord.Value.Item2, maybeNewId:newId);
	}

    	/// <summary>
	/// First entry is the BeamAnalysisFile;
	/// second entry is the PersistedCrossSectionModel, null when none was given.
	/// </summary>
	public static (BeamAnalysisFile, PersistedCrossSectionModel) mutateWithNewIds(BeamAnalysisFile design, PersistedCrossSectionModel maybeSection, string maybeNewId=null)
	{
            // A supplied id is kept, otherwise a random base64 UUID is used; createdOn is reset so
            // the copy counts as newly created.
            design.id = maybeNewId ?? UuidService.randomBase64Uuid();
            design.createdOn = TimestampService.currentJavaTimestamp();
            
            if (maybeSection != null) {
                // The section gets its own id and timestamp so the copy does not share its
                // identity with the source section.
                maybeSection.id = UuidService.randomBase64Uuid();
                maybeSection.createdOn = TimestampService.currentJavaTimestamp();
                
                // A new revision needs to be created for both the design and the cross section.
                PersistedModelUtils.commitRevision(in maybeSection, out maybeSection);
                
                // Update the cross section revision id.
                var reference = design.crossSection.reference.GetValueOrDefault();
                // GetValueOrDefault yields a separate value, a default one when no reference
                // existed, so the edits must be written back with the with expression below.
                reference.id = maybeSection.id;
                reference.revision = maybeSection.revision;
                design.crossSection = design.crossSection with { reference=reference };
            }

            // The design is committed only after its reference points at the new section revision,
            // so the committed design records the copied section.
            design = PersistedModelUtils.commit(design);
            return (design, maybeSection);
	}

	public static BeamAnalysisModel createEmptySetup(bool reusable, bool crosssection) {
            return ModelInitService.createEmptySetup(reusable, crosssection);
	}

	public static Func<BeamAnalysisModel>[] createTemplates(bool reusable, bool crosssection) {
            // Each template entry is a pair; only its second element, the factory, is kept, so
            // callers build fresh models on demand.
            return SystemCollectionsExtensions.toArray(SystemCollectionsExtensions.map(ModelInitService.createTemplates(reusable, crosssection), a => a.Item2));
	}

	public static BeamAnalysisModel createRandomTemplate(bool reusable, bool crosssection) {
            return ModelInitService.createRandomTemplate(reusable, crosssection);
	}
    }

    internal class RepoUpload {
	public static async Task<(string, string)> upload(user_context userContext, string collection, ixsavo.model.PersistedModel obj) {
            // For example, collection beam-analysis with revision r2 gives beam-analysis/rev/r2,
            // which is also the path posted to.
            var qualifiedRevision = collection + "/rev/" + obj.revision;
            Logger.debug("[repo] Exporting " + qualifiedRevision);
            
            (var responseBody, var responseHeaders, int statusCode) = await AsyncClient.post($"{SHEndpoints.repoEndpoint}/{qualifiedRevision}", obj,
	                                                                               new request_options { headers=SystemCollectionsExtensions.toDictionary(getPersistenceHeaders(userContext)) });
	    
            // The response body serves as the assertion message when the status is not 200.
            Conditions.assert.equals(200, statusCode, responseBody, 0, "els-e-37");
	    
            // The result is the object's own id and revision, not anything read from the response.
            return (obj.id, obj.revision);
	}

        /// <summary>
        /// Headers that identify this install to the repository.
        /// </summary>
	internal static (string, string)[] getPersistenceHeaders(user_context context) {
	    // One header pair carries the install id in base64.
	    return SystemCollectionsExtensions.toArray(new (string, string)[]{("ixtaro-ii", context.installIdBase64)});
	}
    }

    internal static class FormattingService
    {
        public static report_formatting? getFormatting(user_context userContext, (string, string) designId) {
            // Returns null when the design is missing instead of asserting as the editing methods
            // do.
            return BeamDesignLoad.maybeLoadBeamDesign(userContext, designId)?.format;
        }
    }
}

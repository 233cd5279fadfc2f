/*
 * Commits a new revision of a frame design or frame beam and stores it, skipping storage when the
 * commit is not made.
 */
using frame.model.file;
using jalrofen.apps.persistence;
using jalrofen.app;
using ixsavo.dao;
using ixsavo.model.design;

namespace frame.service.api {
internal static class FrameDesignStoreService {
	public static FrameDesignFile? createNewFile(FrameDesignFile file, user_context userContext) => tryCommitAndSave("frame-design",file,userContext);

	public static FrameDesignFile? tryCommitAndSave(string collection, FrameDesignFile file, user_context userContext, bool force = false) {
		// With force set, the file is stored even when commitRevision returns false, using
		// whatever file2 it produced.
		if (!PersistedModelUtils.commitRevision(in file,out var file2) && !force) {
			return null;
		}

		PersistenceServiceInstance.current.storeObject(userContext,collection,file2,true);

		return file2;
	}

	public static BeamAnalysisModel commitAndSave(string collection, string frameId, BeamAnalysisModel file, user_context userContext) {
		if (!PersistedModelUtils.commitRevision(in file,out var file2)) {
			// Unlike tryCommitAndSave, a failed commit returns the input rather than null.
			return file;
		}

		PersistenceServiceInstance.current.storeObject(userContext,collection+"/"+frameId+"/frame-beam",file2,true);

		return file2;
	}
}
}

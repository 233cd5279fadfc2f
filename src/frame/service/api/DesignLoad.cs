/*
 * Loads frame designs and their beams from the persistence service, and creates and stores a
 * default template beam when a frame has none. Beam lookups use keys of the form
 * collection/frameId/frame-beam and collection/frameId/beam-template.
 */
using frame.model.file;
using jalrofen.app;
using jalrofen.apps.persistence;
using jalrofen.config;
using jalrofen.util.collections;
using ixsavo.dao;
using ixsavo.model.design;
using System.Linq;

namespace frame.service.api {
internal static class FrameDesignLoadService {
	private static PersistenceService persistence => PersistenceServiceInstance.current;

	public static FrameDesignFile load(string collection,string id, string maybeRevision, user_context userContext) {
		FrameDesignFile file = persistence.loadObject<FrameDesignFile>(userContext,collection,id,maybeRevision);

		if (file is null) {
			return file;
		}

		// Every loaded file is stamped with version "1.0" before it is returned; a null load is
		// returned unchanged above.
		file.version = "1.0";

		return file;
	}

	public static (string id,long revision)[] maybeLoadAllDesigns(user_context userContext) => persistence.listAllKeys(userContext,"frame-design");

	public static (ixsavo.model.design.BeamAnalysisFile,ixsavo.model.design.PersistedCrossSectionModel?) loadTemplateBeam(string collection,string frameId,user_context userContext) {
		// Looks for a stored template under collection/frameId/beam-template, keyed by the frame
		// id.
		var loaded = BeamDesignLoad.maybeLoadBeamAndSection((collection+"/"+frameId+"/beam-template",frameId),null,userContext);
		if (loaded.HasValue) {
			return loaded.Value;
		}

		// Fallback: the frame's unit settings seed a new template. It gets a committed revision
		// and is stored so the next call finds it, and no cross-section is returned with it.
		var userUnits = load(collection,frameId,null,userContext).format.units;
		var beam = (BeamAnalysisFile)createTemplateBeam(frameId, (LightweightUserUnitsFacade)userUnits);
		PersistedModelUtils.commitRevision(in beam,out var beam2);
		persistence.storeObject(userContext, collection+"/"+frameId+"/beam-template", beam2);

		return (beam2,null);
	}

	public static frame.model.file.FrameViewModel? maybeLoadFrameAndBeams(string collection,string id,string? maybeRevision, user_context userContext) {
		FrameDesignFile? design = load(collection,id,maybeRevision,userContext);

		if (design is null) {
			return null;
		}

		// With a null id, each connection is loaded from the flat "frame-beam" collection with a
		// null key. Otherwise it is loaded from collection/id/frame-beam by connection id.
		bool loadFromRepo = id is null;
		(ixsavo.model.design.BeamAnalysisFile,ixsavo.model.design.PersistedCrossSectionModel?)?[] loadedBeams =design.connections.map(a =>
			BeamDesignLoad.maybeLoadBeamAndSection(loadFromRepo ? ("frame-beam",null) : (collection+"/"+id+"/frame-beam",a.id),a.revision,userContext)
		).toArray();

		// One missing beam makes the whole frame unloadable.
		if (loadedBeams.Any(a =>!a.HasValue)) {
			return null;
		}

		var beams2 = loadedBeams.map( a => (
			(ixsavo.model.design.BeamAnalysisModel)a!.Value.Item1,
			a!.Value.Item2
		)).toArray();

		return new FrameViewModel {
			frame = design,
			beams = beams2
		};
	}

	private static BeamAnalysisModel createTemplateBeam(string frameId, LightweightUserUnitsFacade userUnits) => new BeamAnalysisFile {
			version = "6.1",
			id = frameId,
			crossSection = ModelInitService.createIPE200(crossSection: true, userUnits),
			material = MaterialTransform.create(beamer.material.MaterialInfoDatabase.A36, ixsavo.material.MaterialStrength.determineValues(null,beamer.material.MaterialInfoDatabase.A36,null,null),userUnits),
			limits = new ixsavo.model.design.limits_model()
		};
}
}

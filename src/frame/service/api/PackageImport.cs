/*
 * Imports a JSON design package, stores either a single beam analysis or a whole frame under the
 * external: collections, and reports whether the package version and content were usable. Returns
 * null only when the bytes do not deserialize.
 */
using frame.model.file;
using jalrofen.apps.persistence;
using jalrofen.util;
using ixsavo.dao;
using System.Text;
using System.Linq;
using jalrofen.app;
using System;
using jalrofen.util.collections;

namespace frame.service.api {
internal static class PackageImportService {
	private static readonly string[] supportedVersion = new[] { "1.0","1.1" };
	private static bool isVersionSupported(string version) => supportedVersion.Contains(version);

	public static (DesignFilesPackage package,bool supported)? importPackage(user_context userContext,byte[] bytes) {
		string rootCollection;

		var package = JsonUtils.tryDeserialize<DesignFilesPackage>(Encoding.UTF8.GetString(bytes));
		if (package is null) {
			return null;
		}

		// Unsupported versions are returned with supported set to false, and nothing is stored.
		if (!isVersionSupported(package.version)) {
			return (package,supported:false);
		}

		// Checked first, so a package carrying both a beam design and a frame design is imported
		// as a single beam.
		if (package.beam_design is not null) {
			string rootC = "external:beam-analysis";
			string collection = rootC+"/"+(package.beam_design.id);
			if (package.cross_section is not null) {
				CrossSectionStore.save(collection+"/cross-section",package.cross_section,userContext);
			}
			var beamDesign = package.beam_design;
			PersistedModelUtils.commitRevision(in beamDesign,out var packagedDesign);
			BeamDesignStore.save(rootC,packagedDesign,userContext);

			return (package,supported:true);
		}

		if (package.frame_design is not null) {
			rootCollection = "external:frame-design";
			// This is the same collection/frameId/frame-beam layout that FrameDesignLoadService
			// reads beams from. No commitRevision call is made here for frame beams, unlike the
			// single-beam branch.
			string collection = rootCollection + "/" + package.frame_design.id + "/frame-beam";
			package.frame_beams.forEach(member => {
				if (member.cross_section is not null) {
					CrossSectionStore.save(collection+"/"+member.beam_design.id+"/cross-section",member.cross_section,userContext);
				}
				BeamDesignStore.save(collection,member.beam_design,userContext);
			});

			// store the template.
			if (package.beam_template is not null) {
				string templateCollection = rootCollection+"/"+package.frame_design.id+"/beam-template";

				if(package.beam_template.cross_section is not null) {
					CrossSectionStore.save(templateCollection+"/"+package.beam_template.beam_design.id+"/cross-section",package.beam_template.cross_section,userContext);
				}
				BeamDesignStore.save(templateCollection,package.beam_template.beam_design,userContext);
			}

			// Forced, so the frame is stored even when commitRevision reports no commit; this runs
			// after all beams and the template are saved.
			FrameDesignStoreService.tryCommitAndSave(rootCollection,package.frame_design,userContext,true);

			return (package,supported:true);
		}

		// Neither design is present, so nothing is stored.
		return (package,supported:false);
	}
}
}

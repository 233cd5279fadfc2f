/*
 * Bundles a frame, its beams with their cross-sections and the frame's template beam into one
 * package for export.
 */
using jalrofen.util.net;
using jalrofen.apps.persistence;
using jalrofen.util;
using frame.model.file;
using ixsavo.api;
using ixsavo.model.design;
using jalrofen.system;
using jalrofen.util.collections;
using jalrofen.app;
using jalrofen.util.logging;

namespace frame.service.api {
internal static class FramePackageFile {
	public static DesignFilesPackage package(user_context userContext,(string collection,string id,string? revision) handle)
	{
		var frame = FrameDesignLoadService.maybeLoadFrameAndBeams(handle.collection,handle.id,handle.revision,userContext)!;
		// May create and store a default template if the frame has none.
		var template = FrameDesignLoadService.loadTemplateBeam(handle.collection,handle.id,userContext);
		// Version "1.1" is one of the two versions PackageImportService accepts.
		return new() {
			version = "1.1",
			productVersion = Platform.Current.productVersion,
			frame_design = frame.frame,
			frame_beams = frame.beams.map(__ => new DesignFilesPackage.frame_beam {
				beam_design = (BeamAnalysisFile)__.Item1,
				cross_section = __.Item2
			}).toArray(),
			beam_template = new DesignFilesPackage.frame_beam {
				beam_design = template.Item1,
				cross_section = template.Item2
			}
		};
	}
}
}

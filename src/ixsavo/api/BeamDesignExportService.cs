/*
 * Builds a downloadable design package for one beam design by loading the design and its cross
 * section from the three-part handle, then stamping the package with format version "1.1" and the
 * running product version.
 */
using frame.model.file;
using jalrofen.app;
using ixsavo.dao;
using ixsavo.model.design;

namespace ixsavo.api;

internal static class BeamDesignExportService
{
	public static DesignFilesPackage exportFile(user_context userContext, (string, string, string) handle)
	{
		// The first two handle parts go in together as a pair and the third goes in separately;
		// the loaded tuple then supplies the beam design and the cross section.
		var maybeData = BeamDesignLoad.maybeLoadBeamAndSection((handle.Item1, handle.Item2), handle.Item3, userContext);

		var package = new DesignFilesPackage
		{
			version = "1.1",
			productVersion = Platform.Current.productVersion,
			beam_design = maybeData.Value.Item1,
			cross_section = maybeData.Value.Item2
		};

		return package;
	}
}

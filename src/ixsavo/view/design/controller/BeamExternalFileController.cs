/*
 * Adapts generic external-file handling to the beam design. The revision and title are read from
 * the controller's model, and the export package is built from the model's collection, id and
 * revision. Saving an open file notifies the controller that the revision state changed.
 */
using System.Threading.Tasks;
using ixsavo.view.client;
using ixsavo.view.controllers;
using frame.model.@file;

namespace ixsavo.view.design.controller
{
	class BeamExternalFileController : ExternalFileController
	{
		public BeamDesignViewController controller { get; set; }
		protected override string currentRevision => controller.model.design?.revision;
		protected override string maybeTitle => controller.model.design?.title;

		protected override DesignFilesPackage createPackage()
		{
			var model = controller.model;
			return BeamDesignExportClient.exportFile(
				controller.userContext, (model.collection, model.design.id, model.design.revision));
		}
		
		protected override async Task onSaveOpenFile()
		{
			controller.onRevisionStateChanged();
		}
	}
}

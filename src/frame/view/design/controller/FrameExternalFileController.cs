/*
 * Adapts the external-file base class to a frame design view: revision and package come from the
 * assigned controller's current frame, and saving an open file tells that controller its revision
 * state changed.
 */
using frame.model.file;
using frame.view.client;
using frame.view.editor.controller;
using ixsavo.view.controllers;
using System.Threading.Tasks;

namespace frame.view.design.controller {
  class FrameExternalFileController : ExternalFileController {
    public FrameDesignViewController controller { get; set; }

    protected override string currentRevision =>
      controller.model.frame?.revision;

    protected override string maybeTitle => null;

    /// <summary>
    /// The package is keyed by the controller's collection plus the current frame's id and
    /// revision.
    /// </summary>
    protected override DesignFilesPackage createPackage() {
      var model = controller.model;
      return FramePackageFileClient.package(
        controller.userContext,
        (controller.collection, model.frame.id, model.frame.revision));
    }

    protected override async Task onSaveOpenFile() {
      controller.onRevisionStateChanged();
    }
  }
}

/*
 * Holds what a beam design view edits: the design, its optional cross-section, the frame it acts
 * on and an optional palette format.
 */
using frame.model.file;
using jalrofen.utils;
using ixsavo.model.design;
namespace ixsavo.view.design.controller;

class DesignViewModel {
    /// <summary>
    /// Null when no frame is set; otherwise bundles the frame collection, frame id and frame
    /// revision.
    /// </summary>
    public (string, string, string)? frameHandle => frame == null ? null : (frameCollection, frame.frame.id, frame.frame.revision);

    // refers only to the frame this beam is acting upon
    public string frameCollection { get; set; }
    public string collection { get; set; }
    public BeamAnalysisModel design { get; set; }
    public PersistedCrossSectionModel? maybeCrossSectionModel { get; set; }
    public FrameViewModel frame { get; set; }
    public report_formatting? beamPaletteFormat { get; set; }
}

using ixsavo.model.design;

namespace frame.model.file;

/// <summary>
/// A design exported to (or imported from) a file: the package format version, the app version that wrote
/// it, and the beam design with its custom cross-section (null when the design uses a library section).
/// A frame's package holds the frame, its beams and its template beam in place of the beam design.
/// </summary>
internal class DesignFilesPackage {
    public string version { get; set; }
    public string productVersion { get; set; }

    public BeamAnalysisFile? beam_design { get; set; }
    public PersistedCrossSectionModel? cross_section { get; set; }

    public frame_beam[]? frame_beams { get; set; }
    public frame_beam? beam_template { get; set; }
    public FrameDesignFile? frame_design { get; set; }

    /// <summary> A beam design of a frame with its custom cross-section (null when it uses a library section). </summary>
    internal class frame_beam {
        public BeamAnalysisFile beam_design { get; set; }
        public PersistedCrossSectionModel? cross_section { get; set; }
    }
}

using ixsavo.model.design;

namespace frame.model.file;

/// <summary>
/// A design exported to (or imported from) a file: the package format version, the app version that wrote
/// it, and the beam design with its custom cross-section (null when the design uses a library section).
/// </summary>
internal class DesignFilesPackage {
    public string version { get; set; }
    public string productVersion { get; set; }

    public BeamAnalysisFile? beam_design { get; set; }
    public PersistedCrossSectionModel? cross_section { get; set; }
}

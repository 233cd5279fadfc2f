using ixsavo.model.design;

namespace frame.model.file {
    /// <summary> A frame design as it is shown: the frame and the beam design (and custom section) of each of its beams. </summary>
    internal record FrameViewModel {
        public FrameDesignFile frame { get; set; }
        public (BeamAnalysisModel beam, PersistedCrossSectionModel? crossSection)[] beams { get; set; }
    }
}

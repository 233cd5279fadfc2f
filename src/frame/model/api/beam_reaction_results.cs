using ixsavo.model.design.loads;

namespace frame.model.api {
    /// <summary> The end forces the frame puts on one of its beams, as loads on the beam at its ends. </summary>
    internal struct beam_reaction_results {
        public LoadModel[] reactions { get; set; }
    }
}

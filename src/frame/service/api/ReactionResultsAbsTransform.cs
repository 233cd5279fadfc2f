using frame.model.api;
using frame.model.file;
using jalrofen.config;
using jalrofen.util.collections;
using ixtaro.frame.model;
using ixtaro.numerics;

namespace frame.service.api {
internal static class ReactionResultsAbsTransform {

    /// <summary>
    /// The end forces of the frame's beam at index, as loads on the beam: at its start (node A) and at its
    /// end (node B), in the beam's own axes and the frame's units.
    /// </summary>
    public static beam_reaction_results create(
        FrameDesignFile frame,
        int index,
        frame_solution _solution)
    {
        LightweightUserUnitsFacade units = frame.format.units;
        var beam = _solution.beams[index];

        // Node A sits at 0 along the beam and node B at the beam's computed length, both in the
        // frame's length unit.
        value_with_units start = 0.0 / units["length"];
        value_with_units end = beam.computed.length.cleanValue() / units["length"];

        // Node A's loads come first in the array, then node B's.
        return new beam_reaction_results() {
            reactions = FrameResultsTransform.transformToLoads(start, FrameResultsTransform.convertReactions(beam.a, units))
                .concat(FrameResultsTransform.transformToLoads(end, FrameResultsTransform.convertReactions(beam.b, units)))
                .toArray()
        };
    }
}

} // namespace

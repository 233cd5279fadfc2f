/*
 * Loads a beam design and its cross-section together with a frame design, in two forms. The strict
 * path asserts that the beam, the frame and the beam's solved placement in that frame all exist,
 * and returns the properties computed by solving the frame around the beam. The lenient path
 * returns null when the beam is missing and loads the frame only when a frame handle is given.
 */
using jalrofen.apps.persistence;
using jalrofen.system;
using jalrofen.app;
using frame.model.integration;
using ixsavo.framebeam;
using ixsavo.dao;
using ixsavo.model.design;
using frame.model.file;

namespace frame.service.api {

internal static class FrameBeamLoad {

    public static (
        BeamAnalysisFile, 
        PersistedCrossSectionModel, 
        frame_beam_computed_props) loadFrameBeamWithComputedProps(
            user_context user,
            (string, string, string) frameId, (string, string) designId)
    {
        // A null revision is passed here, while maybeLoadBeamAndFrame passes on whatever revision
        // its caller gives.
        var loaded = BeamDesignLoad.maybeLoadBeamAndSection(designId, null, user);

        Conditions.assert.notNull(loaded, "Expected not null", "fdes-scs-70");
        (var beam, var section) = loaded!.Value;

        var frame = FrameDesignLoadService.maybeLoadFrameAndBeams(
            frameId.Item1, frameId.Item2, frameId.Item3, user);

        Conditions.assert.notNull(frame, "Expected not null", "fdes-scs-75");

        // The edit services read beamLength and units from these computed properties.
        var frameBeam = FrameBeamHelper.solveExternalFrame(frame!, beam, section);
        Conditions.assert.notNull(frameBeam, "Expected not null", "fdes-scs-81");

        return (beam, section, frameBeam!.Value);
    }

    public static (
        BeamAnalysisFile,
        PersistedCrossSectionModel,
        FrameViewModel?)? maybeLoadBeamAndFrame(
            user_context userContext,
            (string, string) handle,
            string? maybeRevision,
            (string, string, string)? frameHandle = null)
    {
        var loaded = BeamDesignLoad.maybeLoadBeamAndSection(handle, maybeRevision, userContext);

        // Only a missing beam yields null; a missing frame comes back as null inside the tuple.
        if (!loaded.HasValue)
            return null;

        var maybeFrame = frameHandle.HasValue ?
            FrameDesignLoadService.maybeLoadFrameAndBeams(
                frameHandle.Value.Item1, frameHandle.Value.Item2, frameHandle.Value.Item3, userContext) : null;

        return (loaded.Value.Item1, loaded.Value.Item2, maybeFrame);
    }
}

} // namespace

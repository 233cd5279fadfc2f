/*
 * Edits a beam that belongs to a frame and keeps the frame pointing at the new beam revision; also
 * rewrites a frame's display formatting. Each beam edit loads the beam, section and frame-derived
 * properties, then changes the beam. It commits the beam and saves it under the design's
 * collection. It then calls applyUpdatedBeam with the saved id and revision, which rewrites the
 * matching connection and saves the frame. The beam is saved before the frame, so the revision the
 * frame refers to is already stored.
 */
using frame.model.file;
using jalrofen.app;
using ixsavo.model.design;
using jalrofen.apps.persistence;
using ixsavo.dao;
using ixsavo.calculation;
using jalrofen.system;
using ixsavo.view.client.dao;
using jalrofen.config;

using beamer.model.material;
using beamer.model.shape;

using ixsavo.api;
using jalrofen.util.collections;
using ixtaro.numerics;

namespace frame.service.api {
internal static class FrameDesignEditService {

    public static void applyUpdatedBeam(
        user_context userContext,
        (string, string, string) frameId,
        (string, string) newBeam)
    {
        var frame = FrameDesignLoadService.load(
            frameId.Item1, frameId.Item2, frameId.Item3, userContext);

        // Every connection whose id equals the beam id gets the new revision, and the others are
        // kept. With no match, the frame is saved with its connections unchanged.
        var toStore = frame with {
            connections = frame.connections.map(a => a.id == newBeam.Item1
                ? a with { revision = newBeam.Item2 }
                : a).toArray()
        };

        FrameDesignStoreService.tryCommitAndSave(
            frameId.Item1, toStore, userContext);
    }

    public static void setMaterial(
            user_context user,
            (string, string, string) frameId, (string, string) designId,
            material_db_record material) {

        // Stops through the assertions there when the beam, the frame or the frame solution is
        // missing.
        var loaded = FrameBeamLoad.loadFrameBeamWithComputedProps(user, frameId, designId);
        (var beam, var section, var props) = loaded;

        // Length and units come from solving the frame, so the material is applied using the
        // beam's length within this frame.
        ApplyMaterialService.applyMaterial(material,
            section, beam, props.beamLength, units: props.units);

        var toSave = PersistedModelUtils.commit<BeamAnalysisFile>(beam);
        BeamDesignStore.save(designId.Item1, toSave, user);

        applyUpdatedBeam(user, frameId, (toSave.id, toSave.revision));
    }

    public static void setCrossSection(
            user_context user,
            (string, string, string) frameId,
            (string, string) designId,
            ShapeInfo shape,
            int degreesClockwise)
    {
        var loaded = FrameBeamLoad.loadFrameBeamWithComputedProps(user, frameId, designId);
        (var beam, _, var props) = loaded;

        ApplyCrossSectionService.applyShapeInfo(
            beam, shape, degreesClockwise, userUnits: props.units, beamLength: props.beamLength);

        var toSave = PersistedModelUtils.commit<BeamAnalysisFile>(beam);
        BeamDesignStore.save(designId.Item1, toSave, user);

        applyUpdatedBeam(user, frameId, (toSave.id, toSave.revision));
    }

    public static void setCrossSectionFromTemplate(
            user_context user,
            (string, string, string) frameId,
            (string, string) designId,
            string renderHint)
    {
        // The returned pair is the beam's (id, revision), which is all the frame update needs.
        var beamUpdated = DesignFileEditService
            .setCrossSectionFromTemplate(user, designId, renderHint);

        applyUpdatedBeam(user, frameId, beamUpdated);
    }

    public static FrameDesignFile setFormatting(
        user_context userContext,
        (string, string) frameHandle,
        LightweightUserUnitsFacade units,
        number_display_formatting? notation,
        bool? flipMoment)
    {
        // A null revision is passed, since the frame handle carries only the collection and the
        // id.
        var frame = FrameDesignLoadService.load(
            frameHandle.Item1, frameHandle.Item2, null, userContext);

        Conditions.assert.notNull(frame, "Expected not null", null);

        FrameDesignFile file = frame! with {
            // Null notation or flipMoment values are passed through to writeFormatting together
            // with the current format.
            format = FormatModelController.writeFormatting(
                frame.format,
                units,
                notation,
                flipMoment)
        };

        return FrameDesignStoreService.tryCommitAndSave(
            frameHandle.Item1, file, userContext);
    }
}

} // namespace

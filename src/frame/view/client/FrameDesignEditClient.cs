/*
 * Forwards each frame edit from the screens, unchanged, to the matching FrameDesignEditService
 * method and adds no logic of its own. Beam edits address the frame by a three-string id and the
 * beam design by a two-string id; only setFormatting returns anything, the frame file after the
 * edit.
 */
using beamer.model.material;
using beamer.model.shape;
using frame.model.file;
using frame.service.api;
using jalrofen.app;
using jalrofen.config;
using ixsavo.model.design;

namespace frame.view.client;

/// <summary> The screens' door to the edits of a frame's beams (section, material) and of the frame's formatting. </summary>
internal static class FrameDesignEditClient
{
    /// <summary>
    /// degreesClockwise reaches the service as given, with no range check here.
    /// </summary>
    public static void setCrossSection(user_context userContext, (string, string, string) frameId, (string, string) designId, ShapeInfo shape, int degreesClockwise)
    {
        FrameDesignEditService.setCrossSection(userContext, frameId, designId, shape, degreesClockwise);
    }

    public static void setCrossSectionFromTemplate(user_context userContext, (string, string, string) frameId, (string, string) designId, string renderHint)
    {
        FrameDesignEditService.setCrossSectionFromTemplate(userContext, frameId, designId, renderHint);
    }

    public static void setMaterial(user_context userContext, (string, string, string) frameId, (string, string) designId, material_db_record material)
    {
        FrameDesignEditService.setMaterial(userContext, frameId, designId, material);
    }

    /// <summary>
    /// frameHandle is a two-string pair, unlike the three-string frameId the beam edits take.
    /// </summary>
    public static FrameDesignFile setFormatting(user_context userContext, (string, string) frameHandle, LightweightUserUnitsFacade units, number_display_formatting? notation, bool? flipMoment)
    {
        return FrameDesignEditService.setFormatting(userContext, frameHandle, units, notation, flipMoment);
    }

    public static void applyUpdatedBeam(user_context userContext, (string, string, string) frameId, (string, string) newBeam)
    {
        FrameDesignEditService.applyUpdatedBeam(userContext, frameId, newBeam);
    }
}

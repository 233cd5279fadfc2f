using beamer.model.crosssection;
using beamer.model.shape;
using ixsavo.api;
using ixsavo.crosssection.serialization;
using ixsavo.model.design;

namespace ixsavo.view.client;

/// <summary>
/// The editor's door to a design's cross-section model: a custom section written for storage, and the
/// section model of a design (its stored custom section, else the library section it references).
/// </summary>
internal static class CrossSectionClient
{
    public static PersistedCrossSectionModel serialize(CrossSectionModel model)
    {
        return CrossSectionSerialization.serialize(model);
    }

    public static (CrossSectionModel, ShapeInfo?, int)? createModel(PersistedCrossSectionModel? maybeCustomCrossSection, geometry_model designCrossSection)
    {
        return CrossSectionService.createModel(maybeCustomCrossSection, designCrossSection);
    }
}

using jalrofen.apps.persistence;
using ixsavo.model.design;

namespace ixsavo.view.client.dao;

internal static class DesignCommitHelper
{
    /// <summary>
    /// Commits new revisions of the design and of its custom cross-section where they changed; the design's
    /// reference follows the section's new revision. Returns the committed design and section and whether
    /// each of them changed (and so must be stored).
    /// </summary>
    public static (BeamAnalysisModel, PersistedCrossSectionModel?, bool, bool) commit(BeamAnalysisModel design, PersistedCrossSectionModel? maybeCrossSectionModel)
    {
        var sectionChanged = false;
        if (maybeCrossSectionModel != null)
        {
            sectionChanged = PersistedModelUtils.commitRevision(in maybeCrossSectionModel, out maybeCrossSectionModel);

            var reference = design.crossSection.reference.GetValueOrDefault();
            reference.id = maybeCrossSectionModel.id;
            reference.revision = maybeCrossSectionModel.revision;
            design.crossSection = design.crossSection with { reference = reference };
        }

        var designChanged = PersistedModelUtils.commitRevision(in design, out design);
        return (design, maybeCrossSectionModel, designChanged, sectionChanged);
    }
}

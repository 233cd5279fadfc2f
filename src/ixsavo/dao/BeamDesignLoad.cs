using jalrofen.app;
using jalrofen.apps.persistence;
using ixsavo.model.design;

namespace ixsavo.dao
{
    /// <summary>
    /// Reads beam designs, and the custom cross-section a design refers to, from the app's persistence.
    /// </summary>
    internal static class BeamDesignLoad
    {
        private static PersistenceService persistence => PersistenceServiceInstance.current;

        public static BeamAnalysisFile? maybeLoadBeamDesign(user_context userContext, (string, string) designId, string? maybeRevision = null)
        {
            return persistence.loadObject<BeamAnalysisFile>(userContext, designId.Item1, designId.Item2, maybeRevision);
        }

        /// <summary>
        /// The design and its custom cross-section (null when the design uses a library section or none);
        /// null when the design does not exist.
        /// </summary>
        public static (BeamAnalysisFile, PersistedCrossSectionModel?)? maybeLoadBeamAndSection((string, string) designId, string? maybeRevision, user_context userContext)
        {
            var design = maybeLoadBeamDesign(userContext, designId, maybeRevision);
            if (design is null)
                return null;

            var section = maybeLoadCrossSection($"{designId.Item1}/{design.id}/cross-section", userContext, design.crossSection);
            return (design, section);
        }

        /// <summary>
        /// The stored custom cross-section the design's cross-section refers to (by id and revision) in the
        /// collection; null when it refers to a library section or none.
        /// </summary>
        public static PersistedCrossSectionModel? maybeLoadCrossSection(string collection, user_context userContext, geometry_model crossSection)
        {
            var reference = crossSection.reference;
            return reference?.id is not null && reference.Value.revision is not null
                ? persistence.loadObject<PersistedCrossSectionModel>(userContext, collection, reference.Value.id, reference.Value.revision)
                : null;
        }

        /// <summary> The ids and revisions of the stored beam designs. </summary>
        public static (string, long)[] maybeLoadAllDesigns(user_context userContext)
        {
            return persistence.listAllKeys(userContext, "beam-analysis");
        }
    }
}

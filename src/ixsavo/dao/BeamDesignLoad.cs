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

            var reference = design.crossSection.reference;
            var section = reference?.id is not null && reference.Value.revision is not null
                ? persistence.loadObject<PersistedCrossSectionModel>(userContext, $"{designId.Item1}/{design.id}/cross-section", reference.Value.id, reference.Value.revision)
                : null;
            return (design, section);
        }
    }
}

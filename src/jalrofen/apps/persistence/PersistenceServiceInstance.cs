/*
 * Static slot holding the process-wide PersistenceService, set and read elsewhere.
 */
using ixsavo.model;

namespace jalrofen.apps.persistence;

static class PersistenceServiceInstance
{
	public static PersistenceService current { get; set; }
}

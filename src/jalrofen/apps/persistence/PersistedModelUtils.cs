/*
 * Stamps PersistedModel values with identity, timestamps and a content hash that serves as the
 * revision. commitRevision hashes the model's JSON with revision cleared, and a match with the
 * stored revision means nothing changed. Otherwise it fills id and createdOn when absent, links
 * previous to the old revision, sets updatedOn and stores the new hash. commit discards the
 * changed flag, and reuseFile carries identity from an old model over to its replacement.
 */
using ixsavo.model;
using jalrofen.util;
using jalrofen.util.logging;

namespace jalrofen.apps.persistence;

static class PersistedModelUtils
{
	public static T
		commit<T>(T value) where T : PersistedModel
	{
		PersistedModelUtils.commitRevision(in value, out T committed);
		return committed;
	}

	/**
	 * @return true if the new revision is different that the provided param. False otherwise.
	 */
	public static bool
		commitRevision<T>(in T value, out T committed) where T : PersistedModel
	{
		if (value.revision != null)
		{
			string newHash = computeHash(value);
			
			// The stored hash was computed after previous and updatedOn were set, so an unchanged
			// model hashes to the same value here.
			if (newHash == value.revision)
			{
				committed = value;
				return false;
			}
		}

		var now = TimestampService.currentJavaTimestamp();
		committed = value;
		committed.id = value.id ?? UuidService.randomBase64Uuid();
		// A createdOn of 0 means unset; any existing value is kept, so only the first commit sets
		// it.
		committed.createdOn = value.createdOn == 0 ? now : value.createdOn;
		// previous takes the revision held before this commit, which is null on a first commit.
		committed.previous = committed.revision;
		committed.updatedOn = now;
		committed.revision = computeHash(committed);
		return true;
	}

	private static string computeHash<T>(T value)  where T : PersistedModel
	{
		var rev = value.revision;
		// Revision is cleared so the hash covers the content but not itself, then restored before
		// returning.
		value.revision = null;
		var json = JsonUtils.serialize(value, false);
		value.revision = rev;
		return UuidService.toBase64(UuidService.generateHash(json));
	}

	/// <summary>
	/// The new model takes the old id and creation time, and its previous points at the old
	/// revision, so a later commit continues the same chain.
	/// </summary>
	public static void reuseFile<T>(ref T newModel, in T oldModel) where T : PersistedModel
	{
		newModel.id = oldModel.id;
		newModel.previous = oldModel.revision;
		newModel.createdOn = oldModel.createdOn;
	}
}

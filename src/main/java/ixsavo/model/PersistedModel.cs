namespace ixsavo.model {
    /// <summary>
    /// A stored document: its schema version, its id and the hash chain of its revisions.
    /// </summary>
    interface PersistedModel {
        string version { get; set; }
        string id { get; set; }
        string revision { get; set; }
        string previous { get; set; }
        long createdOn { get; set; }
        long updatedOn { get; set; }
    }
}

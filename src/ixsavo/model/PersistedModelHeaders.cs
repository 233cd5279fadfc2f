using System.Runtime.Versioning;
using jalrofen.app;
using jalrofen.apps.persistence;
using jalrofen.config;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.util.net;
using ixsavo.view.app;

namespace ixsavo.model {
    /// <summary>
    /// Declares its own version with new, so code holding this object as a PersistedModel reads the
    /// inherited version member instead of this one.
    /// </summary>
    internal class PersistedModelHeaders : PersistedModel {
        /// <summary>
        /// Identifies the schema-compatible application (version) for forwards and backwards compatibility.
        /// </summary>
        new public string version { get; set; }

        /// <summary>
        /// Basic metadata
        /// </summary>
        public string id { get; set; }

        public string revision { get; set; }

        public string previous { get; set; }

        public long createdOn { get; set; }

        public long updatedOn { get; set; }
    }
}

using jalrofen.drawing;
using jalrofen.util.collections;

namespace beamer.model.render
{
    /// <summary>
    /// Holds a rasterized point path together with a legacy path and an index mapping.
    /// </summary>
    struct rasterized_path
    {
        public point[] path { get; set; }
        public point[] legacyPath { get; set; }
        public int[] maybeIndexMapping { get; set; }

        /// <summary>
        /// Returns the path array of each wrapped element, dropping the other two fields.
        /// </summary>
        public static point[][] unwrap(rasterized_path[] wrapped)
        {
            return wrapped.map(a => a.path).toArray();
        }
    }
}

using frame.model.file;

namespace frame.view.editor.view
{
    /// <summary>
    /// A beam being drawn in the frame editor: where it starts and where the finger is now, each at a node
    /// (its id) or at a free point (no id).
    /// </summary>
    internal record DrawingState
    {
        /// <summary>
        /// Both stay null until drawing starts. Each point carries its length units.
        /// </summary>
        public (string? nodeId, vector_with_units point)? drawingStart { get; set; }
        public (string? nodeId, vector_with_units point)? drawingEnd { get; set; }
    }
}

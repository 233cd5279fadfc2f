namespace frame.view.editor.view
{
    /// <summary>
    /// A node or a hinge being dragged in the frame editor: its id, the connection a dragged hinge sits on,
    /// the node it hovers over, whether it has moved and whether the connection under it needs splitting.
    /// </summary>
    internal record DraggingState
    {
        /// <summary>
        /// SupportRender compares draggingNode and hover with node ids to choose the drag and
        /// overlap colours.
        /// </summary>
        public string? draggingNode { get; set; }
        public string? draggingHinge { get; set; }
        public string? draggingParentConnection { get; set; }
        public string? hover { get; set; }
        public bool moved { get; set; }
        public bool needsSplit { get; set; }
    }
}

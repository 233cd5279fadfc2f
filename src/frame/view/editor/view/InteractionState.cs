namespace frame.view.editor.view
{
    /// <summary>
    /// Where the user is in the frame editor: what is selected, what is being dragged and what beam is being drawn.
    /// A new state has nothing selected, dragged or drawn.
    /// </summary>
    internal record InteractionState
    {
        /// <summary>
        /// Being a record, a copy made with 'with' shares these three part objects, since they are
        /// mutable classes.
        /// </summary>
        public SelectionState selection { get; set; } = new SelectionState();
        public DraggingState dragging { get; set; } = new DraggingState();
        public DrawingState drawing { get; set; } = new DrawingState();
    }
}

namespace frame.view.editor.view
{
    /// <summary>
    /// What is selected in the frame editor: a node, a hinge at a connection's end, a connection (or the load on it),
    /// and what is pre-selected (touched, not yet released).
    /// </summary>
    internal record SelectionState
    {
        /// <summary>
        /// All ids start null, meaning nothing is selected or pre-selected; isLoadSelected starts
        /// false.
        /// </summary>
        public string? selected { get; set; }
        public string? preSelected { get; set; }
        public string? selectedHingeNode { get; set; }
        public string? preSelectedHingeNode { get; set; }
        /// <summary>
        /// A pre-selected hinge is held by both its node and its connection.
        /// </summary>
        public string? preSelectedHingeConnection { get; set; }
        public string? selectedConnection { get; set; }
        public bool isLoadSelected { get; set; }
    }
}

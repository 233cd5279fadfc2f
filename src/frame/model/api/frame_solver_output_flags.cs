namespace frame.model.api {
    /// <summary> What the frame solver tells the editor: a message to show, or that the solution failed. </summary>
    internal struct frame_solver_output_flags {
        public bool displayAddOneSupport { get; set; }
        public bool displayAddMoreSupports { get; set; }
        public bool displayAddOneLoad { get; set; }
        public bool nodeEquilibriumCheckFailed { get; set; }
        public bool someLoadsIgnored { get; set; }
        public bool fatalError { get; set; }
    }
}

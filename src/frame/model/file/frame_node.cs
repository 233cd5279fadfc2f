namespace frame.model.file {
    /// <summary>
    /// A node of a frame: where it is, which of its displacements a support restrains, and the forces and
    /// moment applied to it.
    /// </summary>
    internal record frame_node {
        public string id { get; set; }
        public vector_with_units location { get; set; }

        /// <summary>
        /// Each true value restrains the node in that direction.
        /// </summary>
        public bool constraintX { get; set; }
        public bool constraintY { get; set; }
        public bool rotationConstraintZ { get; set; }

        public double? forceX { get; set; }
        public double? forceY { get; set; }
        public double? momentZ { get; set; }
    }
}

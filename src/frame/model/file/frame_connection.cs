namespace frame.model.file {
    /// <summary>
    /// A beam of a frame: the id and revision of its beam design, the nodes at its ends (A, B) and whether
    /// it is hinged there.
    /// </summary>
    internal record frame_connection {
        public string id { get; set; }
        public string revision { get; set; }
        /// <summary>
        /// Ids of entries in the frame's nodes, looked up by id.
        /// </summary>
        public string nodeA { get; set; }
        public string nodeB { get; set; }
        public bool hingeA { get; set; }
        public bool hingeB { get; set; }
    }
}

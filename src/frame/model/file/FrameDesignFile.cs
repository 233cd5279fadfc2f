using ixsavo.model;
using ixsavo.model.design;

namespace frame.model.file {
    /// <summary>
    /// A stored frame design: its nodes, the beams that connect them (each a beam design of its own, stored
    /// under the frame) and the report formatting the frame is shown in.
    /// </summary>
    internal record FrameDesignFile : PersistedModel {
        public string version { get; set; }
        public string id { get; set; }
        public string revision { get; set; }
        public string previous { get; set; }
        public long createdOn { get; set; }
        public long updatedOn { get; set; }
        public string title { get; set; }
        public string description { get; set; }

        public report_formatting format { get; set; }
        /// <summary>
        /// A new instance starts with empty arrays, not null.
        /// </summary>
        public frame_node[] nodes { get; set; } = new frame_node[0];
        public frame_connection[] connections { get; set; } = new frame_connection[0];
    }
}

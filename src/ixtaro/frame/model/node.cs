using ixtaro.numerics;

namespace ixtaro.frame.model {
    /// <summary>
    /// A node of the frame: its position, which of its displacements are held, the loads applied on it and
    /// the settlement of a held displacement.
    /// </summary>
    internal struct node {
        /// <summary>
        /// Plain doubles; computeProperties turns them into approximate numeric values.
        /// </summary>
        public double x { get; set; }
        public double y { get; set; }
        public bool restraintX { get; set; }
        public bool restraintY { get; set; }
        public bool restraintZRotation { get; set; }
        public double? fx { get; set; }
        public double? fy { get; set; }
        public double? momz { get; set; }
        /// <summary>
        /// Null is read as zero by settlementContribution.
        /// </summary>
        public NumericValue? settlementX { get; set; }
        public NumericValue? settlementY { get; set; }
    }
}

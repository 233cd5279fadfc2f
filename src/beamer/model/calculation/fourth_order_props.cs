namespace beamer.model.calculation
{
    /// <summary>
    /// This is a private data structure used only internally to the calculations.
    /// </summary>
    struct fourth_order_props
    {
        /// <summary>
        /// Ix and Iy mean the same as in computed_layer_properties: in-plane and out-of-plane
        /// stiffness.
        /// </summary>
        public double Ix { get; set; }
        public double Iy { get; set; }
    }
}

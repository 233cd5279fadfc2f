using jalrofen.vectors;

namespace beamer.model.calculation
{
    /// <summary>
    /// This is only used internally to the calculations, it's not to be given as a result or stored anywhere.
    /// Has no units at all.
    /// </summary>
    struct computed_layer_area_properties
    {
        /// <summary>
        /// Absolute coordinates; computed_shape_property_results subtracts the bounding rectangle's
        /// corner A to get centroid_x and centroid_y.
        /// </summary>
        public Vector centerOfMassInAbsoluteCoordinates { get; set; }
        public double area { get; set; }
        /// <summary>
        /// The external perimeter not incuding the inner boundaries.
        /// </summary>
        public double perimeter { get; set; }
        public bool area1Flipped { get; set; }
        public bool? area2Flipped { get; set; }
    }
}

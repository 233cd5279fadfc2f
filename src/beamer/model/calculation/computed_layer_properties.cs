using jalrofen.drawing;
using jalrofen.vectors;

namespace beamer.model.calculation
{
    /// <summary>
    /// Has no units at all.
    /// This is a result only for the layer.
    /// To get the results for the total shape, just sum the results from other structs.
    /// </summary>
    struct computed_layer_properties
    {
        /// <summary>
        /// In-plane rotational stiffness.
        /// </summary>
        public double Ix { get; set; }
        /// <summary>
        /// Out-of-plane rotational stiffness.
        /// </summary>
        public double Iy { get; set; }
        public double externalPerimeter { get; set; }
        /// <summary>
        /// Corner A of this rectangle is the origin that computed_shape_property_results measures
        /// centroid_x and centroid_y from.
        /// </summary>
        public rectangle boundingRectangle { get; set; }
        /// <summary>
        /// Both extreme fiber distances share the unitless convention stated on the struct.
        /// </summary>
        public double extremeFiberDistanceX { get; set; }
        public double extremeFiberDistanceY { get; set; }
        public double elastic_section_modulus_x { get; set; }
        public double elastic_section_modulus_y { get; set; }
        public double radius_of_gyration_xx { get; set; }
        public double radius_of_gyration_yy { get; set; }
    }
}

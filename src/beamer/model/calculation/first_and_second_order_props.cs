using jalrofen.vectors;

namespace beamer.model.calculation
{
    /// <summary>
    /// This is a private data structure used only internally to the calculations.
    /// </summary>
    struct first_and_second_order_props
    {
        /// <summary>
        /// Holds the same three values as computed_layer_area_properties, but without the flip
        /// flags.
        /// </summary>
        public Vector centerOfMass { get; set; }
        public double area { get; set; }
        public double perimeter { get; set; }
    }
}

/*
 * Combines whole-shape results with area properties and reports the centroid as the center of mass
 * offset from the bounding rectangle's corner A, not in absolute coordinates.
 */
using jalrofen.vectors;

namespace beamer.model.calculation
{
    struct computed_shape_property_results
    {
        public computed_layer_properties total { get; set; }
        public computed_layer_area_properties area_props { get; set; }
        /// <summary>
        /// Relative to bounding box corner.
        /// </summary>
        private Vector relativeCentroid { get => area_props.centerOfMassInAbsoluteCoordinates - total.boundingRectangle.A; }
        public double centroid_x => relativeCentroid.X;
        public double centroid_y => relativeCentroid.Y;
    }
}

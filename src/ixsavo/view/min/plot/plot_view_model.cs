/*
 * Per-plot geometry ready for drawing: normalized paths, axis, arrow grid and its signs, x and y
 * scales, x bounds, a minimum y, automatic critical points, and the unit semantic they belong to.
 */
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.model.plots;

namespace ixsavo.view.min.plot
{
    struct plot_view_model
    {
        public string unitSemantic;
        /// <summary>
        /// Not stored: looked up again from unitSemantic on every access, so it follows any change
        /// to that field.
        /// </summary>
        public unit_info internalUnits =>
            Units.InternalUnits[unitSemantic.getMeasurementType()];
        public Vector normalizedXPath;
        public Vector normalizedYPath;
        public Vector normalizedAxis;
        public Vector plotXEndPoints;
        public Vector arrowGridXNormalized;
        public Vector arrowGridYNormalized;
        public Bector arrowGridSign;
        public double _xscale;
        public double _yscale;
        public double xMin;
        public double xMax;
        public NumericValue ymin;
        public NumericVector[] autoCriticalPoints;
    }
}

/*
 * Describes one shape property: its key, category, measurement and unit kind, flags and render
 * info; null fields mean none given.
 */
using ixtaro.numerics;

namespace beamer.model.db
{
    class PropertyInfo
    {
        public shape_property_key? key;
        public category? category { get; set; }
        public MeasurementType? measurementType;
        public bool isString { get; set; }
        public bool isSystem { get; set; }
        public bool isDisabled { get; set; }
        public ShapeDbPropertyRenderInfo view;
        public unit_info? unitType;
    }
}

/*
 * Base for serializers tied to one concrete cross-section model type; setModel stores the model
 * for subclasses, and read turns the distance between two points of a serialized section into a
 * length value.
 */
using ixtaro.numerics;
using ixsavo.crosssection.serialization;
using static ixsavo.crosssection.serialization.direction;
using System.Runtime.CompilerServices;

namespace beamer.model.crosssection
{
    abstract class CrossSectionSerializer<T> : ICrossSectionSerializer where T : CrossSectionModel
    {
        protected T model;
        public abstract (string, value_with_units)[] readValues();
        /// <summary>
        /// The cast throws InvalidCastException when the model is not a T.
        /// </summary>
        public void setModel(CrossSectionModel model) => this.model = (T)model;

        public abstract void setValues(serialized_section source);

        protected static value_with_units read(serialized_section source, string key, int a, int b, direction direction, int aPath = 0, int bPath = 0, double? multiplier = null)
        {
            // Picks the axis that survives the product below; any other direction value throws.
            var (dirX, dirY) = direction switch
            {
                vertical => (0, 1),
                horizontal => (1, 0),
                _ => throw new SwitchExpressionException(direction),
            };

            // Point a of path aPath minus point b of path bPath, masked to one axis: (3,4)-(1,1)
            // taken vertically gives (0,3), length 3.
            var l = ((jalrofen.vectors.Vector)source.paths[aPath][a] - (jalrofen.vectors.Vector)source.paths[bPath][b]) * (jalrofen.vectors.Vector)((double)dirX, (double)dirY);
            double L = l.Magnitude;

            // A null multiplier makes the product null, so ?? keeps the unscaled length.
            L = multiplier * L ?? L;

            value_with_units result = L.withUnitsOf(MeasurementType.Length);

            if (!source.units.ContainsKey(key)) return result;
            // Without a units entry for key, the value keeps its default length units.
            return result.CopyWithDisplayUnitsOf(source.units[key]);
        }
    }
}

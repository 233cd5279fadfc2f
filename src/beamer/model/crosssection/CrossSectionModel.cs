/*
 * Base contract for every section shape: a render key, unit-aware default setup, a list of wall
 * thicknesses, a list of (x, y) rectangle extents, and a category.
 */
using beamer.model.material;
using jalrofen.config;
using ixtaro.numerics;

namespace beamer.model.crosssection
{
    abstract class CrossSectionModel
    {
        /// <summary>
        /// The default wall thickness used by the subclasses, given in the dimension units passed
        /// to init.
        /// </summary>
        internal const double DefaultModelThickness = 0.15;
        public abstract string renderHint { get; }

        public abstract void init(LightweightUserUnitsFacade units);

        public abstract double[] getThicknesses();

        public abstract (double x, double y)[] getRects();

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so any reference-type field is shared between the
        /// original and the clone.
        /// </summary>
        public CrossSectionModel Clone()
        {
            return (CrossSectionModel) MemberwiseClone();
        }

        public abstract ShapeSelector getCategory();
    }
}

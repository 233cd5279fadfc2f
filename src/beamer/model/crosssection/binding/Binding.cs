/*
 * Links one editable section value to a dimension drawn on screen. bind wraps shape-typed
 * accessors into getter and setter delegates that take the base model. configure sets the label
 * side, level and two endpoint indices, and each endpoint can come from the first or the second
 * rasterized path. readPointA and readPointB resolve those endpoints against the paths passed in.
 * Each builder method returns the same instance so calls can be chained.
 */
using System;
using beamer.model.db;
using beamer.model.render;
using jalrofen.vectors;
using ixtaro.numerics;

namespace beamer.model.crosssection.binding
{
    internal class Binding
    {
        public shape_property_key[] propertyKeys;

        public LabelSide labelSide { get; private set; }

        /// <summary>
        /// Path selectors hold only 0 or 1, as set by configure. The paired indices point into that
        /// path's points.
        /// </summary>
        int screenPointAPath { get; set; }
        int screenPointAIndex { get; set; }
        int screenPointBPath { get; set; }
        int screenPointBIndex { get; set; }

        public int Level { get; private set; }

        /// <summary>
        /// The key is built from ValueTuple.ToString over the endpoints, side and level. Two
        /// bindings with identical placement therefore produce the same key whatever value they
        /// edit.
        /// </summary>
        public string key =>
            (screenPointAPath, screenPointAIndex, screenPointBPath, screenPointBIndex, labelSide, Level).ToString();

        public bool omitInSummary { get; set; }

        public Func<CrossSectionModel, value_with_units> getter { get; set; }

        Action<CrossSectionModel, value_with_units> setter { get; set; }

        /// <summary>
        /// The lambdas cast the base model to T, so passing any other section type throws
        /// InvalidCastException when getter or write is used.
        /// </summary>
        public Binding bind<T>(Func<T, value_with_units> _getter, Action<T, value_with_units> _setter)
            where T : CrossSectionModel
        {
            getter = model => _getter((T) model);
            setter = (model, value) => _setter((T) model, value);
            return this;
        }

        /// <summary>
        /// This invokes the delegate stored by bind. Before bind has run, setter is null and the
        /// call throws NullReferenceException.
        /// </summary>
        public void write(CrossSectionModel model, value_with_units value)
        {
            setter(model, value);
        }

        public Binding _omitInSummary()
        {
            this.omitInSummary = true;
            return this;
        }

        public Binding configure(LabelSide dimensionType, int level = 0)
        {
            labelSide = dimensionType;
            Level = level;
            return this;
        }

        /// <summary>
        /// Each flag picks path 1 when true and path 0 by default. A and B are indices within
        /// whichever path is picked.
        /// </summary>
        public Binding configure(int A, int B, bool pointAIsInSecondPath = false,
            bool pointBIsInSecondPath = false)
        {
            screenPointAIndex = A;
            screenPointBIndex = B;
            screenPointAPath = pointAIsInSecondPath ? 1 : 0;
            screenPointBPath = pointBIsInSecondPath ? 1 : 0;
            return this;
        }

        public Binding labelAs(params shape_property_key[] _columnTypes)
        {
            this.propertyKeys = _columnTypes;
            return this;
        }

        /// <summary>
        /// If the path has an index mapping, the stored index is translated through it. Otherwise
        /// the raw index reads legacyPath directly. The paths array needs a second entry whenever
        /// this endpoint was configured into the second path.
        /// </summary>
        public Vector readPointA(rasterized_path[] paths)
        {
            var path = paths[screenPointAPath];
            return path.legacyPath[path.maybeIndexMapping?[screenPointAIndex] ?? screenPointAIndex];
        }

        public Vector readPointB(rasterized_path[] paths)
        {
            var path = paths[screenPointBPath];
            return path.legacyPath[path.maybeIndexMapping?[screenPointBIndex] ?? screenPointBIndex];
        }
    }
}

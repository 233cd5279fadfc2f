/*
 * Converts a material's optional positive and negative bending strengths into flat limit lines
 * across the partitioned spans. Each strength is read in default units and passed to
 * LimitPlots.maybeFlatLine.
 */
#nullable enable

using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.design;
using ixsavo.model.calculation;

namespace ixsavo.model.limitplots
{
    internal static class BendingStressLimit
    {
        public static (NumericValue[], NumericVector)? maybeBendingStrength(span_description[] partitioned, material_model material)
        {
            double? value = material.bendingStrength?.ValueInDefaultUnits;
            // The nullable double is cast only when present, so a material without this strength
            // passes a null argument rather than zero.
            NumericValue? arg = value.HasValue ? (NumericValue)value.GetValueOrDefault() : null;
            return LimitPlots.maybeFlatLine(partitioned, arg);
        }

        public static (NumericValue[], NumericVector)? maybeNegativeBendingStrength(span_description[] partitioned, material_model material)
        {
            double? value = material.negativeBendingStrength?.ValueInDefaultUnits;
            NumericValue? arg = value.HasValue ? (NumericValue)value.GetValueOrDefault() : null;
            return LimitPlots.maybeFlatLine(partitioned, arg);
        }
    }
}

/*
 * Builds the allowable deflection for each span as its length divided by a denominator. It returns
 * the per-span values paired with the denominator used, plus a joined plot vector that repeats
 * each value over that span's points.
 */
#nullable enable


using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.design;
using ixsavo.model.calculation;

namespace ixsavo.model.limitplots
{
    internal static class DeflectionLimit
    {
        public static ((NumericValue, double)[], NumericVector)? deltaLimitBySpan(double deflectionLimitDenominator, span_description[] partitioned)
        {
            var array = partitioned.map<span_description, (NumericValue, NumericVector, double)>(a =>
            {
                NumericValue spanLength = a.spanLength;
                // Cantilevers use half the denominator, which doubles their allowance. For
                // example, with 360 a 3.0 cantilever gets 3.0/180 ≈ 0.0167, while a normal span
                // gets 3.0/360 ≈ 0.0083.
                double num = a.isCantilever ? deflectionLimitDenominator / 2.0 : deflectionLimitDenominator;
                NumericValue one = (1.0 / num).pure() * spanLength;
                return (one, NumericVector.ofSize(a.dataPointCount).withValue(one), num);
            }).toArray();
            return (
                array.map<(NumericValue, NumericVector, double), (NumericValue, double)>(a => (a.Item1, a.Item3)).toArray(),
                LimitPlots.maybeJoin(array.map<(NumericValue, NumericVector, double), NumericVector>(a => a.Item2).toArray()));
        }
    }
}

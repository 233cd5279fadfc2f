/*
 * Turns cross-section geometry and beam reaction curves into stress plots.
 * computeIntermediateStressResultVertical builds dimensionless shear and bending multiplier
 * profiles along the cross-section axis. computeIntermediateStressResultHorizontal reduces those
 * profiles to one peak shear multiplier and top and bottom bending multipliers. The vertical plot
 * methods scale a whole profile by one shear or moment value, while the horizontal and ruler
 * methods scale the longitudinal shear and moment curves by the peak multipliers. The vertical
 * intermediate result must exist first, since every other method reads it directly or through the
 * horizontal result.
 */
using System;
using System.Linq;
using static jalrofen.util.collections.SystemCollectionsExtensions;
using static ixtaro.numerics.NumericsExtensions;
using jalrofen.vectors;
using ixtaro.numerics;
using beamer.crosssection;
using beamer.model.crosssection;
using beamer.model.calculation;
using beamer.model.render;
using ixsavo.model.solver;
using ixsavo.model.plots;
namespace ixsavo.calculation
{
    static class CrossSectionStress
    {
        /// <summary>
        /// Input: <br/>
        /// - Set of layers for which stress results will be computed (crossSectionLayersSubset)<br/>
        /// - y-axis vector system of the entire cross-section (crossSectionAxisY)<br/>
        /// - moment of inertia of the entire cross section (momentOfInertia)<br/>
        /// <br/>
        /// Output: <br/>
        /// - crossSectionAxis is crossSectionAxisY as a NumericVector.
        /// - shearStressMultiplier is a vector system of the cross-section representing dimensionless shearing stress values.
        /// - bendingStressMultiplier is a vector system of the cross-section representing dimensionless bending stress values.
        /// </summary>
        public static intermediate_stress_result_vertical computeIntermediateStressResultVertical(
            (rasterized_path[] crossSectionLayersSubset, computed_shape_property_results crossSectionProps) model,
            Vector crossSectionAxisY, value_with_units momentOfInertia)
        {
            // Both profile calculators receive this same props object, holding the moment of
            // inertia in default units and the Y coordinate of the cross-section's area center of
            // mass.
            internal_stress_props servicingProps = new internal_stress_props
            {
                Ix = momentOfInertia.ValueInDefaultUnits,
                centerOfMassInAbsoluteCoordinatesY = model.crossSectionProps.area_props.centerOfMassInAbsoluteCoordinates.Y,
            };
            // Only the shear profile depends on the chosen layer subset; the normal stress profile
            // is derived from the axis and the shared props alone.
            var shearStress = InternalStressProfileMultipliers.calculateShearStressProfileMultiplier(crossSectionAxisY, model.crossSectionLayersSubset, servicingProps);
            var normalStress = InternalStressProfileMultipliers.calculateNormalStressProfileMultiplier(crossSectionAxisY, servicingProps);
            return new intermediate_stress_result_vertical
            {
                crossSectionAxis = NumericVector.approx(crossSectionAxisY),
                shearStressMultiplier = shearStress,
                bendingStressMultiplier = normalStress
            };
        }
        /// <summary>
        /// The shear peak keeps its sign, for example Max 3 and Min -7 gives -7; the bending values
        /// are taken from the first and last entries of the bending multiplier vector.
        /// </summary>
        public static intermediate_stress_result_horizontal computeIntermediateStressResultHorizontal(intermediate_stress_result_vertical v)
        {
            return new intermediate_stress_result_horizontal
            {
                maxShearStressMultiplier = getAbsMaxFromAggregationVector(v.shearStressMultiplier.Aggregation),
                maxBendingStressMultiplierTop = v.bendingStressMultiplier.First,
                maxBendingStressMultiplierBottom = v.bendingStressMultiplier.Last
            };
        }
        public static plot_model computeMaxStressPlotsVertical_Shear(intermediate_stress_result_vertical intermediateResult,
            NumericVector maybeShearPlot, solver_output_flags? solverOutputFlags)
        {
            NumericValue shearAtX;
            // A missing plot, absent flags or displayShear false all fall back to a factor of 1,
            // so the plot then shows the raw multiplier profile.
            if (maybeShearPlot == null || !(solverOutputFlags?.displayShear ?? false))
            {
                // At the x of max stress in the longitudinal axis, the shear is assumed to be equal to 100%
                shearAtX = 1;
            }
            else
            {
                // Uses the aggregation's X and Y components and keeps the one with the larger
                // magnitude, sign included.
                shearAtX = getAbsMaxFromAggregationVector(maybeShearPlot.Aggregation);
            }
            // When the flags are absent, the unit choice defaults to false, which selects the
            // dimensionless unit.
            return computeVerticalPlotsShear(intermediateResult, intermediateResult.crossSectionAxis,
                shearAtX, solverOutputFlags?.displayShearAndMomentResults ?? default);
        }
        public static (plot_model momentTop, plot_model momentBottom) computeMaxStressPlotsVertical_Bending(intermediate_stress_result_vertical intermediateResult,
            NumericVector maybeMomentPlot, solver_output_flags? solverOutputFlags)
        {
            var aggr = maybeMomentPlot?.Aggregation;
            NumericValue momentAtLocation, momentAtLocation2;
            // The factor falls back to 1 when displayMoment is off or absent, or when the moment
            // plot is null; otherwise the two plots use the minimum and the maximum moment.
            momentAtLocation = ((!(solverOutputFlags?.displayMoment ?? false)) ? null : aggr?.Min) ?? 1;
            momentAtLocation2 = ((!(solverOutputFlags?.displayMoment ?? false)) ? null : aggr?.Max) ?? 1;
            return (
                computeVerticalPlotsBending(intermediateResult, intermediateResult.crossSectionAxis,
                    momentAtLocation, solverOutputFlags?.displayShearAndMomentResults ?? default),
                computeVerticalPlotsBending(intermediateResult, intermediateResult.crossSectionAxis,
                    momentAtLocation2, solverOutputFlags?.displayShearAndMomentResults ?? default)
                );
        }
        public static internal_stress_horizontal_plots? computeMaxStressPlotsHorizontal(intermediate_stress_result_horizontal intermediateResult,
            NumericVector[] maybeShearPlot, NumericVector[] maybeMomentPlot)
        {
            // Both arrays are non-null past this check, so the null-conditional calls below never
            // short-circuit.
            if (maybeShearPlot == null || maybeMomentPlot == null)
            {
                return null;
            }

            // Every per-span curve is scaled by one peak multiplier; the moment curves are scaled
            // twice, once for the top value and once for the bottom value.
            var shearPlot = maybeShearPlot?.map(a => a * intermediateResult.maxShearStressMultiplier.approx()).toArray();
            var momentPlot = maybeMomentPlot?.map(a => a * intermediateResult.maxBendingStressMultiplierTop.approx()).toArray();
            var momentPlot2 = maybeMomentPlot?.map(a => a * intermediateResult.maxBendingStressMultiplierBottom.approx()).toArray();
            // Joins the per-span vectors into one vector spanning all spans, passing a null array
            // through as null.
            NumericVector maybeJoin(NumericVector[] v)
            {
                if (v == null)
                {
                    return null;
                }
                return NumericVector.Join(v);
            }
            return new internal_stress_horizontal_plots
            {
                longitudinalShearStressBySpan = shearPlot,
                longitudinalShearStress = maybeJoin(shearPlot),
                longitudinalBendingStressTopBySpan = momentPlot,
                longitudinalBendingStressTop = maybeJoin(momentPlot),
                longitudinalBendingStressBottomBySpan = momentPlot2,
                longitudinalBendingStressBottom = maybeJoin(momentPlot2)
            };
        }
        /// <summary>
        /// Shear and bending each get their own scaling value and unit flag, so one can be shown in
        /// pressure units while the other stays dimensionless.
        /// </summary>
        public static internal_stress_vertical_plots computeVerticalPlots(intermediate_stress_result_vertical intermediateResult,
            NumericVector yAxisValues,
            NumericValue shearAtX, NumericValue momentAtX, bool displayShearUnits, bool displayMomentUnits)
        {
            return new internal_stress_vertical_plots
            {
                crossSectionShearStressProfile = computeVerticalPlotsShear(intermediateResult, yAxisValues,
                shearAtX, displayShearUnits),
                crossSectionNormalStressProfile = computeVerticalPlotsBending(intermediateResult, yAxisValues,
                momentAtX, displayMomentUnits),
            };
        }
        /// <summary>
        /// yAxisValues - matches x of the plot, <br/>
        /// cross-section axis <br/>
        /// </summary>
        public static plot_model computeVerticalPlotsShear(intermediate_stress_result_vertical intermediateResult,
            NumericVector yAxisValues, NumericValue shearAtX, bool displayShearUnits)
        {
            // Each multiplier is scaled by shearAtX; for example, a factor of 2 turns a multiplier
            // of 0.75 into 1.5, while x keeps the given axis values unchanged.
            return new plot_model
            {
                x = yAxisValues,
                y = shearAtX * NumericVector.approx(intermediateResult.shearStressMultiplier),
                unitSemantic = displayShearUnits ? "pressure" : "dimensionless"
            };
        }
        /// <summary>
        /// yAxisValues - matches x of the plot, <br/>
        /// cross-section axis <br/>
        /// </summary>
        public static plot_model computeVerticalPlotsBending(intermediate_stress_result_vertical intermediateResult,
            NumericVector yAxisValues, NumericValue momentAtX, bool displayMomentUnits)
        {
            // Same scaling as the shear plot, applied to the bending multiplier profile; a
            // negative momentAtX flips the sign of the whole profile.
            return new plot_model
            {
                x = yAxisValues,
                y = momentAtX * NumericVector.approx(intermediateResult.bendingStressMultiplier),
                unitSemantic = displayMomentUnits ? "pressure" : "dimensionless"
            };
        }
        /// <summary>
        /// Shear forces are scaled by the peak shear multiplier, and moments by the top and bottom
        /// bending multipliers, reusing the reaction plot's X positions.
        /// </summary>
        public static internal_stress_ruler_values computeHorizontalPlotValues(shear_moment_deflection_plots reactionPlotValues, intermediate_stress_result_horizontal intermediateResult)
        {
            return new internal_stress_ruler_values
            {
                x = reactionPlotValues.X,
                shearStress = reactionPlotValues.Forces * intermediateResult.maxShearStressMultiplier.approx(),
                bendingStressTop = reactionPlotValues.Moments * intermediateResult.maxBendingStressMultiplierTop.approx(),
                bendingStressBottom = reactionPlotValues.Moments * intermediateResult.maxBendingStressMultiplierBottom.approx()
            };
        }
        /// <summary>
        /// Used for plot aggregations, whose X and Y components are compared here.
        /// </summary>
        static NumericValue getAbsMaxFromAggregationVector(NumericVector aggr)
        {
            NumericValue getAbsMaxFromAggregationVector(NumericValue a, NumericValue b)
            {
                // On equal magnitudes the second argument wins; for example X = -4 and Y = 4
                // returns 4.
                return a.Abs() > b.Abs() ? a : b;
            }
            return getAbsMaxFromAggregationVector(aggr.X, aggr.Y);
        }
        /// <summary>
        /// Used for the shear multiplier aggregation, comparing its Max and Min values.
        /// </summary>
        static double getAbsMaxFromAggregationVector(Vector.VectorAggregation aggr)
        {
            double getAbsMaxFromAggregationVector(double a, double b)
            {
                return Math.Abs(a) > Math.Abs(b) ? a : b;
            }
            // Because Min is passed second, it wins a tie in magnitude; for example Max 5 and Min
            // -5 returns -5.
            return getAbsMaxFromAggregationVector(aggr.Max, aggr.Min);
        }
    }
}

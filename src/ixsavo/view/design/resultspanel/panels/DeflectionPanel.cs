/*
 * Shows deflection results as a chart page with an equations module and optional rows for the
 * deflection limit, the maximum deflection and the capacity ratio. create builds those rows only
 * when enableStrengthOutput is set, and receiveProps fills them from the deflection load ratio of
 * each update. getEquationRow offers a deflection equation row only when the solver flags ask for
 * it.
 */
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.core.config;
using jalrofen.util.collections;
using jalrofen.view;
using jalrofen.core;
using jalrofen.util;
using jalrofen;

using YamlDotNet;

using ixsavo.view.design.editor;
using ixsavo.view.crosssections.summary;
using ixsavo.view.design.controller;
using static jalrofen.util.collections.SystemCollectionsExtensions;
using ixtaro.drawing.structuredtext;
using ixsavo.view.client;
using ixsavo.view.min.diagrams;
using ixsavo.model.equations;
using ixsavo.model.solver;
using strings = ixtaro.strings;

namespace ixsavo.view.design.resultspanel.panels {
    class DeflectionPage: ChartPageWithEquations, ResultPage {
        /// <summary>
        /// The limit row is nullable; max and percent use null! and are likewise left unset without
        /// strength output.
        /// </summary>
        private DetailsPropertyView? limit;
        private DetailsPropertyView max = null!;
        private DetailsPropertyView percent = null!;

        public override string title => NLStrings.Current[strings.deflection_labels.deflection].toLocalized();

        public DeflectionPage() {
            helper = new DeflectionDiagramHelper();
        }
        public override void create() {
            base.create();

            if (enableStrengthOutput) {
                limit = new DetailsPropertyView() {
                    symbol = new SubscriptedText { Text = nl.strings/strings.deflection_symbols.delta_symbol, Subscript = "n" },
                    description = nl.strings/strings.deflection_deflection.deflection_limit,
                    drawTopBorder = true,
                };
                max = new DetailsPropertyView() {
                    symbol = new SubscriptedText { Text = nl.strings/strings.deflection_symbols.delta_symbol, Subscript = "max" },
                    description = nl.strings/strings.deflection_deflection.maximum_deflection,
                };
                percent = new DetailsPropertyView() {
                    description = nl.strings/strings.deflection_limits.capacity,
                };
            }

            addSubviews(new IPortableView[] {
                max, limit, percent,
            }.notNull().toArray());

            // Display order shows maximum and capacity before the limit, then the chart and
            // equations.
            children = new IPortableView[] {
                max, percent, limit,
                diagramsView, equationsModuleView,
            };
        }
        public override void receiveProps(min.plot.diagrams_update update) {
            base.receiveProps(update);

            // Returns before touching rows that were never built.
            if (!enableStrengthOutput) { return; }

            // A null loadRatios gives a null limiter, so each caption is formatted from a null
            // value; values use the deflection unit kind through the controller.
            var limiter = update.results.loadRatios?.deflection;
            max!.caption = LimitUtils.format(controller, limiter?.maxAbsolute, "deflection");
            limit!.caption = LimitUtils.format(controller, limiter?.limit, "deflection");
            percent!.caption = LimitUtils.percent(limiter?.ratio);
        }

        protected override (object symbol, (string, SumArray) value, EquationPartition fullEq)? getEquationRow(
            EquationPartition equations, bool usingAbsoluteCoords, LightweightUserUnitsFacade userUnits, number_display_formatting notation, string xVariableName,
            solver_output_flags? flags
        ) {
            // A null flags object also fails the != true test, so no row is returned unless
            // displayDeflectionEquations is exactly true.
            if (flags?.displayDeflectionEquations != true) { return null; }
            // The equation row uses the aggregate delta coefficients of the partition with the
            // deflection unit kind.
            return (DeflectionDiagramHelper.symbol, EquationsClient.generateEquationView(usingAbsoluteCoords, equations, equations.aggregate.deltaCoefficients, "deflection", xVariableName, userUnits, notation), equations);
        }
    }
}

/*
 * Shows the compressive axial force result page, adding optional rows to the base chart and
 * equations: allowed compressive strength, peak compressive load, capacity ratio and three
 * buckling strength limits. create builds these rows only when strength output is enabled.
 * receiveProps later fills their captions from each diagrams update, so create must run before
 * receiveProps. The equation row is built from the force x coefficients of the aggregated
 * equations.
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
using ixtaro.strings;
using ixsavo.view.client;
using ixsavo.view.min.diagrams;
using ixsavo.model.strength;
using ixsavo.model.equations;
using ixsavo.model.solver;
using ixtaro.numerics;
using strings = ixtaro.strings;

namespace ixsavo.view.design.resultspanel.panels {
    class CompressiveForcePage: ChartPageWithEquations, ResultPage {
        /// <summary>
        /// Nullable because it is created only when strength output is enabled.
        /// </summary>
        private DetailsPropertyView? allowedCompression;
        /// <summary>
        /// Declared non-null but assigned only inside the strength-output branch of create.
        /// </summary>
        private DetailsPropertyView maxCompresion = null !;
        private DetailsPropertyView compressionRatio = null !;
        private DetailsPropertyView? flexuralBucklingXX;
        private DetailsPropertyView? flexuralBucklingYY;
        private DetailsPropertyView? torsionalBuckling;

        public override string title => nl.strings/strings.deflection_labels.compressive_force;

        public CompressiveForcePage() {
            // Set in the constructor so the helper is in place before create runs.
            helper = new CompressiveForceDiagramHelper();
        }
        public override void create() {
            base.create();

            if (enableStrengthOutput) {
                allowedCompression = new DetailsPropertyView() {
                    symbol = new SubscriptedTextRatio {
                        Numerator = new SubscriptedText { Text = "P", Subscript = "n" },
                        Denominator = new SubscriptedText { Text = "Ω", Subscript = "c" },
                    },
                    description = nl.strings/strings.deflection_axial_force.allowable_compressive_strength,
                    drawTopBorder = true,
                };
                maxCompresion = new DetailsPropertyView {
                    symbol = new SubscriptedText { Text = "P", Subscript = "max" },
                    description = nl.strings/strings.deflection_axial_force.maximum_compressive_load,
                };
                compressionRatio = new DetailsPropertyView {
                    description = nl.strings/strings.deflection_limits.capacity,
                };

                flexuralBucklingXX = new DetailsPropertyView {
                    description = nl.strings/strings.deflection_axial_force.flexural_buckling_xx,
                };
                flexuralBucklingYY = new DetailsPropertyView {
                    description = nl.strings/strings.deflection_axial_force.flexural_buckling_yy,
                };
                torsionalBuckling = new DetailsPropertyView {
                    description = nl.strings/strings.deflection_axial_force.torsional_buckling,
                };
            }

            // notNull drops the views left null when strength output is disabled. Attach order
            // here differs from the display order set in children.
            addSubviews(new IPortableView[] {
                maxCompresion, allowedCompression, compressionRatio, flexuralBucklingXX, flexuralBucklingYY, torsionalBuckling,
            }.notNull().toArray());

            // Display order is max load, ratio, allowed strength, the three buckling rows, then
            // the diagram and the equations.
            children = new IPortableView[] {
                maxCompresion, compressionRatio, allowedCompression, flexuralBucklingXX, flexuralBucklingYY, torsionalBuckling, diagramsView, equationsModuleView,
            };
        }
        public override void receiveProps(min.plot.diagrams_update update) {
            base.receiveProps(update);

            // The detail views exist only when strength output is enabled, so the non-null
            // assertions below depend on this early return.
            if (!enableStrengthOutput) { return; }

            var limit = update.results.limitPlots?.compressionLimit;
            // A missing limit plot passes null through to format.
            allowedCompression!.caption = format(limit?.allowed);

            var limiter = update.results.loadRatios?.compressive;
            maxCompresion!.caption = format(limiter?.maxAbsolute);
            // The ratio is shown as a percentage, not in force units.
            compressionRatio!.caption = LimitUtils.percent(limiter?.ratio);

            var _theme = Presentation.Current.lightThemeAlpha;

            var strengthResults = update.results.limitPlots?.compressionLimit?.allowedBreakdown;
            formatStrength(flexuralBucklingXX!, strengthResults?.flexuralBucklingXX);
            formatStrength(flexuralBucklingYY!, strengthResults?.flexuralBucklingYY);
            formatStrength(torsionalBuckling!, strengthResults?.torsionalBuckling);
            // Runs once, after every caption and visibility flag has been set.
            relayout();

            // Formats a value as a force with the controller's settings; fallback is passed
            // through for missing values.
            string? format(NumericValue? value, string? fallback = null) => LimitUtils.format(controller, value, "force", fallback);
            void formatStrength(DetailsPropertyView view, strength_result? result) {
                // Because && binds tighter than ||, the entry is empty when there is no result, or
                // when its value is null and it is flagged not applicable. A null value with
                // notApplicable false instead gets the "unknown" fallback.
                var empty = result is null || result.value is null && result?.notApplicable == true;
                view.caption = empty ? nl.strings/strings.deflection_limits.not_applicable : format(result?.value, nl.strings/strings.deflection_limits.unknown);
                // A row is hidden only when its breakdown entry is absent. A not-applicable entry
                // stays visible with that caption.
                view.hide = result == null;

                // Every buckling row gets the subtle foreground from the light theme, whatever its
                // value.
                view.NormalStyle = new stylesheet {
                    ForegroundColor = _theme.subtle.foreground,
                    SoftForegroundColor = _theme.subtle.foreground,
                };
            }
        }

        /// <summary>
        /// Pairs the tensile-force symbol with an equation view built from the aggregate force x
        /// coefficients, and returns the full partition as the third item.
        /// </summary>
        protected override (object symbol, (string, SumArray) value, EquationPartition fullEq)? getEquationRow(EquationPartition equations, bool usingAbsoluteCoords, LightweightUserUnitsFacade userUnits, number_display_formatting notation, string xVariableName, solver_output_flags? flags) => (
            TensileForceDiagramHelper.symbol,
            EquationsClient.generateEquationView(usingAbsoluteCoords, equations, equations.aggregate.forceXCoefficients, "force", xVariableName, userUnits, notation),
            equations
        );
    }
}

/*
 * Shows bending stress results for the bottom face as a chart page, with optional rows for the
 * tension and compression limits. The constructor installs the diagram helper. create builds the
 * rows, plus a vertical diagrams view for premium users, and receiveProps fills the row captions
 * from each solver update. The limit, maximum and capacity rows are built only when
 * enableStrengthOutput is set, so create has to run before receiveProps writes their captions.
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
using static jalrofen.util.collections.SystemCollectionsExtensions;
using ixtaro.drawing.structuredtext;
using ixsavo.view.min.diagrams;
using ixsavo.model.equations;
using ixsavo.model.solver;
using strings = ixtaro.strings;

namespace ixsavo.view.design.resultspanel.panels {
    class BottomBendingStressPage: ChartPage, ResultPage {
        /// <summary>
        /// The tension limit row is nullable because it is built only when strength output is
        /// enabled; the null-forgiving fields below are also left unset in that case.
        /// </summary>
        private DetailsPropertyView? strenghTension;
        private DetailsPropertyView maxTension = null !;
        private DetailsPropertyView percentTension = null !;
        private DetailsPropertyView? strengthCompression;
        private DetailsPropertyView maxCompression = null !;
        private DetailsPropertyView percentCompression = null !;

        /// <summary>
        /// The title is rebuilt on each read from the current localized strings: the bending stress
        /// label followed by the bottom label in parentheses.
        /// </summary>
        public override string title => string.Concat(NLStrings.Current[strings.deflection_labels.bending_stress].toLocalized(), " (", NLStrings.Current[strings.deflection_labels.bottom].toLocalized(), ")");

        public BottomBendingStressPage() {
            helper = new BottomBendingStressDiagramHelper();
        }
        public override void create() {
            base.create();

            // The vertical diagrams view is created only for premium users. Otherwise it stays
            // null, notNull drops it from the subviews, and the ?. call in
            // triggerClearInteractionConditionally skips it.
            if (App.Current.isPremium) {
                maybeVerticalDiagramsView = new DesignVerticalDiagramsView {
                    focusContext = focusContext,
                    designViewController = controller
                };
            }

            if (enableStrengthOutput) {
                // Both limit rows use the subscript n and both maximum rows use max. Only this
                // first row draws a top border, so the group of rows opens with a border.
                strenghTension = new DetailsPropertyView() {
                    symbol = new SubscriptedText { Text = nl.strings/strings.deflection_symbols.bending_stress_symbol, Subscript = "n" },
                    description = nl.strings/strings.deflection_bending_stress.limit_tension,
                    drawTopBorder = true,
                };
                maxTension = new DetailsPropertyView() {
                    symbol = new SubscriptedText { Text = nl.strings/strings.deflection_symbols.bending_stress_symbol, Subscript =  "max" },
                    description = nl.strings/strings.deflection_bending_stress.maximum_tension,
                };
                percentTension = new DetailsPropertyView() {
                    description = nl.strings/strings.deflection_limits.capacity,
                };

                strengthCompression = new DetailsPropertyView() {
                    symbol = new SubscriptedText { Text = nl.strings/strings.deflection_symbols.bending_stress_symbol, Subscript = "n" },
                    description = nl.strings/strings.deflection_bending_stress.limit_compression,
                };
                maxCompression = new DetailsPropertyView() {
                    symbol = new SubscriptedText { Text = nl.strings/strings.deflection_symbols.bending_stress_symbol, Subscript =  "max" },
                    description = nl.strings/strings.deflection_bending_stress.maximum_compression,
                };
                percentCompression = new DetailsPropertyView() {
                    description = nl.strings/strings.deflection_limits.capacity,
                };
            }

            // notNull removes every view that was not built, so only existing rows and the premium
            // view are added as subviews.
            addSubviews(new IPortableView[] {
                strenghTension, maxTension, percentTension, strengthCompression, maxCompression, percentCompression, maybeVerticalDiagramsView,
            }.notNull().toArray());

            // children sets the display order, which differs from the add order: the maximum and
            // capacity rows come before the limit rows, followed by the diagrams.
            children = new IPortableView[] {
                maxTension, percentTension, maxCompression, percentCompression, strenghTension, strengthCompression,
                diagramsView, maybeVerticalDiagramsView,
            };
        }
        public override void receiveProps(min.plot.diagrams_update update) {
            base.receiveProps(update);

            // Without strength output the rows were never created, so returning here keeps the
            // code from writing captions to null fields.
            if (!enableStrengthOutput) { return; }

            // A missing level anywhere in the stress ratios gives a null limiter, and its null
            // limit, maximum and ratio are passed as they are to LimitUtils.
            var limiter = update.results.stressRatios?.bendingStrengthTensionBottom;
            strenghTension!.caption = LimitUtils.format(controller, limiter?.limit, "pressure");
            maxTension!.caption = LimitUtils.format(controller, limiter?.maxAbsolute, "pressure");
            percentTension!.caption = LimitUtils.percent(limiter?.ratio);

            // The same variable is reused for the compression values of the bottom face, formatted
            // with the same pressure unit kind.
            limiter = update.results.stressRatios?.bendingStrengthCompressionBottom;
            strengthCompression!.caption = LimitUtils.format(controller, limiter?.limit, "pressure");
            maxCompression!.caption = LimitUtils.format(controller, limiter?.maxAbsolute, "pressure");
            percentCompression!.caption = LimitUtils.percent(limiter?.ratio);
        }

        /// <summary>
        /// This overload accepts equation data and does nothing with it; this page does not derive
        /// from ChartPageWithEquations.
        /// </summary>
        public void receiveProps((EquationPartition[], bool, solver_output_flags?) props) {}

        public override void triggerClearInteractionConditionally(FocusableView excludedView) {
            base.triggerClearInteractionConditionally(excludedView);
            // The call is forwarded so the optional vertical diagrams view also clears its
            // interaction; the ?. covers sessions without the premium view.
            maybeVerticalDiagramsView?.triggerClearInteractionConditionally(excludedView);
        }
    }
}

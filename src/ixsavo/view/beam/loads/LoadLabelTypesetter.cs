/*
 * Lays out and styles the result and value labels attached to a load view. layoutAndStyleMarkers
 * filters the incoming label tuples, counts those to be shown, and passes each one to
 * layoutAndStyleMarker with its running row index. That method builds settings through
 * createLabelSettings, which also sets visibility and clickability. It then either places the
 * label on a best-fit line of the shared layout (focused state) or hangs it from a tail point
 * above the load (other states). Later steps can only hide a label that an earlier step made
 * visible.
 */
using System;
using System.Linq;
using beamer.common.render;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.vectors;
using ixtaro.drawing.structuredtext;
using ixsavo.view.app;
using ixsavo.view.beam;
using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace ixsavo.view.beam.loads
{
    static class LoadLabelTypesetter
    {
        public static void layoutAndStyleMarkers(this LoadView targetView, (results_label? labelInfo, IBeamObjectLabelController controller, bool display)[] info, IG graphicsFactory, label_typesetting context)
        {
            // Entries with no label info are dropped. An entry stays displayed only if the caller
            // asked for it and its value is not empty.
            var labels2 = info.filter(a => a.labelInfo.HasValue).map(a => (a.labelInfo.Value, a.controller, display: a.display && !a.labelInfo.Value.isEmptyValue)).toArray();

            // The number of displayed labels is computed up front so each label can be offset
            // about the centre of the whole group.
            var expectedLabelCount = labels2.filter(a => a.display).Count();
            int labelRow = 0;
            // labelRow advances only for displayed labels, so hidden ones leave no gap in the row
            // sequence.
            foreach (var (labelInfo, controller, display) in labels2)
            {
                targetView.layoutAndStyleMarker(graphicsFactory, labelInfo, controller, expectedLabelCount, labelRow, context, display);
                if (display)
                {
                    labelRow++;
                }
                else
                {
                    // This must follow the layout call, because createLabelSettings may have set
                    // the label visible on the basis of the value alone.
                    controller.Label.isVisible = false;
                }
            }
        }

        /// <summary>
        /// Writes the label's next state: boundaries, measured size, settings and location. Focused
        /// loads use the line layout, and other states use a tail anchor. A trimmed-off load hides
        /// the label in every state.
        /// </summary>
        static void layoutAndStyleMarker(this LoadView loadView, IG graphicsFactory, results_label labelInfo, IBeamObjectLabelController controller, int expectedLabelCount, int labelRow, label_typesetting typesetting, bool display) {
            var g = graphicsFactory.CreateScratchGraphics();
            var beamLength = Math.Abs(loadView.beamView.beamB.X - loadView.beamView.beamA.X);
            var layout = typesetting.stringLineLayout;
            var x = typesetting.x;
            // The lines are centred on labelCenterline. For example, if getHeight(3) returned 60,
            // line positions would be measured from labelCenterline + 30.
            var lineScreenPosition = typesetting.labelCenterline + 0.5 * layout.getHeight(expectedLabelCount);
            controller.viewModelController = loadView.controller;
            var label = controller.Label;
            var isInvalidInput = controller.readFromModel().isInvalidInput();

            // Equality against the beam controller's selected and preselected markers decides
            // which stylesheet cascade is applied; with no beam controller, both are false.
            bool isSelection = controller == loadView.beamView.controller?.selectedMarker;
            bool isPreselection = controller == loadView.beamView.controller?.Preselection;
            
            // The beam's end x values bound the label so later centring keeps it between the beam
            // ends.
            label.nextState.LeftScreenBoundary = loadView.beamView.beamA.X;
            label.nextState.RightScreenBoundary = loadView.beamView.beamB.X;
            (var settings, var textValue) = createLabelSettings(labelInfo, label, isInvalidInput, isSelection, isPreselection, loadView.renderState, loadView.beamView.stylesheet);
            if (loadView.renderState == RenderState.focused)
            {
                settings = controller.Label.measureNextState(g, settings, new SubscriptedText(textValue));
                var textRunSize = controller.Label.nextState.textRunSize;
                controller.Label.nextState.adjustCenteredLabelLocation(ref x, textRunSize.X);

                // Unlike normal labels, ML labels cannot distort, they set the tone for the visualization of loads
                layout.layoutOnBestLine(out int bestLine, new Range(x - 0.5 * textRunSize.X, x + 0.5 * textRunSize.X), display);


                var location = new Vector(x, lineScreenPosition - layout.getScreenOffset(bestLine));
                controller.Label.nextState.labelRenderInfo = new label_render_info { text = new SubscriptedText(textValue), labelSettings = settings, location = location};
            }
            else
            {
                double lineSpacing = Presentation.Current.RowHeight;
                double horizontalSpacing = 0.5 * lineSpacing;
                double magicNumber = 6;
                settings.PaddingX = typesetting.paddingX ?? settings.PaddingX;
                settings = controller.Label.measureNextState(g, settings, new SubscriptedText(textValue));

                // The tail defaults to x at the touch rectangle's top plus 6, unless the
                // typesetting supplies a tail or a y.
                var tail = typesetting.tail ?? (x, typesetting.y ??
                    loadView.touchRectangle.Top + magicNumber);

                var tail1 = tail;
                // Without an explicit text line, the text direction is the vector from the point
                // (x, load origin y) to the tail.
                Vector tail2 = typesetting.textLine ?? (tail1 - (x, loadView.currentState.screenLoadOrigin.Y));

                // A leftward direction is flipped so text always runs rightward. Its start is
                // moved by the text width along the old direction so it covers the same span. For
                // example, with direction (-3, 4) and width 50, the start shifts by (-30, 40) and
                // the direction becomes (3, -4).
                if (tail2.Magnitude > 0 && tail2.Unit.X < 0)
                {
                    tail1 += controller.Label.nextState.textRunSize.X * tail2.Unit;
                    tail2 *= -1;
                }
                settings.textLine = tail2;
                settings.horizontalAlign = typesetting.halign ?? settings.horizontalAlign;
                settings.verticalAlign = typesetting.valign ?? settings.verticalAlign;
                // Labels are spread horizontally by half a row height around the tail. With three
                // labels, rows 0, 1 and 2 get offsets of -1, 0 and +1 times that spacing.
                controller.Label.nextState.labelRenderInfo = new label_render_info { text = new SubscriptedText(textValue), labelSettings = settings, location = new Vector(tail1.X + (-0.5 * (expectedLabelCount - 1) + labelRow) * horizontalSpacing, tail1.Y) };
                // hack to make sure it doesn't draw at teeny sizes next to singularities, loadView is the parent
                if (1.5 * controller.Label.nextState.textRunSize.X > beamLength)
                {
                    controller.Label.isVisible = false;
                }
            }

            // This check runs last, so a trimmed-off load hides its label whatever the earlier
            // steps decided.
            if (loadView.isTrimmedOff) {
                controller.Label.isVisible = false;
            }
        }

        /// <summary>
        /// Builds label settings for the render state and also writes the label's invalid, visible
        /// and clickable flags as side effects. It returns the settings with the label's raw value
        /// text.
        /// </summary>
        static (label_settings, string) createLabelSettings(results_label labelInfo, Label label, bool isInvalidInput, bool isSelection, bool isPreselection, RenderState renderState, beam_view_stylesheet stylesheet)
        {
            label_settings settings = new()
            {
                PaddingX = 8,
                PaddingY = 1,

                centeredY = true,
                cornerRadius = Presentation.Current.CornerRadius
            };

            label.modelValueInvalid = isInvalidInput;
            settings.cornerRadius = jalrofen.app.Presentation.Current.CornerRadius;

            switch (renderState)
            {
                // Focused labels are clickable and horizontally centred on a horizontal text line.
                // Read-only values take the large read-only style over the unselected cascade.
                case RenderState.focused:
                    label.isVisible = !labelInfo.isEmptyValue;
                    label.isClickable = true;
                    settings.disableIcon = false;

                    settings.centeredX = true;
                    settings.textLine = Vector.ofValues( 1, 0 );

                    if (labelInfo.isReadOnly)
                        settings.apply(jalrofen.config.stylesheet.cascade(stylesheet.largeReadonly, stylesheet.cascade(false, false)));
                    else
                        settings.apply(stylesheet.cascade(isSelection, isPreselection));
                    break;
                case RenderState.grayed_out:
                case RenderState.normal:
                    // Normal labels, and read-only labels in the grayed state, are shown small,
                    // with an icon-free narrow padding on a (0, -1) text line. Grayed ones also
                    // get their foreground at 60% alpha.
                    if (labelInfo.isReadOnly || renderState == RenderState.normal)
                    {
                        label.isVisible = !labelInfo.isEmptyValue;
                        label.isClickable = false;
                        settings.disableIcon = true;
                        settings.centeredX = false;
                        settings.PaddingX = 1;
                        settings.PaddingY = 1;
                        settings.textLine = Vector.ofValues(0, -1);

                        settings.apply(labelInfo.isReadOnly ? jalrofen.config.stylesheet.cascade(stylesheet.smallReadOnly, stylesheet.small) : stylesheet.small);
                        if (renderState == RenderState.grayed_out)
                            settings.Foreground = settings.Foreground.modulateAlpha(0.6);
                    }
                    else
                    {
                        // Editable labels on a grayed-out load are hidden entirely.
                        label.isVisible = false;
                        label.isClickable = false;
                        settings.disableIcon = true;
                        settings.apply(stylesheet.small);
                    }
                    break;
                default:
                    // Any other render state fails the assertion.
                    jalrofen.system.Conditions.assert.thisNeverHappens();
                    break;
            }

            // Hidden labels still receive settings, switched to a transparent style.
            if (!label.isVisible)
                settings = label.styleTransparent(settings);

            return (settings, labelInfo.value);
        }
    }
}

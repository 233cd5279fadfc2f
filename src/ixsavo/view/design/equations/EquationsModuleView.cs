/*
 * Paints one equation row for each entry in its equations array by passing each to
 * EquationsPageRender, with a header button that switches between absolute (x) and local (u)
 * coordinates. The owner pushes data in through receiveProps, which stores the rows, updates the
 * button's caption and style, and invalidates. paint and the button action both read
 * designViewController, so it must be set before the view is wired or painted.
 */
using System;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.model.equations;
using ixsavo.view.app;
using ixsavo.view.design.controller;

namespace ixsavo.view.design.equations {
    internal class EquationsModuleView : APortableView {
        public BeamDesignViewController designViewController { get; set; }

        LabelButtonUIViewEx useAbsoluteCoordsButton;

        public override void create() {
            base.create();
            useAbsoluteCoordsButton = new LabelButtonUIViewEx {
                delayUnhighlight = false
            };
            addSubviews(useAbsoluteCoordsButton);
        }

        public override void wireEvents() {
            base.wireEvents();
            // Toggles the mode on the controller first, then records the toggle against the
            // controller's user context.
            useAbsoluteCoordsButton.Action = sender => {
                designViewController.toggleAbsoluteCoords();
                UserStory.equationsAxisToggleToggled(designViewController.userContext);
            };
            // Tapping anywhere else in the view drops focus from any input.
            Action = _ => UIFrameworkUtils.clearAllFocus(null); // close out of any inputs currently being typed
        }

        public override void unwireEvents() {
            base.unwireEvents();
            useAbsoluteCoordsButton.Action = null;
            // Clearing both actions releases the lambdas that capture designViewController.
            Action = null;
        }

        public override void paint(IGraphics g) {
            var userUnits = designViewController.userUnits;
			var notation  = designViewController.notation;
            bool usingAbsoluteCoords = designViewController.usingAbsoluteCoords;
			rectangle _frame = frame.OfSameSize();

            var _theme = theme;
            equations.forEach((eq, index) => EquationsPageRender.paint(g, _frame, _theme, userUnits, notation, usingAbsoluteCoords, eq, index));
        }

        public override void LayoutSubviews() {
            base.LayoutSubviews();
            var rowHeight = Presentation.Current.RowHeight;
            var buttonMargin = Presentation.Current.ButtonScreenMargin;

            // A square button one row high, centred vertically in the header: y =
            // 0.5*(headerRowHeight - rowHeight), which is 0 while headerRowHeight equals
            // Current.RowHeight.
            useAbsoluteCoordsButton.frame = new(
                buttonMargin,
                0.5*(EquationsPageRender.headerRowHeight - rowHeight),
                rowHeight,
                rowHeight
            ); // size up button
        }

        /// <summary>
        /// Example: with RowHeight 20, Margin 8 and three equations, the height is 20 + 8 + 3*40 =
        /// 148, and the width is 0.
        /// </summary>
        public override Vector getMinimumSize() => Vector.ofValues(0, EquationsPageRender.headerRowHeight + EquationsPageRender.headerBottomMargin + equations.Length*EquationsPageRender.rowHeight);
				
        jalrofen.core.config.theme theme { get; } = ShafterPresentation.Current.lightThemeAlpha;

        (object?, (string, ixtaro.drawing.structuredtext.SumArray), EquationPartition)[] equations = Array.Empty<(object?, (string, ixtaro.drawing.structuredtext.SumArray), EquationPartition)>();
        
        public void receiveProps((object?, (string, ixtaro.drawing.structuredtext.SumArray), EquationPartition)[] props, bool usingAbsoluteCoords) {
            equations = props;
            // The caption names the coordinate system now in use.
            useAbsoluteCoordsButton.Caption = usingAbsoluteCoords ? "x" : "u";
            useAbsoluteCoordsButton.style(theme, theme.baseStyle, theme.solidBackground, !usingAbsoluteCoords);
            useAbsoluteCoordsButton.invalidate();
            invalidate();
        }
    } 
}

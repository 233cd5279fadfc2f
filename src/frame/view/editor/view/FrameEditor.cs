/*
 * Shows a frame model on an interactive canvas. The canvas is drawn through EditorRender with a
 * world-to-screen matrix, and each touch goes either to a BeamControllerRouter or to panning. The
 * router holds a FrameInteractionController that points back at this view. Toolbar buttons are
 * created in create(), placed in LayoutSubviews, bound to interaction commands in wireEvents and
 * detached in unwireEvents; the update methods set their visibility and radio styling from the
 * interaction's display flags, the current selection and readOnly. The matrix stays null until a
 * paint fits the model into the view; pan and magnify gestures then compose onto it, and startEdit
 * clears it so the next paint fits the model again.
 */
using frame.model;
using frame.model.api;
using frame.model.file;
using frame.view.editor.controller;
using frame.view.editor.render;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.vectors;
using jalrofen.view;
using System;
using System.Linq;

namespace frame.view.editor.view
{
    internal class FrameEditor : APortableView
    {
        /// <summary>
        /// The owner must assign this before wireEvents runs, because wireEvents points its
        /// updateEditorDom and updateEditorResults callbacks at the router.
        /// </summary>
        public FrameDesignViewController controller;
        public BeamControllerRouter router;
        /// <summary>
        /// Reads through router, so it is usable only after create() has built the router.
        /// </summary>
        private FrameInteractionController interaction => router.interaction;
        private jalrofen.core.config.theme theme => ixsavo.view.app.ShafterPresentation.Current.lightThemeAlpha;

        /// <summary>
        /// Replaced on each paint with what EditorRender returns; it starts empty so reads made
        /// before the first paint find no entries.
        /// </summary>
        internal (string, (rectangle, Matrix))[] hitRects = Array.Empty<(string, (rectangle, Matrix))>();

        /// <summary>
        /// Null means the model has not been fitted yet; paint fills it in, panView and scaleView
        /// compose onto it, and startEdit sets it back to null.
        /// </summary>
        internal Matrix worldToScreen { get; set; }

        private RoundRectangleButtonUIViewEx drawButton;
        private RoundRectangleButtonUIViewEx moveButton;
        private RoundRectangleButtonUIViewEx deleteButton;
        private RoundRectangleButtonUIViewEx hingePaintButton;
        private RoundRectangleButtonUIViewEx fixedPaintButton;
        private RoundRectangleButtonUIViewEx hingeButton;
        private RoundRectangleButtonUIViewEx fixedButton;
        private RoundRectangleButtonUIViewEx constraintX;
        private RoundRectangleButtonUIViewEx constraintY;
        private RoundRectangleButtonUIViewEx constraintRot;
        private RoundRectangleButtonUIViewEx editBeam;
        private RoundRectangleButtonUIViewEx editPalette;

        /// <summary>
        /// Read in create() to pick the starting mode and copied into the router there, so it must
        /// be set before create(); every visibility rule below also checks it.
        /// </summary>
        public bool readOnly { get; set; }

        public user_context user { get; set; }

        public override void create()
        {
            base.create();

            nativeInit(() =>
            {
                nativeView.enableGestures();
            });

            // Both the interaction controller and its stateController get this view; a read-only
            // editor starts in mode.none, any other in mode.move.
            router = new BeamControllerRouter
            {
                interaction = new FrameInteractionController
                {
                    view = this,
                    stateController =
                    {
                        view = this
                    },
                    currentMode = readOnly ? mode.none : mode.move
                },
                readOnly = readOnly
            };

            drawButton = new RoundRectangleButtonUIViewEx
            {
                Caption = "\uE212"
            };

            moveButton = new RoundRectangleButtonUIViewEx
            {
                Caption = "\uF245"
            };

            // Buttons created hidden stay hidden until LayoutSubviews or an update method computes
            // their visibility; move and draw are shown or hidden by readOnly in LayoutSubviews.
            deleteButton = new RoundRectangleButtonUIViewEx
            {
                Caption = jalrofen.app.AppIcons.trash,
                hidden = true
            };

            hingePaintButton = new RoundRectangleButtonUIViewEx
            {
                Caption = "\uF111",
                hidden = true
            };

            fixedPaintButton = new RoundRectangleButtonUIViewEx
            {
                Caption = "\uF0C8",
                hidden = true
            };

            hingeButton = new RoundRectangleButtonUIViewEx
            {
                Caption = "\uF111",
                hidden = true
            };

            fixedButton = new RoundRectangleButtonUIViewEx
            {
                Caption = "\uF0C8",
                hidden = true
            };

            // The constraint buttons have no caption; _updateNodeConstraintButtonsVisibility gives
            // them Paint delegates that draw their icons.
            constraintX = new RoundRectangleButtonUIViewEx
            {
                hidden = true
            };

            constraintY = new RoundRectangleButtonUIViewEx
            {
                hidden = true
            };

            constraintRot = new RoundRectangleButtonUIViewEx
            {
                hidden = true
            };

            editBeam = new RoundRectangleButtonUIViewEx
            {
                Caption = "\uF054",
                hidden = true
            };

            editPalette = new RoundRectangleButtonUIViewEx
            {
                Caption = "\uF576",
                hidden = true
            };

            addSubviews(
                drawButton,
                moveButton,
                deleteButton,
                hingePaintButton,
                fixedPaintButton,
                hingeButton,
                fixedButton,
                constraintX,
                constraintY,
                constraintRot,
                editBeam,
                editPalette);
        }

        /// <summary>
        /// delete, editBeam and editPalette are always styled on with the clickable background; the
        /// rest depend on state and go through _styleModeButtons.
        /// </summary>
        public override void style()
        {
            base.style();

            _styleModeButtons();
            IconButtonUtils.styleRadioButton(deleteButton, theme, theme.clickable.background, on: true);
            IconButtonUtils.styleRadioButton(editBeam, theme, theme.clickable.background, on: true);
            IconButtonUtils.styleRadioButton(editPalette, theme, theme.clickable.background, on: true);
        }

        /// <summary>
        /// Draw and move show the current interaction mode; the two paint buttons work as a pair,
        /// and useHingePaint decides which one is on.
        /// </summary>
        private void _styleModeButtons()
        {
            IconButtonUtils.styleRadioButton(drawButton, theme, null, interaction.currentMode == mode.drawing);
            IconButtonUtils.styleRadioButton(moveButton, theme, null, interaction.currentMode == mode.move);
            IconButtonUtils.styleRadioButton(hingePaintButton, theme, null, useHingePaint);
            IconButtonUtils.styleRadioButton(fixedPaintButton, theme, null, !useHingePaint);
        }

        public override void wireEvents()
        {
            base.wireEvents();

            // Both DOM updates and result updates are handled by the same router.receiveProps.
            this.controller.updateEditorDom = router.receiveProps;
            this.controller.updateEditorResults = router.receiveProps;

            drawButton.Action = _ => interaction.startDrawingMode();

            moveButton.Action = _ => interaction.startMoveMode();

            // Toggles only when the selected end is currently fixed (false); when it is already
            // hinged or selectedHinge gives null, nothing happens, so the button never undoes
            // itself.
            hingeButton.Action = _ =>
            {
                if (selectedHinge() == false)
                    interaction.toggleHinge();
            };

            // The mirror of hingeButton: toggles only when the selected end is currently hinged.
            fixedButton.Action = _ =>
            {
                if (selectedHinge() == true)
                    interaction.toggleHinge();
            };

            hingePaintButton.Action = _ => setHingePaint(true);

            fixedPaintButton.Action = _ => setHingePaint(false);

            constraintX.Action = _ => interaction.toggleNodeConstraintX();

            constraintY.Action = _ => interaction.toggleNodeConstraintY();

            constraintRot.Action = _ => interaction.toggleNodeConstraintRot();

            deleteButton.Action = _ => interaction.delete();

            editBeam.Action = _ => interaction.startBeamEditActivity();

            editPalette.Action = _ => interaction.editPalette();

            // Scroll and magnify gestures drive the matrix directly, separately from the
            // touch-based panning.
            onScroll = panView;

            onMagnify = scaleView;
        }

        /// <summary>
        /// Which of the two paint buttons is styled as on; it starts false, so fixed paint is on at
        /// first.
        /// </summary>
        public bool useHingePaint;

        /// <summary>
        /// Finds the connection whose id equals selection.selectedConnection and returns hingeA if
        /// the selected hinge node is nodeA, hingeB if it is nodeB, else null; with no matching
        /// connection it also returns null, and LINQ's SingleOrDefault throws if more than one
        /// connection matches.
        /// </summary>
        private bool? selectedHinge()
        {
            var d = router.dom;
            var f = interaction.state.selection;
            if (d.model.frame.connections.filter(a => a.id == f.selectedConnection)
                .SingleOrDefault() is not { } connection)
                return null;
            var node = f.selectedHingeNode;
            return connection.nodeA == node ? connection.hingeA : connection.nodeB == node ? connection.hingeB : null;
        }

        /// <summary>
        /// Changing the paint choice only needs the mode buttons restyled, not a relayout.
        /// </summary>
        private void setHingePaint(bool value)
        {
            useHingePaint = value;
            _styleModeButtons();
        }

        /// <summary>
        /// Clears every delegate set in wireEvents, so the controller and buttons no longer hold
        /// closures over this view.
        /// </summary>
        public override void unwireEvents()
        {
            base.unwireEvents();

            this.controller.updateEditorDom = null;
            this.controller.updateEditorResults = null;
            drawButton.Action = null;
            moveButton.Action = null;
            hingeButton.Action = null;
            fixedButton.Action = null;
            hingePaintButton.Action = null;
            fixedPaintButton.Action = null;
            constraintX.Action = null;
            constraintY.Action = null;
            constraintRot.Action = null;
            deleteButton.Action = null;
            editBeam.Action = null;
            editPalette.Action = null;
            onScroll = null;
            onMagnify = null;
        }

        /// <summary>
        /// Written through the out parameter of EditorRender.paint on each paint.
        /// </summary>
        internal double worldIncrementUserUnits;

        /// <summary>
        /// Buttons sit in a left column of rowHeight squares, apart from editBeam on the right
        /// edge. With rowHeight 40, margin 8 and Top 0: move is at 40 and draw at 80, then y
        /// becomes 128 for editPalette. When the palette is shown, hinge and fixed paint follow at
        /// 176 and 216; otherwise they take 128 and 168.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            var frame = renderFrame;
            var rowHeight = Presentation.Current.RowHeight;
            var buttonMargin = Presentation.Current.ButtonScreenMargin;
            var margin = Presentation.Current.Margin;
            var y = frame.Top + Presentation.Current.RowHeight;

            moveButton.hidden = readOnly;
            moveButton.frame = new rectangle(
                x: margin,
                y: y,
                width: rowHeight,
                height: rowHeight);

            drawButton.hidden = readOnly;
            drawButton.frame = new rectangle(
                x: margin,
                y: y + rowHeight,
                width: rowHeight,
                height: rowHeight);

            const int CONT = 1;
            y += 2 * rowHeight + margin;

            editPalette.frame = new rectangle(
                x: margin,
                y: y,
                width: rowHeight,
                height: rowHeight);
            // Uses the same editPaletteHidden rule as _setButtonVisibility, so the paint buttons
            // move up exactly when the palette button is hidden.
            if (!editPaletteHidden)
                y += rowHeight + margin;

            hingePaintButton.frame = new rectangle(
                x: margin,
                y: y,
                width: rowHeight,
                height: rowHeight);

            // CONT is 1, so the fixed-paint button sits right below the hinge-paint button with no
            // gap.
            y += CONT * rowHeight;

            fixedPaintButton.frame = new rectangle(
                x: margin,
                y: y,
                width: rowHeight,
                height: rowHeight);

            // Hinge and fixed form a two-row block centred vertically: hinge at centre minus
            // rowHeight, fixed at the centre.
            var offset = 2 * rowHeight;

            hingeButton.frame = new rectangle(
                x: margin,
                y: frame.Center.Y - 0.5 * offset,
                width: rowHeight,
                height: rowHeight);

            fixedButton.frame = new rectangle(
                x: margin,
                y: frame.Center.Y - 0.5 * offset + rowHeight,
                width: rowHeight,
                height: rowHeight);

            const int NCONSTRAINTBUTTONS = 3;

            // Three buttons with two buttonMargin gaps, centred; with rowHeight 40 and
            // buttonMargin 8 the block is 136 tall, so X, Y and rotation start at centre −68, −20
            // and +28.
            var offset2 = NCONSTRAINTBUTTONS * rowHeight + (NCONSTRAINTBUTTONS - 1) * buttonMargin;
            var y0 = frame.Center.Y - 0.5 * offset2;

            constraintX.frame = new rectangle(
                x: margin,
                y: y0,
                width: rowHeight,
                height: rowHeight);

            constraintY.frame = new rectangle(
                x: margin,
                y: y0 + (rowHeight + buttonMargin),
                width: rowHeight,
                height: rowHeight);

            constraintRot.frame = new rectangle(
                x: margin,
                y: y0 + 2.0 * (rowHeight + buttonMargin),
                width: rowHeight,
                height: rowHeight);

            // Pinned to the bottom-left corner, one margin above the bottom edge.
            deleteButton.frame = new rectangle(
                x: margin,
                y: frame.Bottom - rowHeight - margin,
                width: rowHeight,
                height: rowHeight);

            var offset3 = 3 * rowHeight;

            // A three-row-tall button on the right edge, centred vertically.
            editBeam.frame = new rectangle(
                x: frame.Width - rowHeight,
                y: frame.Center.Y - 0.5 * offset3,
                width: rowHeight,
                height: offset3);

            // Visibility is set after the frames, so a relayout also refreshes which buttons are
            // shown.
            _setButtonVisibility();
        }

        /// <summary>
        /// editBeam and editPalette appear only while this is true; this view's code reads it but
        /// never sets it.
        /// </summary>
        public bool toolPanelIsHidden;

        public override void paint(IGraphics g)
        {
            base.paint(g);

            var d = router.dom;

            // Nothing is drawn until the router holds a DOM.
            if (d == null) return;

            var frame = this.frame;

            // A rectangle of the view's size, passed to EditorRender and used for the 15% fitting
            // margins below.
            var renderFrame = frame.OfSameSize();

            // The first fit takes the model's bounding rectangle and fits it into renderFrame.
            // That area is inset on the left by one row when editable, to clear the button column,
            // and then by 15% of the width and height: 60 and 45 for a 400×300 view.
            if (worldToScreen == null)
            {
                var boundingRect = RenderUtils.getBoundingRect(d.model.frame);

                var f = this.renderFrame;
                f = f.Inset(new Padding { left = readOnly ? 0 : Presentation.Current.RowHeight });

                worldToScreen = RenderUtils.layoutWorldtoScreenTransform(boundingRect, f.Inset(
                    0.15 * renderFrame.Width, 0.15 * renderFrame.Height));
            }

            // EditorRender receives the interaction's drawing, selection and dragging state plus
            // the router's selected beam, and returns the hit rectangles kept in hitRects.
            hitRects =
                EditorRender.paint(
                    g,
                    user,
                    renderFrame,
                    worldToScreen,
                    UIFramework.Current.screenSafeAreaInsets,
                    (state: interaction.drawing, selection: interaction.selection, dragging: interaction.dragging)
                    ,
                    router.dom,
                    router.selectedBeamId,
                    out worldIncrementUserUnits);
        }

        /// <summary>
        /// The router gets the touch first; when it claims the touch, no panning starts, otherwise
        /// the touch becomes a pan anchored at its location.
        /// </summary>
        protected override void touchesBegan(touch_args args)
        {
            base.touchesBegan(args);

            panning = false;
            panned = false;

            if (router.onTouchesBegan(args))
                return;

            panning = true;
            initialPanningStart = panningStart = args.location;
        }

        /// <summary>
        /// panned turns true once the finger has gone more than 5 from where the touch began; after
        /// that, end and cancel are no longer sent to the router.
        /// </summary>
        bool panning;
        bool panned;
        Vector panningStart;
        Vector initialPanningStart;

        protected override void touchesMoved(touch_args args)
        {
            base.touchesMoved(args);

            if (panning)
            {
                // Pans by the change since the last move, so translations add up. From (100,100)
                // to (103,104) the distance is exactly 5 and panned stays false; at (104,106) it
                // is about 7.2 and panned becomes true.
                var diff = args.location - panningStart;
                panView((diff.X, diff.Y));
                panningStart = args.location;

                if ((args.location - initialPanningStart).Magnitude > 5)
                    panned = true;
            }
            else
            {
                router.onTouchesMoved(args);
            }
        }

        protected override void touchesEnded(touch_args args)
        {
            base.touchesEnded(args);

            // A touch the router declined but that moved 5 or less still reaches
            // router.onTouchesEnded, so a short drag counts as a tap there.
            if (panned) return;

            router.onTouchesEnded(args);
        }

        protected override void touchesCancelled(touch_args args)
        {
            base.touchesCancelled(args);

            if (panned) return;

            router.onTouchesCancelled(args);
        }

        /// <summary>
        /// Works out the style and visibility of every button from the interaction state; the
        /// edit-beam step also triggers a relayout.
        /// </summary>
        internal void updateAllButtons()
        {
            _styleModeButtons();
            _updateEditBeamButtonVisibility();
            _updateHingeButtonsVisibility();
            _updateDeleteButtonVisibility();
            _updateNodeConstraintButtonsVisibility();
        }

        internal void _updateDeleteButtonVisibility()
        {
            deleteButton.hidden = !interaction.displayDeleteButton || readOnly;
        }

        internal void _updateHingeButtonsVisibility()
        {
            var d = router.dom;
            var f = interaction.state.selection;
            // Visibility is set before the lookup, so the buttons show or hide even when no
            // connection matches; only their on or off styling needs the connection.
            hingeButton.hidden = !interaction.displayHingeButtons || readOnly;
            fixedButton.hidden = !interaction.displayHingeButtons || readOnly;

            if (d.model.frame.connections.filter(a => a.id == f.selectedConnection)
                .SingleOrDefault() is not { } connection)
                return;

            var node = f.selectedHingeNode;
            bool? hinge = connection.nodeA == node ? connection.hingeA : connection.nodeB == node ? connection.hingeB : null;

            // When the node is neither end, hinge is null and both buttons are styled off.
            IconButtonUtils.styleRadioButton(hingeButton, theme, null, on: hinge == true);
            IconButtonUtils.styleRadioButton(fixedButton, theme, null, on: hinge == false);
        }

        internal void _updateNodeConstraintButtonsVisibility()
        {
            var d = router.dom;
            var f = interaction.state.selection;
            constraintX.hidden = !interaction.displayNodeConstraintButtons || readOnly;
            constraintY.hidden = !interaction.displayNodeConstraintButtons || readOnly;
            constraintRot.hidden = !interaction.displayNodeConstraintButtons || readOnly;

            // Visibility is set from the display flag alone; the styling and icons below are
            // updated only when exactly one node matches the selected id, and LINQ's
            // SingleOrDefault throws if several do.
            var selectedNodeId = f.selected;
            var selectedNode = d.model.frame.nodes.filter(a => a.id == selectedNodeId)
                .SingleOrDefault();

            if (selectedNode == null)
                return;

            var selectedForeground = theme.selected.foreground;
            var grayedOutForeground = theme.clickable.foreground;

            IconButtonUtils.styleRadioButton(constraintX, theme, null, on: selectedNode.constraintX);
            // The Paint closures capture this selectedNode object, so they show its constraint
            // flags as they are at this call until the method runs again.
            constraintX.Paint = g =>
            {
                var f = constraintX.frame.OfSameSize();
                var t = f.Inset(4, 0);
                // The icon uses the selected foreground when the constraint is set and the
                // clickable foreground when it is not.
                var fg = selectedNode.constraintX ? selectedForeground : grayedOutForeground;
                SupportRender.drawConstraintX(g,
                    supportColor: fg, null,
                    f.Center, t.Width, Presentation.Current.CornerRadius);
            };

            IconButtonUtils.styleRadioButton(constraintY, theme, null, on: selectedNode.constraintY);
            constraintY.Paint = g =>
            {
                var f = constraintY.frame.OfSameSize();
                var t = f.Inset(4, 0);
                var fg = selectedNode.constraintY ? selectedForeground : grayedOutForeground;
                SupportRender.drawConstraintY(g,
                    supportColor: fg, null,
                    f.Center, t.Width, Presentation.Current.CornerRadius);
            };

            IconButtonUtils.styleRadioButton(constraintRot, theme, null, on: selectedNode.rotationConstraintZ);
            constraintRot.Paint = g =>
            {
                var f = constraintRot.frame.OfSameSize();
                var t = f.Inset(4, 0);
                var fg = selectedNode.rotationConstraintZ ? selectedForeground : grayedOutForeground;
                SupportRender.drawConstraintZ(g,
                    supportColor: fg, null,
                    f.Center, t.Width, Presentation.Current.CornerRadius);
            };

            // Redraws the three buttons so their new Paint delegates take effect.
            constraintX.invalidate();
            constraintY.invalidate();
            constraintRot.invalidate();
        }

        /// <summary>
        /// Relayout is needed because editPalette's visibility moves the paint buttons in
        /// LayoutSubviews.
        /// </summary>
        internal void _updateEditBeamButtonVisibility()
        {
            _setButtonVisibility();
            relayout();
        }

        /// <summary>
        /// Hidden unless the interaction asks for the palette, the tool panel is hidden and the
        /// view is editable.
        /// </summary>
        private bool editPaletteHidden => !interaction.displayBeamPaletteButton || !toolPanelIsHidden || readOnly;

        private void _setButtonVisibility()
        {
            editBeam.hidden = !interaction.displayEditBeamButton || !toolPanelIsHidden || readOnly;
            editPalette.hidden = editPaletteHidden;
            // Unlike editBeam and editPalette, the paint buttons do not depend on
            // toolPanelIsHidden.
            hingePaintButton.hidden = !interaction.displayBeamPaletteButton || readOnly;
            fixedPaintButton.hidden = !interaction.displayBeamPaletteButton || readOnly;
        }

        /// <summary>
        /// Zooms about the gesture point by 1 + s, so s = 0.1 gives 1.1. It then compares
        /// SupportRender.calculateSize of 4 and of 0.01 under the new matrix with the row height:
        /// if the first is smaller than a row, it scales up until they match; if the second is
        /// larger than a row, it scales down. If calculateSize(4) is 20 with a row of 40, the ratio
        /// is 0.5 and the extra scale is 2.
        /// </summary>
        private void scaleView((double x, double y, double s) _)
        {
            Matrix scalingAtPoint(double s)
            {
                return Matrix.ScalingAt((s, s, 1), (_.x, _.y, 0));
            };

            this.worldToScreen *= scalingAtPoint(1 + _.s);

            double lengthToScreen = SupportRender.calculateSize(4, worldToScreen) / Presentation.Current.RowHeight;
            if (lengthToScreen < 1)
            {
                this.worldToScreen *= scalingAtPoint(1 / lengthToScreen);
            }

            double forceToScreen = SupportRender.calculateSize(0.01, worldToScreen) / Presentation.Current.RowHeight;
            if (forceToScreen > 1)
            {
                this.worldToScreen *= scalingAtPoint(1 / forceToScreen);
            }

            invalidate();
        }

        /// <summary>
        /// The translation is composed after the current matrix, then the view is redrawn.
        /// </summary>
        private void panView((double x, double y) a)
        {
            this.worldToScreen *= Matrix.Translation(a.x, a.y, 0);
            invalidate();
        }

        /// <summary>
        /// Clearing the matrix makes the next paint fit the new model, and the router is reset
        /// before the controller loads the item; the controller's result is returned.
        /// </summary>
        public bool startEdit(string collection, string id)
        {
            worldToScreen = null;

            router.reset();

            return this.controller.startEdit(collection, id, default);
        }
    }
}

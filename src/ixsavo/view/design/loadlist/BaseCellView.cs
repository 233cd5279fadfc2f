/*
 * Represents one row of a list of beam items (loads and supports): it holds an IThingOnABeam
 * model, places a row of value inputs, and paints a separator, a hover or selection highlight, a
 * small icon placed by the item's position along the beam, and a text label. A round ellipsis
 * button in the top-right corner opens a copy/delete menu whose choice goes back to the beam
 * interaction controller. create builds the button, style themes it, wireEvents attaches the
 * edit-started callback and button action, and unwireEvents clears them. layoutRow stores the
 * horizontal inset that paint later uses for its slider padding, so the icon lines up with the
 * input columns only after a layout pass. Subclasses supply applyModel and hasFocus.
 */
using System;
using System.Linq;
using jalrofen.view;
using jalrofen.vectors;
using ixsavo.model.design.loads;
using ixsavo.view.design.controller;
using ixsavo.view.design.numpad;
using jalrofen.drawing;
using jalrofen.util.collections;
using ixsavo.view.app;
using ixsavo.view.beam.icons;

using static jalrofen.drawing.GraphicsExtensions;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.apps.nls;
using ixsavo.view.min.config;
using jalrofen.utils;
using jalrofen.system;
using ixsavo.view.beam;
using ixsavo.view.min.labels;

namespace ixsavo.view.design.loadlist
{
    abstract class BaseCellView : APortableView
    {
        /// <summary>
        /// Computed once when the type is initialised, as 70% of the row height rounded; for a row
        /// height of 44 it is 31. Later changes to Presentation.Current do not update it.
        /// </summary>
        protected static double ctrlHeight = Math.Round(0.7 * Presentation.Current.RowHeight);
        
        /// <summary>
        /// The item this cell shows; its id drives selection, deletion and the selected callback,
        /// and its runtime type picks the icon, colour and drawing path in paint.
        /// </summary>
        internal IThingOnABeam _model;
        
        BeamDesignViewController m_controller;
        public BeamDesignViewController controller
        {
            get
            {
                return m_controller;
            }
            set
            {
                m_controller = value;
            }
        }

        /// <summary>
        /// The view passed to scrollToView when editing starts; BaseListView sets it to itself and
        /// clears it for cells that drop out of the list.
        /// </summary>
        public IPortableView scrollTargetView { get; set; }

        public abstract bool hasFocus { get; }

        public abstract void applyModel(IThingOnABeam model);

        public Action onEditStarted { get; set; }

        RoundButtonUIViewEx ellipsisButton;

        /// <summary>
        /// Left edge of the centred control block, written by layoutRow and read by paint; it is
        /// zero until layoutRow has run.
        /// </summary>
        double _inset;

        ///////////////////////////////////////
        #region Look
        ///////////////////////////////////////

        protected theme theme => ShafterPresentation.Current.lightThemeAlpha;

        double iconSize => Presentation.Current.RowHeight;

        double iconLeftMargin => Presentation.Current.MarginThird;

        #endregion

        ///////////////////////////////////////
        #region Properties 
        ///////////////////////////////////////

        public bool isReadOnly { get; set; }

        public bool isMultiColumn { get; set; }

        public bool disableTopSeparator { get; set; }

        #endregion

        ///////////////////////////////////////
        #region Gestures 
        ///////////////////////////////////////

        public override void create()
        {
            base.create();

            // isReadOnly is read only here, so it must be set before create; changing it later
            // does not show or enable the button.
            ellipsisButton = new RoundButtonUIViewEx()
            {
                Caption = AppIcons.verticalEllipsis,
                disabled = isReadOnly,
                hidden = isReadOnly
            };

            addSubviews(ellipsisButton);
        }

        public override void style()
        {
            base.style();
            var theme = this.theme;

            IconButtonUtils.style(ellipsisButton, theme);
        }

        public override void wireEvents()
        {
            base.wireEvents();

            // The callback selects this cell's item in the controller and scrolls this cell's
            // frame into view within scrollTargetView, so controller and _model must be set before
            // it fires.
            onEditStarted = () =>
            {
                controller.selectLoad(_model.id, false);
                controller.inputFocusController.scrollToView(scrollTargetView, frame);
            };

            ellipsisButton.Action = a => displayEllipsisMenu(a.nativeView);
        }

        public override void unwireEvents()
        {
            base.unwireEvents();

            onEditStarted = null;
            ellipsisButton.Action = null;
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            var _frame = frame.OfSameSize();

            var ctrl = Presentation.Current.RowHeight;

            // A square one row height wide, pinned to the top-right corner; for a width of 320 and
            // a row height of 44 it sits at x 276.
            ellipsisButton.frame = new rectangle(_frame.Width - ctrl, 0, ctrl, ctrl);
        }

        #endregion

        protected void layoutRow(ValueWithUnitsInputView[] row, double[] columnWeights, double ycurr)
        {
            rectangle _frame = frame.OfSameSize();
            var columnInset = isMultiColumn ? Presentation.Current.TinyMargin : Presentation.Current.Margin;
            var labelWidth = Presentation.Current.MarginThird;
            var columnGap = Presentation.Current.TinyMargin;
            var margin = Presentation.Current.Margin;

            // Each of two notional columns is half of what is left after one margin and two
            // insets, capped at maxTextBoxWidth. Example: width 400, Margin 16, single column, cap
            // 150: ctrlWidth is min(176, 150) = 150, the block is 316 wide, and it starts at
            // round(84 / 2) = 42.
            var ctrlWidth = Math.Round(Math.Min((_frame.Width - margin - 2 * columnInset) / 2, Presentation.Current.maxTextBoxWidth));
            var controlBlockWidth = ctrlWidth + margin + ctrlWidth;
            var center = Math.Round(0.5 * (_frame.Width - controlBlockWidth));

            var availWidth = controlBlockWidth;
            // Views are paired with the weight at the same index, so columnWeights must be at
            // least as long as row; null or hidden views are dropped, and the visible ones share
            // their width. With no visible views the loop below places nothing.
            var visibleCells = row.map((view, index) => (view, columnWeights[index])).filter(a => a.view != null && !a.view.hidden).toArray();
            // Continuing the example with weights 1, 1, 2 and a gap of 4: one unit is (316 - 8) /
            // 4 = 77, so widths are 77, 77 and 154 at x 42, 123 and 204, ending at 358 = 42 + 316.
            // Rounding each width can make the total drift by a pixel or so.
            var unitsWidth = (availWidth - (visibleCells.Length - 1) * columnGap) / visibleCells.map(a => a.Item2).Sum();
            var _insert = center;
            _inset = _insert;

            var xcurr = _insert;
            foreach (var item in visibleCells)
            {
                var r = Math.Round(unitsWidth * item.Item2);
                if (item.view != null)
                {
                    // Controls sit MarginThird below ycurr and all share the fixed ctrlHeight.
                    item.view.frame = new rectangle(xcurr, ycurr + labelWidth, r, ctrlHeight);
                }
                xcurr += r + columnGap;
            }
        }

        protected void paint(IGraphics g, double? mag1, double? mag2)
        {
            var theme = this.theme;
            var sliderPaddingLeft = 0.0;
            var sliderPaddingRight = 0.0;
            var sliderWidth = 0.0;
            alignment alignment = 0;

            // Maps a position along the beam to an x in this cell by taking its fraction from the
            // beam view and scaling it across the slider; it reads the padding variables, which
            // are assigned further down before the first call.
            double sliderX(double positionAlongBeam)
            {
                return sliderPaddingLeft + controller.beamInteractionController.view.toFraction(positionAlongBeam) * sliderWidth;
            }

            var separatorPadding = isMultiColumn ? ShafterPresentation.Current.CornerRadius : ShafterPresentation.Current.separatorPadding;
            rectangle _frame = frame.OfSameSize();
            Pen pen = ShafterPresentation.Current.separatorPen;

            // Draw top line of line.
            var topY = 0.5 * pen.Width;
            // topY is half the pen width, so the whole stroke stays inside the top edge.
            if (!disableTopSeparator)
            {
                g.DrawLine(pen, separatorPadding, topY, _frame.Width - separatorPadding, topY);
            }
            
            // Draw highlight.
            if (isHover || isSelected)
            {
                // The highlight fills the whole cell, with rounded corners only in multi-column
                // mode.
                g.FillRoundedRectangle(theme.highlighted.background?.asBrush(), frame.OfSameSize(), isMultiColumn ? Presentation.Current.CornerRadius : 0.0);
            }

            // Draw load and label.
            var loadPen = new Pen(_model is ConstraintModel ? BeamViewStyles.editable.supportColor : BeamViewStyles.editable.loadColor, Presentation.Current.eightScaled);

            // Example: row height 44, Margin 16, _inset 42: left padding 22 + 42 = 64, right
            // padding 22 + max(42, 44) = 66, so in a 400-wide cell the slider is 270 wide and
            // fraction 0.5 lands at x 199.
            sliderPaddingLeft = 0.5 * Presentation.Current.RowHeight + Math.Max(_inset, Presentation.Current.Margin);
            sliderPaddingRight = 0.5 * Presentation.Current.RowHeight + Math.Max(_inset, Presentation.Current.RowHeight);
            sliderWidth = _frame.Width - sliderPaddingLeft - sliderPaddingRight;

            alignment = GraphicsExtensions.alignment.left;

            double? loadLabelX = null;

            // The label goes toward the wider half: an icon centred at x 100 of 400 gives left
            // alignment with the label starting at 100 + iconSize / 2.
            if (_model is SinglePointThingOnABeam singlePoint)
            {
                double center = sliderX(singlePoint.position.ValueInDefaultUnits);
                alignment = center < 0.5 * _frame.Width ? GraphicsExtensions.alignment.left : GraphicsExtensions.alignment.right;
                loadLabelX = center < 0.5 * _frame.Width ? center + 0.5 * iconSize : center - 0.5 * iconSize;

                // The renderer is chosen by the model's type; a missing magnitude counts as a sign
                // of -1.
                LoadViewFactories.getRenderer(_model.type).draw
                (
                    g,
                    new Vector(center - 0.5 * iconSize, iconLeftMargin),
                    new Vector(iconSize, iconSize),
                    mag1.HasValue ? mag1.Value.getSign() : -1,
                    mag2.HasValue ? mag2.Value.getSign() : -1,
                    0.5,
                    loadPen,
                    iconSize, BeamView.screenBeamHalfThickness
                );
            }
            else if (_model is LoadModelEx multiPoint)
            {
                var left = sliderX(multiPoint.position1.ValueInDefaultUnits);
                var right = sliderX(multiPoint.position2.ValueInDefaultUnits);
                // Left alignment is chosen when the space left of the span is smaller than the
                // space right of it.
                alignment = left < _frame.Width - right ? GraphicsExtensions.alignment.left : GraphicsExtensions.alignment.right;
                var lowerBound = Math.Min(left, right) - Presentation.Current.MarginHalf;
                var upperBound = Math.Max(left, right) + Presentation.Current.MarginHalf;
                var availableSpace = Math.Max(_frame.Width - upperBound, lowerBound);
                // The label is placed only if the wider free side exceeds three row heights.
                // Example: width 400, ends at 64 and 200, MarginHalf 8: bounds 56 and 208, free
                // sides 56 and 192; 192 > 132, so the label starts at 208.
                loadLabelX = availableSpace > 3 * Presentation.Current.RowHeight ? (lowerBound < _frame.Width - upperBound ? upperBound : lowerBound) : null;
                DistributedForceIcon.draw
                (
                    g,
                    left,
                    right,
                    iconLeftMargin,
                    new Vector(iconSize, iconSize),
                    mag1.HasValue ? mag1.Value.getSign() : -1,
                    mag2.HasValue ? mag2.Value.getSign() : -1,
                    0.5,
                    loadPen,
                    iconSize, BeamView.screenBeamHalfThickness
                );
            }

            // Draw label
            var loadLabel = _model.type.getLoadLabel(controller.userContext);
            // loadLabelX is still null here when the model is neither kind, or when a distributed
            // item leaves too little free space, and then no label is meant to appear.
            var font = Presentation.Current.SmallFont;

            loadLabelX.forEach(x =>
            {
                double getAvailableSpace()
                {
                    // Left-aligned text can run from x to the slider's right padding, and
                    // right-aligned text back to the left padding; the default case cannot be
                    // reached because alignment is set to left or right above.
                    switch(alignment)
                    {
                        case var p when p is GraphicsExtensions.alignment.left:
                            return _frame.Right - sliderPaddingRight - x;
                        case var p when p is GraphicsExtensions.alignment.right:
                            return x - sliderPaddingLeft;
                        default:
                            throw new Exception();
                    }
                }

                var availableSpace = getAvailableSpace();
                // The font is fitted to the free width and one row height, and it may become
                // smaller than SmallFont.
                font = font.Fitted(loadLabel, (availableSpace, Presentation.Current.RowHeight));
                // The text is drawn at three quarters of a row height from the top of the cell.
                g.DrawString(loadLabel, font, theme.subtle.foreground.asBrush(), x, Presentation.Current.RowHeight - 0.25 * Presentation.Current.RowHeight, alignment);
            });
        }

        protected override void touchesEnded(touch_args args)
        {
            base.touchesEnded(args);
            // A tap marks this cell selected and reports its id to the controller; with no model,
            // null is reported.
            isSelected = true;
            controller.onLoadCellViewSelected(_model?.id);
        }

        private void displayEllipsisMenu(INativeView sourceView)
        {
            // The menu offers two command ids, and the chosen one is passed to
            // onHandleContextAction.
            UIFramework.Current.showOptions
            (null, null, new[]
                {
                    ("copy", nl.strings / NLAppUI.copy),
                    ("delete", nl.strings / NLAppUI.delete)
                },
                true,
                sourceView,
                onHandleContextAction
            );
        }

        private void onHandleContextAction(string commandId)
        {
            // The ids must match those offered in displayEllipsisMenu; any other id triggers the
            // assertion.
            switch (commandId)
            {
                case "delete":
                    controller.beamInteractionController.deleteLoad(_model.id);
                    break;
                case "copy":
                    controller.beamInteractionController.copyLoad(_model);
                    break;
                default:
                    Conditions.assert.thisNeverHappens();
                    break;
            }
        }
    }
}

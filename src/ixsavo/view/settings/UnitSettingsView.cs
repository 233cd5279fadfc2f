/*
 * Lets the user choose one unit for each configurable unit semantic, with each semantic shown as a
 * labelled row of unit buttons. `initializeControls` builds the rows once during `create` and
 * records two lookups: each semantic's buttons, and each button's semantic and unit key. A tap
 * uses these lookups to move the selection, writes the choice into `userUnits`, stores app
 * settings, reports through `UserStory` and invokes `settingsModified`. `applyStyles` rebuilds
 * every button's selection from `userUnits` on the main thread. A row whose measurement type
 * matches the previous row's is marked as a subtype and drawn closer to it.
 */
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.view;
using ixtaro.strings;
using ixsavo.model.design;
using System;
using System.Collections.Generic;
using System.Linq;
using ixsavo.view.app;
using ixtaro.numerics;
using beamer.view.min.labels;

namespace ixsavo.view.settings
{
    class UnitSettingsView : PortableGroupView
    {
        PortableLabelView title;
        /// <summary>
        /// Maps each semantic to the buttons in its row, so a tap can find and clear the previous
        /// selection in that row only.
        /// </summary>
        private readonly Dictionary<string, List<PortableButton>> UnitTypeToButtons = new Dictionary<string, List<PortableButton>>();

        private class UnitRowView {

            /// <summary>
            /// True when the previous row has the same measurement type. Layout then pulls this row
            /// up by `spacing`, and the minimum size drops that row's spacing.
            /// </summary>
            public bool isSubtype;
            public string unitSemantic;
            public PortableLabelView label;
            public readonly List<LabelButtonUIViewEx> buttons = new List<LabelButtonUIViewEx>();
        }

        private readonly List<UnitRowView> unitRows = new List<UnitRowView>();
        /// <summary>
        /// Reverse lookup from a button to its semantic and unit key. It serves both tap handling
        /// and `applyStyles`.
        /// </summary>
        private readonly Dictionary<PortableButton, (string, unit_info)> buttonToUnit = new Dictionary<PortableButton, (string, unit_info)>();

        public LightweightUserUnitsFacade userUnits { get; set; }
        public System.Action<LightweightUserUnitsFacade> settingsModified { get; set; } = null;

        Font titleFont => Presentation.Current.SmallFont;
        public theme theme { get; set; }

        private double titleRowHeight => Presentation.Current.RowHeight;
        private double labelHeight => 0.5 * Presentation.Current.RowHeight;
        private double spacing => 0.6 * Presentation.Current.RowHeight;
        private double buttonHeight => Presentation.Current.RowHeight;

        public override void create()
        {
            base.create();

            this.addSubviews(title = new PortableLabelView()
            {
                Text = NLStrings.Current[NLAppSettings.units].toLocalized(),
            });

            this.initializeControls();
        }

        public override void style()
        {
            base.style();
            title.TextColor = theme.accent.foreground;

            this.applyStyles();
        }

        public override void wireEvents()
        {
            base.wireEvents();

            this.Action = (_) => UIFrameworkUtils.clearAllFocus();
            foreach (var unitRow in unitRows)
            {
                foreach (var button in unitRow.buttons)
                {
                    button.Action = handleButtonClick;
                }
            }
        }
        public override void unwireEvents()
        {
            base.unwireEvents();

            this.Action = null;
            foreach (var unitRow in unitRows)
            {
                foreach (var button in unitRow.buttons)
                {
                    button.Action = null;
                }
            }
        }

        private void initializeControls()
        {
            // Starting from `Dimensionless` means the first row is marked as a subtype only if its
            // own measurement type is `Dimensionless`.
            var prev = MeasurementType.Dimensionless;

            var visible = UnitSettingsConfiguration.current.configurableUnitSemantics;
            foreach (var unitSemantic in visible)
            {
                UnitTypeToButtons[unitSemantic] = new List<PortableButton>();
                var label = new PortableLabelView() { Text = NLStrings.Current[UnitLabels.unitSemanticToStringKey[unitSemantic]].toLocalized() };
                this.addSubviews(label);
                var unitRow = new UnitRowView() { unitSemantic = unitSemantic, isSubtype = (prev == unitSemantic.getMeasurementType()), label = label };
                unitRows.Add(unitRow);

                prev = unitRow.unitSemantic.getMeasurementType();
                // A row gets one button for every unit available for the semantic's measurement
                // type, in the order of the dictionary's values.
                var units = AvailableUnits.all[unitSemantic.getMeasurementType()].Values;
                foreach (var unit in units)
                {
                    var button = new LabelButtonUIViewEx
                    {
                        NormalStyle = default,
                        HighlightedStyle = default,
                        Caption = unit.Display,
                        delayUnhighlight = false, // Finger-Up Effect
                        hapticStrength = HapticFeedback.click
                    };
                    unitRow.buttons.Add(button);
                    this.addSubviews(button);

                    UnitTypeToButtons[unitSemantic].Add(button);
                    buttonToUnit[button] = (unitSemantic, unit.key);
                }
            }
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            var frame = this.frame;
            var units = AvailableUnits.all;

            var margin = Presentation.Current.Margin;

            // The button width comes from the largest unit count across all measurement types, so
            // every row uses the same width and columns line up.
            var maxPresetsPerRow = units.Select(ut => ut.Value.Count).Max();

            var buttonWidth = ((float)this.frame.Width - 2 * margin) / maxPresetsPerRow;
            // The width is floored and capped at one row height. For example, with a frame of 320,
            // margin 10 and at most 6 units, 300/6 = 50, so the cap gives 44 when the row height
            // is 44.
            var adjusted = Math.Min(Presentation.Current.RowHeight, Math.Floor(buttonWidth));

            var yOffset = 0.0;
            title.frame = new rectangle(margin, yOffset, frame.Width - 2 * margin, Presentation.Current.RowHeight);
            yOffset += titleRowHeight;

            foreach (var unitRow in unitRows)
            {
                var label = unitRow.label;
                // A subtype row moves back up by the `spacing` added after the previous row, so
                // related rows sit without a gap.
                yOffset -= unitRow.isSubtype ? spacing : 0;
                label.frame = new rectangle(margin, yOffset, frame.Width - 2 * margin, labelHeight);
                yOffset += labelHeight;
                var xOffset = 0.0;
                foreach (var button in unitRow.buttons)
                {
                    // `xOffset` counts columns. Each button is one unit narrower than the column
                    // step, which leaves a 1-unit gap.
                    button.frame = new rectangle(margin + xOffset * adjusted, yOffset, adjusted - 1, buttonHeight);
                    xOffset++;
                }
                yOffset += buttonHeight;
                yOffset += spacing;
            }
        }

        public override Vector getMinimumSize()
        {
            // The title row plus, for each row, its label and buttons and a spacing unless it is a
            // subtype. For example, with a row height of 44 and two rows of the same type: 44 +
            // (22 + 44 + 26.4) + (22 + 44) = 202.4.
            var height = titleRowHeight + unitRows
                .map(a => labelHeight + buttonHeight + (a.isSubtype ? 0 : spacing))
                .Sum();
            return Vector.ofValues(new double[] { 0, height });
        }

        /// <summary>
        /// The `Tag` marks selection so `handleButtonClick` can find the button to unselect.
        /// </summary>
        private void setUnselectedStyles(PortableButton button)
        {
            SettingsScrollView.styleButton(button, theme, false);
            button.Tag = null;
        }

        private void setSelectedSyles(PortableButton button)
        {
            SettingsScrollView.styleButton(button, theme, true);
            button.Tag = "selected";
        }

        /// <summary>
        /// The order is: look up the semantic and unit, unselect the tagged buttons in that
        /// semantic's row, select the tapped one, write the unit into `userUnits`, store settings,
        /// then log and notify. `userUnits` must be assigned before any tap.
        /// </summary>
        private void handleButtonClick(IPortableView sender)
        {
            var button = (PortableButton)sender;
            var (unitSemantic, unit) = buttonToUnit[button];

            foreach (var button_ in UnitTypeToButtons[unitSemantic])
            {
                if (button_.Tag == "selected")
                {
                    setUnselectedStyles(button_);
                    button_.invalidate();
                }
            }

            setSelectedSyles(button);
            button.invalidate();

            userUnits[unitSemantic] = unit;

            App.Current.mobileApp.storeSettings();
            UserStory.unitsSettingsChanged(unitSemantic, unit);
            settingsModified?.Invoke(userUnits);
        }
        public override void onUpdateViewModel()
        {
            base.onUpdateViewModel();
            applyStyles();

        }
        /// <summary>
        /// The font is read before the work is queued. On the main thread, every label is restyled,
        /// and each button is selected only when `userUnits` holds its key for its semantic. A null
        /// `userUnits` leaves every button unselected, through `?.` and `== true`.
        /// </summary>
        void applyStyles()
        {
            var headerFont = this.titleFont;
            UIFramework.Current.runOnMainThread(() =>
            {
                foreach (var unitRow in unitRows)
                {
                    unitRow.label.Font = headerFont;
                    unitRow.label.TextColor = this.theme.subtle.foreground;
                }

                foreach (var entry in buttonToUnit)
                {
                    if (this.userUnits?[entry.Value.Item1].Equals(entry.Value.Item2) == true)
                    {
                        setSelectedSyles(entry.Key);
                    }
                    else
                    {
                        setUnselectedStyles(entry.Key);
                    }
                }
            });
        }
    }
}

/*
 * Shows a settings panel where the user picks a significant-figure count from a row of buttons (3
 * to 8) and a notation, engineering or scientific, from two more buttons. Both choices edit the
 * shared `notation` value. `create` builds the views, `style` colours the titles, and `wireEvents`
 * attaches handlers. Each handler updates `notation`, reports the change through `UserStory`,
 * restyles the buttons and passes the updated value to `onSettingsModified`. `styleButtons` reads
 * `theme` and `notation`, so both must be assigned before `style` or `onUpdateViewModel` runs.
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
using ixsavo.view.app;
using ixsavo.view.components;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ixsavo.view.settings
{
    class NumberFormattingSettingsView : PortableGroupView
    {
        public user_context userContext { get; set; } = default;
        public Action<number_display_formatting> onSettingsModified { get; set; } = null;
        /// <summary>
        /// `styleButtons` reads this value's `significantFigures` and `type` to decide which
        /// buttons look selected. The button handlers write into it; in this document it is
        /// assigned by `SettingsScrollView.receiveProps`.
        /// </summary>
        public number_display_formatting notation;

        /// <summary>
        /// Both bounds are inclusive, so `create` makes six buttons, captioned 3, 4, 5, 6, 7 and 8.
        /// </summary>
        const int MIN_SIG_FIGS = 3;
        const int MAX_SIG_FIGS = 8;

        PortableLabelView title1;
        PortableLabelView title2;
        /// <summary>
        /// Each button is paired with the count it stands for, so its handler and `styleButtons`
        /// can read that count without parsing the caption.
        /// </summary>
        List<(int, PortableButton)> sigfigButtons = new List<(int, PortableButton)>();
        PortableButton scientificButton;
        PortableButton engineeringButton;

        public theme theme { get; set; }

        public override void create()
        {
            base.create();

            title1 = new PortableLabelView()
            {
                Text = NLStrings.Current[NLAppSettings.significant_figures].ToString()
            };
            // Buttons are added in ascending order, and `LayoutSubviews` places them left to right
            // in that same list order.
            for (int sigfig = MIN_SIG_FIGS; sigfig <= MAX_SIG_FIGS; ++sigfig)
            {
                sigfigButtons.Add((sigfig, new LabelButtonUIViewEx()
                {
                    Caption = sigfig.ToString(),
                    delayUnhighlight = false,
                    hapticStrength = HapticFeedback.click
                }));
            }

            title2 = new PortableLabelView()
            {
                Text = NLStrings.Current[NLAppSettings.notation].ToString()
            };
            engineeringButton = new LabelButtonUIViewEx()
            {
                Caption = NLStrings.Current[NLAppSettings.engineering].ToString(),
                delayUnhighlight = false,
                hapticStrength = HapticFeedback.click
            };
            scientificButton = new LabelButtonUIViewEx()
            {
                Caption = NLStrings.Current[NLAppSettings.scientific].ToString(),
                delayUnhighlight = false,
                hapticStrength = HapticFeedback.click
            };
            this.addSubviews(new IPortableView[] {
                title1,
                title2,
                engineeringButton,
                scientificButton,
            });
            // The significant-figure buttons are added in a second call because they are held in a
            // tuple list rather than as separate fields.
            this.addSubviews(sigfigButtons.map(_ => _.Item2).toArray());
        }

        public override void style()
        {
            base.style();
            title1.TextColor = theme.accent.foreground;
            title2.TextColor = theme.accent.foreground;
            styleButtons();
        }

        public override void wireEvents()
        {
            base.wireEvents();

            // Tapping the panel background, outside any button, clears keyboard focus anywhere in
            // the UI.
            this.Action = (_) => UIFrameworkUtils.clearAllFocus();
            // Each lambda captures its own tuple `_`, so `_.Item1` is that button's count. The
            // steps run in order: store the count, log the change, restyle so the new button shows
            // as selected, then notify the listener with the updated `notation`.
            sigfigButtons.ForEach(_ =>
                _.Item2.Action = (__) =>
                {
                    notation.significantFigures = _.Item1;
                    UserStory.sigFigSettingsChanged(userContext, _.Item1);
                    styleButtons();
                    onSettingsModified?.Invoke(notation);
                });

            engineeringButton.Action = (_) =>
            {
                // These literals must match the ones compared in `styleButtons`; a different
                // spelling would leave neither notation button looking selected.
                var type = "engineering";
                notation.type = type;
                UserStory.notationSettingsChanged(userContext, type);
                styleButtons();
                onSettingsModified?.Invoke(notation);
            };
            scientificButton.Action = (_) =>
            {
                var type = "scientific";
                notation.type = type;
                UserStory.notationSettingsChanged(userContext, type);
                styleButtons();
                onSettingsModified?.Invoke(notation);
            };
        }
        /// <summary>
        /// Clears every `Action` that `wireEvents` assigned, so the handlers no longer fire on this
        /// panel or its buttons.
        /// </summary>
        public override void unwireEvents()
        {
            base.unwireEvents();

            this.Action = null;
            sigfigButtons.ForEach(_ => _.Item2.Action = null);
            engineeringButton.Action = null;
            scientificButton.Action = null;
        }
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            var frame = this.frame;
            var margin = Presentation.Current.Margin;
            var rh = Presentation.Current.RowHeight;
            // Titles take 70% of a row and sit at the bottom of it. For example, with `rh` = 44,
            // titleHeight = round(30.8) = 31 and the title starts 13 below the row top.
            var titleHeight = Math.Round(0.7 * rh);
            var y = 0.0;
            var width = frame.Width - 2 * margin;

            title1.frame = new rectangle(margin, y + (rh - titleHeight), width, titleHeight);

            // "Significant Figures"
            y += Presentation.Current.RowHeight;
            // Six equal buttons, each no wider than a row is tall. For example, with width 300 and
            // `rh` 44, 300/6 = 50, so the width is capped at 44. Each frame is one unit narrower
            // than the step, which leaves a 1-unit gap between buttons.
            var buttonWidth = Math.Floor(Math.Min(rh, width / sigfigButtons.Count));
            var x = margin;
            foreach (var item in sigfigButtons)
            {
                item.Item2.frame = new rectangle(x, y, buttonWidth - 1, rh);
                x += buttonWidth;
            }

            // Notation
            y += Presentation.Current.RowHeight;

            title2.frame = new rectangle(margin, y + (rh - titleHeight), width, titleHeight);

            // Scientific / Engineering
            y += Presentation.Current.RowHeight;
            // Each notation button is at most three rows wide and at most half the content width.
            // The scientific button starts right after the engineering button, which is one unit
            // narrower to leave a gap.
            var notationButtonWidth = Math.Floor(Math.Min(3 * rh, width / 2));
            engineeringButton.frame = new rectangle(margin, y, notationButtonWidth - 1, rh);
            scientificButton.frame = new rectangle(margin + notationButtonWidth, y, notationButtonWidth, rh);
        }

        public override Vector getMinimumSize()
        {
            // Four rows, matching the layout: the first title, the significant-figure buttons, the
            // second title and the notation buttons.
            return (0, 4 * Presentation.Current.RowHeight);
        }

        public override void onUpdateViewModel()
        {
            base.onUpdateViewModel();
            styleButtons();
        }

        /// <summary>
        /// Selection is recomputed from `notation` on every call. A count outside 3–8 leaves no
        /// count button selected, and a `type` other than the two literals leaves both notation
        /// buttons unselected.
        /// </summary>
        void styleButtons()
        {
            foreach (var item in sigfigButtons)
            {
                SettingsScrollView.styleButton(item.Item2, theme, notation.significantFigures == item.Item1);
            }

            SettingsScrollView.styleButton(scientificButton, theme, notation.type == "scientific");
            SettingsScrollView.styleButton(engineeringButton, theme, notation.type == "engineering");
        }
    }
}

/*
 * Shows a single toggle for the moment sign convention, placed under a section title and a label.
 * Each tap flips `invertMomentSign`, reports it through `UserStory`, restyles the button and
 * passes the new value to `onSettingsModified`. Restyling mirrors the button's icon vertically
 * when the sign is inverted and uses the selected look when it is not. `theme` must be set before
 * `style` or `onUpdateViewModel` runs.
 */
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using ixtaro.strings;
using jalrofen.util;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.model.design;
using ixsavo.view.components;
using System;
using System.Linq;
using ixsavo.view.app;
using jalrofen.app;

namespace ixsavo.view.settings
{
    class SignConventionSettingsView : PortableGroupView
    {
        public user_context userContext { get; set; } = default;
        public Action<bool> onSettingsModified { get; set; } = null;

        /// <summary>
        /// Draws the normal button mirrored top-to-bottom when `flipped` is set. It moves the
        /// origin to the vertical middle, scales y by −1, then moves back. With a height of 40, a
        /// point at y = 10 is drawn at y = 30.
        /// </summary>
        class FlippedButton : LabelButtonUIViewEx
        {
            public bool flipped = false;

            public override void paint(IGraphics g0)
            {
                if (flipped)
                {
                    var bounds = this.frame;

                    g0.TranslateTransform(0, bounds.Height / 2);
                    g0.ScaleTransform(1, -1);
                    g0.TranslateTransform(0, -bounds.Height / 2);
                }
                base.paint(g0);
            }
        }

        PortableLabelView title;

        PortableLabelView momentLabel;

        FlippedButton momentButton;

        /// <summary>
        /// This value is set from outside by `SettingsScrollView.receiveProps` and flipped by each
        /// tap. `styleButtons` turns it into both the flip and the selection look.
        /// </summary>
        public bool invertMomentSign = false;

        public theme theme { get; set; }

        public override void create()
        {
            base.create();

            title = new PortableLabelView()
            {
                Text = NLStrings.Current[NLAppSettings.sign_convention].ToString()
            };

            momentLabel = new PortableLabelView()
            {
                Text = NLStrings.Current[deflection_labels.moment].ToString()
            };
            momentButton = new FlippedButton()
            {
                Caption = "\uf067 \uf342",
                delayUnhighlight = false,
                hapticStrength = HapticFeedback.click
            };

            this.addSubviews(new IPortableView[] {
                title,
                momentLabel,
                momentButton
            });
        }

        public override void style()
        {
            base.style();
            title.TextColor = theme.accent.foreground;
            momentLabel.TextColor = theme.subtle.foreground;
            styleButtons();
        }

        public override void wireEvents()
        {
            base.wireEvents();

            // Tapping the panel background clears keyboard focus.
            this.Action = (_) => UIFrameworkUtils.clearAllFocus();
            momentButton.Action = (_) =>
            {
                // The flag is toggled before logging and notifying, so both receive the new value.
                invertMomentSign = !invertMomentSign;
                UserStory.momentYAxisSettingsChanged(userContext, invertMomentSign);
                styleButtons();
                onSettingsModified?.Invoke(invertMomentSign);
            };
        }

        public override void unwireEvents()
        {
            base.unwireEvents();

            this.Action = null;
            momentButton.Action = null;
        }
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            var frame = this.frame;
            var margin = Presentation.Current.Margin;
            var rh = Presentation.Current.RowHeight;
            var titleHeight = 0.7 * rh;

            var y = 0.0;
            var width = frame.Width - 2 * margin;

            title.frame = new rectangle(margin, y + (rh - titleHeight), width, titleHeight);

            y += Presentation.Current.RowHeight;

            // The button is at most two rows wide and at most a third of the content width, and
            // the label takes twice that. For example, with `rh` 44 and width 300, buttonWidth =
            // min(88, 100) = 88, the label is 176 wide and the button starts at margin + 176.
            var buttonWidth = Math.Min(2 * rh, width / 3);
            var controlWidth = 2 * buttonWidth;
            momentLabel.frame = new rectangle(margin, y + (rh - titleHeight), controlWidth, titleHeight);
            momentButton.frame = new rectangle(margin + controlWidth, y, buttonWidth, rh);
        }

        public override Vector getMinimumSize()
        {
            // Two rows: the title and the label-plus-button row.
            return (0, 2 * Presentation.Current.RowHeight);
        }

        void styleButtons()
        {
            momentButton.flipped = invertMomentSign;
            // The button looks selected when the sign is not inverted. The icon style, coalesced
            // with the theme's base style, becomes the base for both looks.
            SettingsScrollView.styleButton(momentButton, theme, !invertMomentSign, theme.iconStyle.coallesce(theme.baseStyle));
        }

        public override void onUpdateViewModel()
        {
            base.onUpdateViewModel();
            styleButtons();
        }
    }
}

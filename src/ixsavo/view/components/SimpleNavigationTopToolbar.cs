/*
 * A top toolbar with a back button on the left, a title label in the middle and a settings button
 * on the right. All three are one row high and vertically centered in the space below the top
 * safe-area inset. create builds the three children, and the title setter only reaches the label
 * after that. wireEvents routes back taps to onGoBack. LayoutSubviews applies the enable flags and
 * the title visibility, while getMinimumSize reserves the safe-area inset plus one large-button
 * height.
 */
using System;
using jalrofen.view;

using jalrofen.util.collections;

using beamer.common.render;
using jalrofen.drawing;
using beamer.view.render;
using beamer.model.db;
using beamer.model.app;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.vectors;
using jalrofen.utils;
using jalrofen.system;

namespace ixsavo.view.components {
    class SimpleNavigationTopToolbar : APortableView {
        public bool enableBackButton { get; set; } = true;

        public bool enableSettingsButton { get; set; } = false;

        protected RoundRectangleButtonUIViewEx backButton;
        public RoundButtonUIViewEx settingsButton;

        PortableLabelView titleLabel;

        string _title;
        /// <summary>
        /// Before create the label does not exist yet, so the value is only stored, and create
        /// copies it into the label. After create, the label's text and visibility follow the
        /// title. In both cases a relayout is requested.
        /// </summary>
        public string title {
            get => _title;
            set {
                _title = value;
                if (titleLabel != null) {
                    titleLabel.Text = value;
                    titleLabel.hidden = string.IsNullOrEmpty(value);
                }
                this.relayout();
            }
        } 

        public theme theme { get; set; } = Presentation.Current.lightThemeAlpha;

        /// <summary>
        /// Rebuilt on each access. notNull drops children that have not been created yet, so before
        /// create this array is empty.
        /// </summary>
        IPortableView[] children => new IPortableView[] {
            this.backButton,
            this.settingsButton,
            this.titleLabel
        }.notNull().toArray();

        public Action onGoBack { get; set; }

        /// <summary>
        /// Optional caption for the back button. Defaults to AppIcons.back when null.
        /// </summary>
        public string backButtonCaptionOverride { get; set; }

        public override void create() {
            base.create();

            // The caption override is read only here, so setting it after create has no effect on
            // the button.
            this.backButton = new RoundRectangleButtonUIViewEx {
                Caption = this.backButtonCaptionOverride ?? AppIcons.back
            };

            // The label takes the title and theme as they are at create time; later title changes
            // go through the setter.
            this.titleLabel = new PortableLabelView {
                Text = this.title,
                TextColor = this.theme.accent.foreground,
                TextAlignment = PTextAlignment.center,
                Font = Presentation.Current.LargeFont,
                AdjustsFontSizeToFitWidth = true
            };

            // The settings button is created with the theme passed in, while the back button gets
            // its theme styling in style().
            this.settingsButton = IconButtonUtils.create(AppIcons.settings, this.theme, null);
            this.addSubviews(children);
        }

        public override void style()
        {
            base.style();
            
            var theme = this.theme;

            IconButtonUtils.style(this.backButton, theme, null);
        }

        public override void wireEvents() {
            base.wireEvents();
            // onGoBack is invoked without a null check, so it has to be assigned before the back
            // button can be tapped.
            this.backButton.Action = (view) => { onGoBack(); };
        }

        public override void unwireEvents() {
            base.unwireEvents();
            // Cleared on unwire, so taps after unwireEvents do nothing.
            this.backButton.Action = null;
        }

        public override void LayoutSubviews() {
            base.LayoutSubviews();
            
            var bounds = this.frame.OfSameSize();

            var verticalButtonHeight = Presentation.Current.RowHeight;
            var topSafeArea = UIFramework.Current.screenSafeAreaInsets.top;
            // Although named x, this is the vertical position: the button row is centered in the
            // height below the safe-area inset. E.g. height 100, inset 40 and row 44 give 40 + 0.5
            // * (100 - 40 - 44) = 48.
            var x = topSafeArea + 0.5 * (bounds.Height - topSafeArea - verticalButtonHeight);

            var margin = Presentation.Current.ButtonScreenMargin;

            var backButton = this.backButton;
            backButton.frame = rectangle.atLocationWithSize(
                Vector.ofValues(Presentation.Current.ButtonScreenMargin, x),
                Vector.ofValues(verticalButtonHeight, verticalButtonHeight)
            );
            backButton.hidden = !enableBackButton;
            backButton.radiusFraction = 0.5;

            var titleLabel = this.titleLabel;
            
            // The title spans the width between the two button slots, leaving one margin plus one
            // row height on each side. E.g. width 375, margin 16 and row 44 give a width of 375 -
            // 2 * 60 = 255, starting at 60. It is also inset vertically by 0.15 of the row height.
            titleLabel.frame = rectangle.atLocationWithSize(
                Vector.ofValues(margin + verticalButtonHeight, x),
                Vector.ofValues(this.frame.Width - 2 * (margin + verticalButtonHeight), verticalButtonHeight)
            ).Inset(0, 0.15 * verticalButtonHeight);
            // Hidden whenever the text is empty, here as well as in the title setter.
            titleLabel.hidden = string.IsNullOrEmpty(titleLabel.Text);

            // Mirrors the back button's slot at the right edge, one margin plus one row height in
            // from the side.
            settingsButton.frame = rectangle.atLocationWithSize(
                Vector.ofValues(this.frame.Width - (margin + verticalButtonHeight), x),
                Vector.ofValues(verticalButtonHeight, verticalButtonHeight)
            );
            settingsButton.hidden = !enableSettingsButton;
        }

        /// <summary>
        /// A width of 0 leaves the width to the parent. The height uses LargeButtonSize, not the
        /// RowHeight used for the buttons themselves.
        /// </summary>
        public override Vector getMinimumSize() {
            var topSafeArea = UIFramework.Current.screenSafeAreaInsets.top;
            return Vector.ofValues(0, topSafeArea + Presentation.Current.LargeButtonSize);
        }
    }
}

/*
 * Provides a scrolling settings page that stacks database, number-formatting, sign-convention,
 * unit, optional upgrade and app-version views vertically. `create` builds the children and hands
 * each one the `userContext` set beforehand. `style` passes the theme down to them. `receiveProps`
 * pushes formatting values into the children, and `updateViews` makes them restyle from those
 * values. The static `styleButton` holds the selected/unselected button look that the other
 * settings views share.
 */
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.components;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.util;
using jalrofen.utils;
using jalrofen.view;
using jalrofen.vectors;
using ixtaro.strings;
using System.Linq;
using ixsavo.view.client.dao;
using ixtaro.numerics;
using beamer.view.min.labels;

namespace ixsavo.view.settings
{
    class SettingsScrollView : PortableVerticalScrollView
    {
        public user_context userContext { get; set; } = default;
        public theme theme { get; set; } = default;
        public bool embedded { get; set; } = false;
        public bool isGlobalSettings { get; set; }

        DatabaseSettingsView databaseSettingsView;
        public NumberFormattingSettingsView numberFormattingSettingsView;
        public SignConventionSettingsView signConventionSettingsView;
        public UnitSettingsView unitsView;
        AppVersionView appVersionView;
        UpgradePlacementView placement;

        /// <summary>
        /// `notNull` drops entries that were never created, such as `placement` when it is skipped
        /// in `create`. The array order is the top-to-bottom stacking order.
        /// </summary>
        IPortableView[] children => new IPortableView[] { databaseSettingsView, numberFormattingSettingsView, signConventionSettingsView, unitsView, placement, appVersionView }.notNull().toArray();

        public override void create()
        {
            base.create();

            this.adjustForKeyboard = true;
            databaseSettingsView = new DatabaseSettingsView();

            numberFormattingSettingsView = new NumberFormattingSettingsView()
            {
                userContext = userContext,
            };
            signConventionSettingsView = new SignConventionSettingsView()
            {
                userContext = userContext,
            };
            unitsView = new UnitSettingsView();
            // The upgrade view is created only for users without Plus on the global settings page,
            // so `isGlobalSettings` must be set before `create`.
            if (!App.Current.isPlus && isGlobalSettings)
            {
                placement = new UpgradePlacementView();
            }
            appVersionView = new AppVersionView();
            this.addSubviews(children);
        }

        public override void style()
        {
            base.style();
            var coreTheme = theme;

            // Only these four children receive the theme here; the database and upgrade views are
            // not given one.
            numberFormattingSettingsView.theme = coreTheme;
            signConventionSettingsView.theme = coreTheme;
            unitsView.theme = coreTheme;
            appVersionView.theme = coreTheme;
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            // The version view shows only on the global settings page. Hidden children are
            // filtered out before stacking, so they take no vertical space.
            appVersionView.hidden = !isGlobalSettings;
            // The scrollable height is the stacked children's total height plus the panel's top
            // and bottom padding.
            this.contentSize = VerticalStackLayout.layout(children.filter(a => !a.hidden), (0, 0), frame.Width, Presentation.Current.Margin) + (0, padding.Vertical);

        }

        /// <summary>
        /// The base style defaults to the theme's `baseStyle`. A selected button takes the theme's
        /// `selected` and `selectedHighlighted` styles; otherwise it takes `clickable` and
        /// `highlighted`. Each is coalesced with the base style, and the button is then asked to
        /// invalidate if its style changed.
        /// </summary>
        public static void styleButton(PortableButton button, theme theme, bool enabled, stylesheet? baseStyle = null)
        {
            var bs = baseStyle ?? theme.baseStyle;
            if (enabled)
            {
                button.NormalStyle = stylesheet.from(theme.selected).coallesce(bs);
                button.HighlightedStyle = stylesheet.from(theme.selectedHighlighted).coallesce(bs);
            }
            else
            {
                button.NormalStyle = stylesheet.from(theme.clickable).coallesce(bs);
                button.HighlightedStyle = stylesheet.from(theme.highlighted).coallesce(bs);
            }
            button.invalidateIfStyleChanged();
        }

        /// <summary>
        /// Converts a stored report formatting into the three values the child views use, then
        /// forwards them to the overload below.
        /// </summary>
        public void receiveProps(report_formatting formatting)
        {
            this.receiveProps(
                new LightweightUserUnitsFacade(formatting.units),
                FormatModelController.toNumberFormatting(formatting),
                formatting.flipMomentDiagram.Value
            );
        }

        /// <summary>
        /// Only stores the values in the children, which must already exist from `create`. The
        /// buttons do not change until `updateViews` or each child's `onUpdateViewModel` runs.
        /// </summary>
        public void receiveProps(LightweightUserUnitsFacade userUnits, number_display_formatting notation, bool invertMomentSign)
        {
            this.unitsView.userUnits = userUnits;
            this.numberFormattingSettingsView.notation = notation;
            this.signConventionSettingsView.invertMomentSign = invertMomentSign;
        }

        /// <summary>
        /// Makes each child restyle its selection from the values last given through
        /// `receiveProps`.
        /// </summary>
        public void updateViews()
        {
            unitsView.onUpdateViewModel();
            numberFormattingSettingsView.onUpdateViewModel();
            signConventionSettingsView.onUpdateViewModel();
        }
    }
}

/*
 * Lays out a grid of square toggle buttons, one per database the library configuration offers, and
 * keeps the user's enabled set in the persisted settings. create builds the buttons once, in the
 * library's order; wireEvents hooks each tap to toggle and unwireEvents clears those actions. A
 * toggle rewrites and saves the stored set, reports the change and restyles, and style and
 * onUpdateViewModel restyle from that same set. LayoutSubviews and getMinimumHeight both use
 * buttonsPerRow, so the grid placed and the height asked for agree.
 */
using beamer.model.app;
using jalrofen.app;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.view;
using ixsavo.view.app;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ixsavo.view.settings
{
    /// <summary>
    /// The section databases (regions) the cross-section library searches: one button for each database
    /// the library offers, selected while it is enabled; a tap turns it on or off.
    /// </summary>
    class DatabaseSettingsView : PortableGroupView
    {
        /// <summary>
        /// The list follows the order of availableDatabases, which fixes each button's place in the
        /// grid.
        /// </summary>
        readonly List<(string, LabelButtonUIViewEx)> databaseButtons = new List<(string, LabelButtonUIViewEx)>();

        theme theme => ShafterPresentation.Current.lightThemeAlpha;

        static string[] availableDatabases => CrossSectionLibraryConfiguration.current.availableDatabases;

        /// <summary> The databases the user enabled; all the library offers while none was chosen. </summary>
        public static string[] getEnabledDatabases()
        {
            return App.Current.UserSettings.persistedSettings.enabledDatabases ?? availableDatabases;
        }

        public override void create()
        {
            base.create();

            foreach (var database in availableDatabases)
            {
                databaseButtons.Add((database, new LabelButtonUIViewEx()
                {
                    Caption = database.ToUpper(),
                    delayUnhighlight = false,
                    hapticStrength = HapticFeedback.click
                }));
            }
            this.addSubviews(databaseButtons.map(_ => _.Item2).toArray());
        }

        public override void style()
        {
            base.style();
            styleButtons();
        }

        public override void wireEvents()
        {
            base.wireEvents();
            databaseButtons.ForEach(_ => _.Item2.Action = (__) => toggle(_.Item1));
        }

        public override void unwireEvents()
        {
            base.unwireEvents();
            databaseButtons.ForEach(_ => _.Item2.Action = null);
        }

        void toggle(string database)
        {
            var enabled = getEnabledDatabases();
            // Walks the offered databases in order, flipping only the tapped one. While nothing
            // was stored, the enabled set is all of them, so the first tap stores every database
            // except the tapped one. Stored names the library no longer offers are dropped here.
            App.Current.UserSettings.persistedSettings.enabledDatabases = availableDatabases
                .filter(a => a == database ? !enabled.Contains(a) : enabled.Contains(a))
                .toArray();
            App.Current.mobileApp.storeSettings();
            UserStory.enabledDatabaseSettingsChanged();
            styleButtons();
        }

        int buttonsPerRow(double width)
        {
            var rh = Presentation.Current.RowHeight;
            // Square cells one row height wide fit between the two side margins. For example,
            // width 300, margin 10 and row height 40 give floor(280 / 40) = 7, which is then cut
            // to the button count. The floor of 1 keeps the division and modulo in the layout
            // defined on a narrow width or with no buttons.
            return Math.Max(1, Math.Min(databaseButtons.Count, (int)Math.Floor((width - 2 * Presentation.Current.Margin) / rh)));
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            var margin = Presentation.Current.Margin;
            var rh = Presentation.Current.RowHeight;
            var perRow = buttonsPerRow(this.frame.Width);
            for (int i = 0; i < databaseButtons.Count; ++i)
            {
                // Button i goes to column i % perRow and row i / perRow; with 5 per row, button 6
                // lands in column 1 of row 1. Making each button one less than the row height
                // leaves a gap between neighbours.
                databaseButtons[i].Item2.frame = new rectangle(margin + (i % perRow) * rh, (i / perRow) * rh, rh - 1, rh - 1);
            }
        }

        public override double getMinimumHeight(double availableWidth)
        {
            var perRow = buttonsPerRow(availableWidth);
            // Rounds up: 6 buttons at 5 per row need 2 rows, and no buttons give 0 rows and a
            // height of 0.
            var rows = (databaseButtons.Count + perRow - 1) / perRow;
            return rows * Presentation.Current.RowHeight;
        }

        public override void onUpdateViewModel()
        {
            base.onUpdateViewModel();
            styleButtons();
        }

        void styleButtons()
        {
            var enabled = getEnabledDatabases();
            foreach (var (database, button) in databaseButtons)
            {
                if (enabled.Contains(database))
                {
                    button.NormalStyle = stylesheet.from(theme.selected).coallesce(theme.baseStyle);
                    button.HighlightedStyle = stylesheet.from(theme.selectedHighlighted).coallesce(theme.baseStyle);
                }
                else
                {
                    button.NormalStyle = stylesheet.from(theme.clickable).coallesce(theme.baseStyle);
                    button.HighlightedStyle = stylesheet.from(theme.highlighted).coallesce(theme.baseStyle);
                }
                button.invalidateIfStyleChanged();
            }
        }
    }
}

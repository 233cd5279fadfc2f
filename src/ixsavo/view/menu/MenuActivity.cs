/*
 * Shows the document menu and returns the user's choice to whoever opened it. Each button reports
 * a fixed key through onValueSelected, and the activity pops with that key, or with null when the
 * toolbar's back action is used. Export to file and export to PDF are hidden outside the Plus app;
 * settings and share link always show.
 */
namespace ixsavo.view.menu;

using System;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using ixtaro.strings;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.view.app;
using ixsavo.view.components;
using jalrofen.core.config;

internal class MenuActivity : PortableController<MenuView>
{
    public override void create()
    {
        base.create();
        this.view = new MenuView();
    }

    public override void wireEvents()
    {
        base.wireEvents();
        // The chosen key becomes the pop result. Going back pops null instead, so a null result
        // means no item was chosen.
        this.view.onValueSelected = value => this.pop(value);
        this.view.topToolbar.onGoBack = () => this.pop(null);
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        this.view.onValueSelected = null!;
        this.view.topToolbar.onGoBack = null!;
    }
}

internal class MenuView : PortableGroupView
{
    public SimpleNavigationTopToolbar topToolbar = null!;

    private MenuButton settingsButton = null!;
    private MenuButton exportFileButton = null!;
    private MenuButton exportLinkButton = null!;
    private MenuButton exportPdfButton = null!;

    public Action<string> onValueSelected { get; set; } = null!;

    /// <summary>
    /// The theme is read on every access, so each call to style uses the current presentation.
    /// </summary>
    private theme theme => IxsavoPresentation.Current.lightThemeAlpha;

    public override void create()
    {
        base.create();

        this.topToolbar = new SimpleNavigationTopToolbar();
        this.settingsButton = new MenuButton()
        {
            leftIcon = AppIcons.settings,
            Caption = nl.strings / NLAppUI.document_options,
        };
        this.exportFileButton = new MenuButton()
        {
            leftIcon = "\uE182",
            Caption = nl.strings / app_file_save.save_as_menu,
            hidden = !App.Current.isPlus,
        };
        this.exportPdfButton = new MenuButton()
        {
            leftIcon = "\uF1C1",
            Caption = nl.strings / NLAppUI.export_pdf,
            hidden = !App.Current.isPlus,
        };
        this.exportLinkButton = new MenuButton()
        {
            leftIcon = "\uF0C1",
            Caption = nl.strings / NLAppUI.share_link,
        };

        this.addSubviews(topToolbar, settingsButton, exportFileButton, exportPdfButton, exportLinkButton);
    }

    public override void style()
    {
        base.style();
        var _theme = this.theme;
        // A large font is combined with the theme's base style to form the style shared by all
        // four buttons.
        var baseStyle = new stylesheet
        {
            Font = Presentation.Current.LargeFont,
        }.coallesce(_theme.baseStyle);

        void _style(MenuButton btn)
        {
            // Each button is 1.25 row heights tall; for example, a row height of 40 gives 50.
            btn.desiredSize = (0.0, 1.25 * Presentation.Current.RowHeight);
            btn.style(_theme, baseStyle);
        }

        this.backgroundColor = IxsavoPresentation.Current.applicationPanelBackground;

        _style(this.settingsButton);
        _style(this.exportFileButton);
        _style(this.exportPdfButton);
        _style(this.exportLinkButton);
    }

    public override void wireEvents()
    {
        base.wireEvents();
        // Each button sends a fixed key, which becomes the menu's result.
        this.settingsButton.Action = _ => onValueSelected("settings");
        this.exportFileButton.Action = _ => onValueSelected("export_file");
        this.exportPdfButton.Action = _ => onValueSelected("export_pdf");
        this.exportLinkButton.Action = _ => onValueSelected("export_link");
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        this.settingsButton.Action = null!;
        this.exportFileButton.Action = null!;
        this.exportPdfButton.Action = null!;
        this.exportLinkButton.Action = null!;
    }

    /// <summary>
    /// The contents are inset only by the screen's left and right safe areas. The stack starts at y
    /// 0 with no spacing, so the bottom margins on the toolbar and on the settings button supply
    /// the only gaps: one below the toolbar and one between settings and the export buttons.
    /// </summary>
    public override void LayoutSubviews()
    {
        base.LayoutSubviews();

        var screenInsets = UIFramework.Current.screenSafeAreaInsets;

        var contents = this.frame.Inset(new Padding()
        {
            left = screenInsets.left,
            right = screenInsets.right,
        });

        this.topToolbar.margin = new Padding() { bottom = Presentation.Current.Margin };
        this.settingsButton.margin = new Padding() { bottom = Presentation.Current.Margin };

        VerticalStackLayout.layout(views: [this.topToolbar, this.settingsButton, this.exportFileButton, this.exportPdfButton, this.exportLinkButton], position: (contents.Left, 0.0), width: contents.Width, spacing: 0.0);
    }
}

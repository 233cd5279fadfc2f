/*
 * Shows the detail screen for one material row, with a close toolbar, scrollable content and a
 * select button pinned to the bottom. receiveProps stores the row and fills the content and title
 * using formatting and evaluation results from the assigned MaterialLibraryController. The
 * controller must therefore be set before receiveProps is called. User actions leave through the
 * onCloseClick and onSelectClick callbacks.
 */
using System;
using beamer.model.material;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.model.design;
using ixsavo.model.limitchecks;
using ixsavo.model.material;
using ixsavo.view.app;

namespace ixsavo.view.material.summary;

internal class MaterialSummaryView : APortableView
{
    private ixsavo.view.components.SimpleNavigationTopToolbar toolbar;
    private MaterialContentView scrollView;
    private MenuButton selectButton;

    private theme selectButtonTheme => IxsavoPresentation.Current.blueTheme;
    
    private material_list_view_row? model = null;

    public MaterialLibraryController controller { get; set; } = null!;
    public Action onCloseClick { get; set; } = null!;
    public Action<material_list_view_row> onSelectClick { get; set; } = null!;
    public bool embedded { get; set; } = false;
    
    public override void create()
    {
        base.create();
        
        toolbar = new ixsavo.view.components.SimpleNavigationTopToolbar
        {
            backButtonCaptionOverride = AppIcons.close,
        };

        scrollView = new MaterialContentView
        {
        };

        selectButton = new MenuButton
        {
            Caption = nl.strings / ixtaro.strings.app_ctas.select_cta,
            paddingH = 0,
            centered = true,
        };
        
        addSubviews(toolbar, scrollView, selectButton);
    }

    public override void style()
    {
        base.style();

        var s = new stylesheet
        {
            cornerRadius = 1.0 * Presentation.Current.LargeRowHeight / 2,
        };
        
        // The local stylesheet is combined with the theme's base style through coallesce.
        selectButton.style(selectButtonTheme, s.coallesce(selectButtonTheme.baseStyle), selectButtonTheme.solidBackground);
    }

    public override void wireEvents()
    {
        base.wireEvents();

        toolbar.onGoBack = () =>
        {
            onCloseClick?.Invoke();
        };
        selectButton.Action = _ =>
        {
            // Hands back the row last given to receiveProps.
            onSelectClick?.Invoke(model.Value);
        };
    }

    public override void unwireEvents()
    {
        base.unwireEvents();

        toolbar.onGoBack = null;
        selectButton.Action = null;
    }

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();

        var r = this.frame.OfSameSize();

        // An embedded view applies no safe-area padding, and a full-screen view keeps the button
        // clear of the bottom inset.
        var padding = embedded ? new Padding() : UIFramework.Current.screenSafeAreaInsets;
        var buttonBottomMargin = Presentation.Current.Margin + padding.bottom;
        var rowHeight = toolbar.getMinimumSize().Y;

        toolbar.frame = new rectangle(0, 0, r.Width, rowHeight);
        scrollView.frame = new rectangle(0, toolbar.frame.Bottom, r.Width, r.Height - toolbar.frame.Bottom);

        // The bottom padding reserves the button's height plus its margin, so content can scroll
        // clear of the pinned button. For example, with Margin 16, inset 34 and LargeRowHeight 56,
        // the padding is 106.
        scrollView.padding = new Padding
        {
            top = Presentation.Current.RowHeight,
            bottom = buttonBottomMargin + Presentation.Current.LargeRowHeight,
        };

        selectButton.frame = new rectangle(0, r.Bottom - Presentation.Current.LargeRowHeight - buttonBottomMargin, r.Width,
            Presentation.Current.LargeRowHeight).Inset(Presentation.Current.Margin, 0);
    }

    public void receiveProps(material_list_view_row row)
    {
        this.model = row;

        reapplyProps(row);
    }

    private void reapplyProps(material_list_view_row row)
    {
        // Units and format come from the controller's design and from its frame when there is one.
        var (units, format) = MaterialLibraryController.getFormat(controller.getDesign(), controller.maybeGetFrame());

        // The limits result is not used here.
        var (design, materialStrengths, limits) = controller.evaluateMaterial(row.record);

        scrollView.receiveProps((row.record, materialStrengths, design), units, format);

        // The title is set through the main-thread dispatcher, so it may appear after the content
        // has been filled.
        UIFramework.Current.runOnMainThreadAsync(() =>
        {
            toolbar.title = row.categoryLabel;
        });
    }

    /// <summary>
    /// Re-renders from the stored row, for example after the design's formatting changes. It does
    /// nothing if no row has been received.
    /// </summary>
    public void reapplyProps()
    {
        if (model is {} r) reapplyProps(r);
    }
}

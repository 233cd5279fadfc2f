/*
 * Runs the cross-section library screen, which is used to pick a section for a beam design or for
 * a beam inside a frame. CrossSectionsActivity reads a cross_sections_library_context and builds a
 * CrossSectionsView. It loads the stored selection, the design file, the optional frame and their
 * number formatting into the view, and turns the view's selection callbacks into edit calls before
 * popping. The view adds a summary overlay for a single shape and, when App.Current.isPremium is
 * true, a floating create button with a template panel. Each overlay is shown or hidden by a flag
 * that layout passes to TransitionAnimation.layout. Events are attached in wireEvents and detached
 * in unwireEvents against the same members.
 */
using System;
using System.Threading.Tasks;
using ixtaro.strings;
using beamer.model.shape;
using jalrofen.app;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.model.design;
using ixsavo.model.limitchecks;
using ixsavo.view.components;
using ixsavo.view.app;
using frame.model.@file;
using frame.view.client;
using ixsavo.view.client;
using ixsavo.view.client.dao;
using ixsavo.view.crosssections.create;
using ixsavo.view.crosssections.library;
using ixsavo.view.crosssections.summary;
using ixsavo.view.design.controller;
using ixsavo.view.settings;

namespace ixsavo.view.crosssections;

/// <summary>
/// When frameId is non-null, the view is flagged as a frame beam, and edits go through the frame
/// client unless isPalette is true. designationId is the Base64 id of the section to preselect, and
/// null means nothing is selected.
/// </summary>
public record struct cross_sections_library_context((string uid, string design, string revision)? frameId, (string uid, string design) designId, string revisionId, string? designationId, bool isPalette);

internal class CrossSectionsActivity : PortableController<CrossSectionsView>
{
    public override void create()
    {
        base.create();
        
        var context = getContext<cross_sections_library_context>();
        
        // With embedded false the summary view created below gets enableSafeArea true, so it pads
        // itself for screen insets.
        var controller = new CrossSectionsView
        {
            userContext = userContext,
            focusContext = new FocusContext("sections-library-focus-context"),
            backgroundColor = IxsavoPresentation.Current.applicationPanelBackground,
            headerBackgroundColor = IxsavoPresentation.Current.lightThemeAlpha.solidBackground.modulateAlpha(0.9),
            embedded = false,
            isFrameBeam = context.frameId != null,
        };
        
        view = controller;
    }

    public override void initView()
    {
        base.initView();
        
        CrossSectionsView controller = view;

        var context = getContext<cross_sections_library_context>();
        
        // The stored selection must be loaded before receiveProps, because receiveProps compares
        // its designationId with the stored one and only replaces it when they differ.
        controller.modelContext.loadFromStore();

        controller.isPalette = context.isPalette;

        // The design's current renderHint is forwarded to the template list of the create panel,
        // when that panel exists.
        var design = DesignFileLoadClient.maybeLoadBeamDesign(userContext, context.designId, null);

        controller.receiveProps(context.designationId, design.crossSection.renderHint);
    }

    public override void viewWillAppear()
    {
        base.viewWillAppear();
        
        CrossSectionsView view = this.view;
        
        var context = getContext<cross_sections_library_context>();
        
        // Loading fails hard through the assertion, so the destructuring below can rely on Value.
        // The middle element of the tuple is not used.
        var loaded = FrameDesignLoadClientProxy.maybeLoadBeamAndFrame(userContext, context.designId, null, context.frameId);
        Conditions.assert.notNull(loaded, "Expected not null");
        var (designFile, _, frame) = loaded.Value;
        view.activityModel = (context.designId.uid, designFile, frame);
        // A frame's format takes precedence over the design file's format, so a beam inside a
        // frame shows the frame's units and notation.
        var (units, notation) = FormatModelController.readFormatting((frame?.frame.format ?? designFile.format).Value);
        view.receivePropsAndRefreshView(notation, units);

        // The view is refreshed before the template list is sourced and before the selection is
        // scrolled into view, so scrolling works on current rows. The focus context is entered
        // last.
        view.updateView();
        
        view.maybeCreatePanel?.list.initializeSource();
        
        view.displayPanelForCurrentSection();
        view.scrollTabsAndPageToSelection();
        view.focusContext.enter();
    }

    public override void wireEvents()
    {
        base.wireEvents();
        
        var view = this.view;

        view.toolbar.onGoBack = () => pop();
        
        // Picking a library shape gives haptic feedback, writes the shape and rotation to the
        // model, records the choice, and closes the screen.
        view.shapeSelected = (shape, rotation) =>
        {
            view.nativeView?.performHapticFeedback(HapticFeedback.soft);
            onShapeSelected(shape, rotation);
            
            UserStory.libraryCrossSectionSelected(shape);

            pop();
        };

        // The create panel exists only for premium users, so the template handler is attached only
        // then. unwireEvents uses the same guard.
        if (view.maybeCreatePanel != null)
            view.maybeCreatePanel.list.onRowClicked = (cell, renderHint) =>
            {
                view.nativeView?.performHapticFeedback(HapticFeedback.soft);
                onTemplateSelected(renderHint);
                        
                UserStory.customCrossSectionTemplateSelected(userContext, renderHint);
            
                pop();
            };
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        
        var view = this.view;

        view.toolbar.onGoBack = null;
        view.shapeSelected = null;

        if (view.maybeCreatePanel != null)
            view.maybeCreatePanel.list.onRowClicked = null;
    }

    /// <summary>
    /// While the summary overlay is showing, a back request runs the summary's own back handler,
    /// which hides it, and the pop is refused. The first back closes the summary and the second
    /// leaves the screen. With no view the pop is allowed.
    /// </summary>
    public override async Task<bool> isPopAllowed()
    {
        if (view?.showingSummaryView != true) return true;

        view.summaryView.toolbar.onGoBack?.Invoke();

        return false;

    }

    void onShapeSelected(ShapeInfo shape, int rotation)
    {
        var context = getContext<cross_sections_library_context>();
        
        // The frame edit path is used only when the context is not a palette and carries a frame
        // id. For example, isPalette true with a frameId set still edits the design file directly.
        if (!context.isPalette && context.frameId is var (fuid, fdesign, frevision))
            FrameDesignEditClient.setCrossSection(userContext, (fuid, fdesign, frevision), context.designId, shape, rotation);
        else
            DesignFileEditClient.setCrossSection(userContext, context.designId, shape, rotation);
    }

    void onTemplateSelected(string renderHint)
    {
        var context = getContext<cross_sections_library_context>();
        // Uses the same routing rule as onShapeSelected, written as a property pattern.
        if (context is {isPalette: false, frameId: var (fuid, fdesign, frevision)})
            FrameDesignEditClient.setCrossSectionFromTemplate(userContext, (fuid, fdesign, frevision), context.designId, renderHint);
        else
            DesignFileEditClient.setCrossSectionFromTemplate(userContext, context.designId, renderHint);
    }
}

internal class CrossSectionsView : LibraryView
{
    public user_context userContext { get; set; }
    
    public ixsavo.view.design.controller.BeamDesignViewController? designViewController { get; set; }
    
    public (string uid, BeamAnalysisModel file, FrameViewModel? frame) activityModel { get; set; }
    /// <summary>
    /// When a design view controller is attached, its live model wins. Otherwise the model set in
    /// viewWillAppear is used. The result is cast to BeamAnalysisFile.
    /// </summary>
    BeamAnalysisFile modelDesign => (BeamAnalysisFile)(designViewController?.model.design ?? activityModel.file);
    FrameViewModel? modelFrame => designViewController?.model.frame ?? activityModel.frame;
    
    /// <summary>
    /// This button and maybeCreatePanel are created together, so code that checks only the panel
    /// for null also uses the button.
    /// </summary>
    RoundButtonUIViewEx? maybeCreateSectionButton;
    public CreateCrossSectionPanel? maybeCreatePanel { get; private set; }

    public ShapeSummaryView summaryView;

    number_display_formatting notation { get; set; }
    LightweightUserUnitsFacade units { get; set; }

    public Action<ShapeInfo, int> shapeSelected;

    public override void create()
    {
        base.create();

        summaryView = new ShapeSummaryView
        {
            focusContext = focusContext,
            userContext = userContext,
            theme = theme,
            enableSafeArea = !embedded,
        };
        
        
        // Non-premium users get neither the create button nor the panel. Both fields stay null.
        if (App.Current.isPremium)
        {
            maybeCreateSectionButton = new RoundButtonUIViewEx
            {
                Caption = "\uF067",
            };
            maybeCreatePanel = new CreateCrossSectionPanel();
        }
        
        // notNull drops the null overlays for non-premium users before they are added as subviews.
        addSubviews(new IPortableView[] { maybeCreateSectionButton, maybeCreatePanel, summaryView }.notNull().toArray());
    }

    public override void style()
    {
        base.style();

        var theme = this.theme;

        headerBackgroundColor = headerBackgroundColor;
        summaryView.backgroundColor = backgroundColor;
        
        if (maybeCreatePanel != null)
        {
            maybeCreatePanel.backgroundColor = backgroundColor;
            maybeCreateSectionButton.styleJumboButton(theme, IxsavoPresentation.Current.darkThemeAlpha);
        }
    }
    

    public override void wireEvents()
    {
        base.wireEvents();
        
        ItemSelected = (_, info) =>
        {
            showSummaryView(info);
        };

        summaryView.selectButton.Action = _ =>
        {
            // Reports the shape currently shown in the summary, together with the rotation the
            // user set on its diagram.
            shapeSelected(summaryView.latestModel, summaryView.shapeSummaryDiagramView.getRotation());
        };
        summaryView.toolbar.onGoBack = hideSummaryView;
        
        if (maybeCreatePanel != null)
        {
            maybeCreatePanel.onClose = closeCreatePanel;

            maybeCreateSectionButton.Action = _ =>
            {
                displayCreatePanel();
            };
        }

        // Returns null when no design is loaded. Any exception from the calculation is silenced
        // and also leaves null. The palette flag comes from the design view controller when one is
        // attached, and otherwise from this view's isPalette.
        listView.tryEvaluateShape = _shape =>
        {
            if (modelDesign == null) return null;
            
            check_percentages? ret = null;
            ExceptionFlow.ui.silence(() =>
            {
                ret = CalculationClient.evaluateShape(_shape, modelDesign, modelFrame, designViewController?.isNotPalette ?? !isPalette);
            }, "unexpected error caught", "scsp-es-138");

            return ret;
        };

        // Opens the deflection settings for the document, identified by the controller's
        // collection or the activity uid together with the design id. When that screen returns, a
        // review request is made.
        toolbar.settingsButton.Action = a =>
        {
            var context = new document_settings_context
            {
                documentHandle = (designViewController?.model.collection ?? activityModel.uid, modelDesign.id)
            };
            UIFrameworkUtils.leaveToController<DeflectionSettingsActivity>(context, focusContext, _ =>
            {
                UIFramework.Current.requestReview();
            });
        };
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        
        ItemSelected = null;
        summaryView.selectButton.Action = null;
        summaryView.toolbar.onGoBack = null;
        
        if (maybeCreatePanel != null)
        {
            maybeCreatePanel.onClose = null;
            maybeCreateSectionButton.Action = null;
        }

        listView.tryEvaluateShape = null;
        toolbar.settingsButton.Action = null;
    }

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();

        var r = this.frame.OfSameSize();

        r = r.Inset(new Padding { left = safeInsets.left, right = safeInsets.right });

        var rowHeight = Presentation.Current.RowHeight;
        var sideWidth = 1.5 * Presentation.Current.RowHeight;
        
        if (maybeCreatePanel != null)
        {
            // The create button is a square 1.5 rows wide, placed one margin in from the right and
            // half a row plus the bottom inset above the bottom. For example, with RowHeight 40
            // and Margin 16, the side is 60 and x is r.Right minus 76.
            maybeCreateSectionButton.frame = new rectangle(r.Right - (Presentation.Current.Margin + sideWidth), r.Bottom - (rowHeight * 0.5 + sideWidth + safeInsets.bottom), sideWidth, sideWidth);
            layoutCreatePanel();
        }
        
        layoutSummaryView();
    }

    void layoutSummaryView()
    {
        var r = this.frame.OfSameSize();
        
        r = r.Inset(new Padding { left = safeInsets.left, right = safeInsets.right });

        summaryView.frame = getSummaryViewFrame(r);

        // Positions the summary according to showingSummaryView, so changing the flag and then
        // re-laying out shows or hides it.
        TransitionAnimation.layout(showingSummaryView, summaryView);
    }

    void layoutCreatePanel()
    {
        var r = this.frame.OfSameSize();
        
        r = r.Inset(new Padding { left = safeInsets.left, right = safeInsets.right });

        maybeCreatePanel.frame = r;

        TransitionAnimation.layout(_displayingCreatePanel, maybeCreatePanel);
    }

    public override void onUpdateViewModel()
    {
        base.onUpdateViewModel();
        
        modelContext.loadFromStore();
    }

    public void receivePropsAndRefreshView(number_display_formatting notation, LightweightUserUnitsFacade units)
    {
        this.notation = notation;
        this.units = units;
        listView.notation = notation;
        listView.units = units;
        summaryView.receivePropsAndRefreshView(notation, units, false);
    }

    public void receiveProps(string? designationId, string renderHint)
    {
        maybeCreatePanel?.list.receiveProps(renderHint);
        
        // Leaves the selection alone when the id matches, and a null id clears it.
        if (modelContext.selectedShapeInfo?.designationId == designationId) return;
        modelContext.selectedShapeInfo = designationId == null
            ? null
            : CrossSectionApi.findByBase64Uuid(in designationId);
    }

    public void updateView()
    {
        _updateView();

        maybeCreatePanel?.list.initializeSource();
    }

    void showSummaryView(ShapeInfo info)
    {
        // The selection and props are set before the animation starts, so the summary shows the
        // new shape as it slides in. The visibility flag is flipped inside the animation callback.
        modelContext.selectedShapeInfo = info;
        summaryView.receiveProps(info);
        summaryView.receivePropsAndRefreshView(notation, units, true);
        TransitionAnimation.animateIn(summaryView, () =>
        {
            showingSummaryView = true;
            layoutSummaryView(); 
            // There is some race condition when animate in happens twice in a row because of the fast onClick
            // This condition might end up with the incorrect state for safeArea insets for summaryview
            // To avoid this, insets are applied for this view
            summaryView.LayoutSubviews();
        });
    }

    void hideSummaryView()
    {
        TransitionAnimation.animateOut(() =>
        {
            showingSummaryView = false;
            layoutSummaryView();
        });
    }

    /// <summary>
    /// Read by layoutCreatePanel to decide whether the panel is laid out as shown or hidden.
    /// </summary>
    bool _displayingCreatePanel = false;
    void displayCreatePanel()
    {
        TransitionAnimation.animateIn(maybeCreatePanel, () =>
        {
            _displayingCreatePanel = true;
            layoutCreatePanel();
        });
    }
    void closeCreatePanel()
    {
        TransitionAnimation.animateOut(() =>
        {
            _displayingCreatePanel = false;
            layoutCreatePanel();
        });
    }

    /// <summary>
    /// Closes the create panel if it is open, then scrolls the tabs and page to the selected
    /// section.
    /// </summary>
    public void displayPanelForCurrentSection()
    {
        if (_displayingCreatePanel) closeCreatePanel();
        scrollTabsAndPageToSelection();
    }
}

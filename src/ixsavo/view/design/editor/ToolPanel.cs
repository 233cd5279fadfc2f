/*
 * Hosts three embedded panels, cross sections, material library and settings, that share one
 * frame, and only the panel in maybeSelectedView is visible. Updates to a hidden panel are
 * deferred through a pending flag and carried out when that panel is next displayed. Selections in
 * the panels clear focus and are forwarded to the design controller's editController.
 * designViewController, userContext and focusContext must be set before create, because create
 * hands them to the child panels.
 */
using beamer.model.shape;
using ixsavo.model.design;
using ixsavo.view.client.dao;
using ixsavo.view.crosssections;
using ixsavo.view.design.controller;
using ixsavo.view.material;
using ixsavo.view.settings;
using ixsavo.view.app;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.view;

namespace ixsavo.view.design.editor
{
  internal class ToolPanel : PortableGroupView
  {
    public user_context userContext { get; set; }
    public BeamDesignViewController designViewController { get; set; }

    private CrossSectionsView selectSectionPanel;
    private MaterialLibraryView materialLibraryView;
    private SettingsView settingsView;
    /// <summary>
    /// Starts as null, so all three panels stay hidden, as they were created, until one of the
    /// display methods runs.
    /// </summary>
    private IPortableView maybeSelectedView;
    private jalrofen.core.config.theme theme => Presentation.Current.lightThemeAlpha;
    /// <summary>
    /// Each flag records that its panel needed a refresh while hidden; the matching display method
    /// clears the flag and runs the refresh.
    /// </summary>
    private bool sectionListViewPendingReload;
    private bool materialListViewPendingReload;
    private bool settingsViewPendingReload;

    public System.Action closeToolPanel { get; set; }

    public override void create()
    {
      base.create();

      selectSectionPanel = new CrossSectionsView()
      {
        focusContext = focusContext,
        embedded = true,
        designViewController = designViewController,
        hidden = true
      };

      materialLibraryView = new MaterialLibraryView()
      {
        userContext = userContext,
        focusContext = focusContext,
        controller = new MaterialLibraryController()
        {
          controller = designViewController
        },
        embedded = true,
        hidden = true
      };

      settingsView = new SettingsView()
      {
        embedded = true,
        title = nl.strings / NLAppUI.document_options,
        hidden = true
      };

      addSubviews(selectSectionPanel, materialLibraryView, settingsView);
    }

    public override void style()
    {
      base.style();

      backgroundColor = IxsavoPresentation.Current.applicationPanelBackground;
      // Headers use the panel background at 0.9 alpha, so they are slightly translucent over the
      // scrolling lists.
      materialLibraryView.materialListView.headerBackgroundColor = backgroundColor.modulateAlpha(0.9);
      materialLibraryView.backgroundColor = backgroundColor;
      selectSectionPanel.backgroundColor = backgroundColor;
      selectSectionPanel.headerBackgroundColor = backgroundColor.modulateAlpha(0.9);
      settingsView.panel.theme = theme;
    }

    public override void wireEvents()
    {
      base.wireEvents();

      // Each panel's back action closes the whole tool panel; if closeToolPanel is unset, nothing
      // happens.
      selectSectionPanel.toolbar.onGoBack = () => closeToolPanel?.Invoke();
      materialLibraryView.toolbar.onGoBack = () => closeToolPanel?.Invoke();
      settingsView.onGoBack = () => closeToolPanel?.Invoke();

      // Each settings change clears focus first and then passes the new value to editController.
      settingsView.panel.unitsView.settingsModified = (units) => {
        UIFrameworkUtils.clearAllFocus();
        designViewController.editController.onUnitSettingsChanged(units);
      };
      settingsView.panel.numberFormattingSettingsView.onSettingsModified = (notation) => {
        UIFrameworkUtils.clearAllFocus();
        designViewController.editController.onNotationSettingsChanged(notation);
      };
      settingsView.panel.signConventionSettingsView.onSettingsModified = (flipped) => {
        UIFrameworkUtils.clearAllFocus();
        designViewController.editController.onMomentSettingsChanged(flipped);
      };

      materialLibraryView.onMaterialSelected = row => {
        UIFrameworkUtils.clearAllFocus();
        nativeView?.performHapticFeedback(HapticFeedback.soft);
        designViewController.editController.editSetMaterial(row.record);
      };
      selectSectionPanel.shapeSelected = (shape, rotation) => {
        UIFrameworkUtils.clearAllFocus();
        nativeView?.performHapticFeedback(HapticFeedback.soft);
        designViewController.editController.handleShapeSelectedFromLibrary(shape, rotation);
      };
      // The create-shape panel is optional, so it is null-checked here and again in unwireEvents.
      if (selectSectionPanel.maybeCreatePanel != null) {
        selectSectionPanel.maybeCreatePanel.list.onRowClicked = (view, renderHint) => {
          UIFrameworkUtils.clearAllFocus();
          designViewController.editController.handleCreateCustomShape(renderHint);
        };
      }
    }

    public override void unwireEvents()
    {
      base.unwireEvents();

      selectSectionPanel.toolbar.onGoBack = null;
      materialLibraryView.toolbar.onGoBack = null;
      settingsView.onGoBack = null;
      settingsView.panel.unitsView.settingsModified = null;
      settingsView.panel.numberFormattingSettingsView.onSettingsModified = null;
      settingsView.panel.signConventionSettingsView.onSettingsModified = null;
      materialLibraryView.onMaterialSelected = null;
      selectSectionPanel.shapeSelected = null;
      if (selectSectionPanel.maybeCreatePanel != null) {
        selectSectionPanel.maybeCreatePanel.list.onRowClicked = null;
      }
    }

    public override void LayoutSubviews()
    {
      base.LayoutSubviews();

      var frame = renderFrame;
      var inheritedTop = frame.Top;
      // Every panel gets the full width, starting at renderFrame's top with its height reduced by
      // that top; for example, a top of 20 and a height of 600 give (0, 20, width, 580).
      var nextFrame = new rectangle(0, inheritedTop, frame.Width, frame.Height - inheritedTop);

      selectSectionPanel.frame = nextFrame;
      selectSectionPanel.frame = nextFrame;
      materialLibraryView.frame = nextFrame;
      settingsView.frame = nextFrame;
    }

    void setHiddenFlags()
    {
      // Exactly the selected panel is shown, and a null selection hides all three.
      selectSectionPanel.hidden = selectSectionPanel != maybeSelectedView;
      materialLibraryView.hidden = materialLibraryView != maybeSelectedView;
      settingsView.hidden = settingsView != maybeSelectedView;
    }

    public void displayCrossSectionSelectPanel()
    {
      // The selection is set before the pending reload runs, so updateSectionsView sees this panel
      // as visible and refreshes it directly instead of deferring again.
      maybeSelectedView = selectSectionPanel;
      selectSectionPanel.displayPanelForCurrentSection();
      setHiddenFlags();

      if (sectionListViewPendingReload) {
        sectionListViewPendingReload = false;
        updateSectionsView();
      }
    }

    public void displayMaterialSelectPanel()
    {
      maybeSelectedView = materialLibraryView;
      setHiddenFlags();

      if (materialListViewPendingReload) {
        materialListViewPendingReload = false;
        updateMaterialListView();
      }

      // initializeView runs on every display, after any pending reload.
      materialLibraryView.initializeView();
    }

    public void displaySettingsPanel()
    {
      maybeSelectedView = settingsView;
      setHiddenFlags();
      if (settingsViewPendingReload) {
        settingsViewPendingReload = false;
        updateSettingsView();
      }
    }

    /// <summary>
    /// The settings panel always gets the new values here; its view refresh happens now if it is
    /// visible, or is deferred otherwise.
    /// </summary>
    public void onDocumentReloaded()
    {
      // settingsview may be reloaded after a document opens.
      settingsView.panel.receiveProps(designViewController.userUnits, designViewController.notation, designViewController.flipMoment);
      updateSettingsView();
    }

    public void materialAndCrossSectionReceiveProps()
    {
      var viewModel = designViewController.model;
      // readFormatting splits the controller's format into units and notation, which the section
      // panel needs for display.
      var (units, notation) = FormatModelController.readFormatting(designViewController.format);

      // The material and section references may be null, and then null is passed as the selection.
      materialLibraryView.receiveProps((viewModel.collection, viewModel.design.id), viewModel.design.material.reference?.id);
      selectSectionPanel.receiveProps(designViewController.model.design.crossSection.reference?.designationId, designViewController.model.design.crossSection.renderHint);
      selectSectionPanel.receivePropsAndRefreshView(notation, units);
    }

    /// <summary>
    /// Refreshes the panel now if it is shown, and otherwise marks it for refresh on its next
    /// display.
    /// </summary>
    void updateSettingsView()
    {
      if (maybeSelectedView == settingsView) {
        settingsView.panel.updateViews();
        return;
      }

      settingsViewPendingReload = true;
    }

    void updateMaterialListView()
    {
      if (maybeSelectedView == materialLibraryView) {
        materialLibraryView.materialListView.updateView(false);
        return;
      }

      materialListViewPendingReload = true;
    }

    void updateSectionsView()
    {
      if (maybeSelectedView == selectSectionPanel) {
        selectSectionPanel.updateView();
        return;
      }

      sectionListViewPendingReload = true;
    }

    /// <summary>
    /// Both database-backed lists are refreshed now if they are visible, or marked pending
    /// otherwise.
    /// </summary>
    public void onDatabaseListsNeedRefresh()
    {
      updateSectionsView();
      updateMaterialListView();
    }
  }
}

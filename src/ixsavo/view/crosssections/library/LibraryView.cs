/*
 * Browses the cross-section library. Category tabs sit above a sortable, searchable list of
 * shapes. The search text, sort column, sort direction and display column live in a
 * library_search_filter held by modelContext; each control writes a changed copy back, persists
 * it, then refreshes the list through SectionLibrarySearch. Search typing is pushed through a
 * throttle, and a query that is unchanged after trimming is skipped. create builds the subviews,
 * wireEvents attaches the handlers and unwireEvents detaches them. Layout switches to a half-width
 * list when the view is wide enough on desktop or tablet.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using beamer.model.crosssection;
using jalrofen.config;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.view;
using ixtaro.strings;
using beamer.common.render;
using beamer.view.render;
using beamer.model.app;
using beamer.model.db;
using beamer.model.shape;
using ixsavo.view.app;
using jalrofen.vectors;
using jalrofen.system;
using beamer.crosssection.controller;
using beamer;
using beamer.model;
using ixsavo.view.client;
using ixsavo.view.components;

namespace ixsavo.view.crosssections.library
{
  /// <summary>
  /// Filter state for the library. A null sortColumn means sorting by designation, and
  /// displayColumn chooses the extra column offered as a sort option.
  /// </summary>
  struct library_search_filter
  {
    public string query { get; set; }
    public bool increasing { get; set; }
    public string @sortColumn { get; set; }
    public string @displayColumn { get; set; }
    public string selectedShapeId { get; set; }

    /// <summary>
    /// Null arguments keep the current values, so a query cannot be reset to null through this
    /// method. Only query and selectedShapeId can be replaced; every other field is copied as it
    /// is.
    /// </summary>
    public library_search_filter with( string @query = null, string selectedShapeId = null )
    {
      return new library_search_filter()
      {
        query = query ?? this.query,
        increasing = this.increasing,
        displayColumn = this.displayColumn,
        sortColumn = this.sortColumn,
        selectedShapeId = selectedShapeId ?? this.selectedShapeId,
      };
    }
  }

  class LibraryView : APortableView
  {
    private readonly string[] tabCategories = CrossSectionLibraryConfiguration.current.AvailableSectionDBCategories;
    /// <summary>
    /// Pairs each property key with its localized label in title case. Only weight and inertia_xx
    /// can be chosen as the display column.
    /// </summary>
    private readonly ( string, string )[] displayableColumns = new ( string, string )[]
    {
      (shape_property_key.weight.ToString(),
        NLStrings.Current[NLPropertyDescription.weight].toLocalized() ),
      (shape_property_key.inertia_xx.ToString(),
        NLStrings.Current[deflection_labels.inertia].toLocalized() ),
    }
    .map( a => (a.Item1, CultureInfo.CurrentCulture.TextInfo.ToTitleCase( a.Item2 )) )
    .toArray();
    /// <summary>
    /// These sort keys are compared with filter.sortColumn to decide which button shows the accent
    /// and which sort SectionLibrarySearch uses.
    /// </summary>
    private readonly string heightSortKey = shape_property_key.depth.ToString();
    private readonly string widthSortKey = shape_property_key.width.ToString();


    //
    // Public properties
    //

    public jalrofen.core.config.theme theme { get; set; } = Presentation.Current.lightThemeAlpha;
    public SimpleNavigationTopToolbar toolbar { get; private set; }
    public jalrofen.drawing.color headerBackgroundColor { get; set; } 
    public bool showingSummaryView = false;
    public bool renderingAsSplitView = false;


    //
    // Private variables and properties
    //

    private double buttonPadding { get { return Presentation.Current.MarginThird; } }
    private LabelButtonUIViewEx sortDirectionButton;
    private LabelButtonUIViewEx abcButton;
    private LabelButtonUIViewEx heightButton;
    private LabelButtonUIViewEx widthButton;
    private LabelButtonUIViewEx displayColumnButton;
    private LabelButtonUIViewEx displayColumnOptionsButton;
    /// <summary>
    /// The throttle receives a callback for each change to the search text.
    /// </summary>
    private readonly QueuingCallbackThrottle searchThrottle = QueuingCallbackThrottle.createQueueOne("library-search-queue")
        .withSleepPeriod(400);

    IndexTabContainer indexView;
    public GeometryListView listView;
    ( string, CrossSectionTabIcon )[] icons;
    PortableSearchBar searchBar;
    Action<IPortableView> UserInteracted { get; set; }

    protected double splitSize { get { return Presentation.Current.MarginThird; } }
    
    public bool embedded { get; set; }
    public bool isFrameBeam { get; set; }
    public bool isPalette { get; set; }

    /// <summary>
    /// Shared with listView in create, so the filter the list reads is the same one the controls
    /// change.
    /// </summary>
    public LibraryModelContext modelContext { get; set; } = new LibraryModelContext();
    protected Padding safeInsets
    {
      get
      {
        // An embedded view ignores the screen's safe-area insets.
        if( this.embedded == true )
          return new Padding();
        return UIFramework.Current.screenSafeAreaInsets;
      }
    }

    /// <summary>
    /// The filter that last refreshed the list. The throttled search compares against it to skip
    /// redundant work.
    /// </summary>
    private library_search_filter lastFilterApplied;


    //
    // Public methods
    //

    public override void create()
    {
      base.create();

      // The settings button appears only when the view is not a frame beam, not embedded and not a
      // palette. LayoutSubviews reads this flag to size the search bar.
      this.toolbar = new SimpleNavigationTopToolbar()
      {
        backButtonCaptionOverride = this.embedded ? "\uF054" : null,
        enableSettingsButton = !this.isFrameBeam && !this.embedded && !this.isPalette,
      };

      this.searchBar = new PortableSearchBar()
      {
        foregroundColor = this.theme.none.foreground,
        placeholderColor = this.theme.subtle.foreground,
        placeholderText = NLStrings.Current[app_ctas.search_cta].toLocalized(),
      };

      // Each category's template is rasterized into a tab icon, so the tab shows the shape itself.
      // Tab indices follow the order of tabCategories.
      this.icons = this.tabCategories.map( category =>
      {
        var iconView = new CrossSectionTabIcon() { theme = this.theme };
        var beamSprite = iconView.BeamSprite;
        beamSprite.rasterized = CrossSectionApi.rasterizeForDrawing( CrossSectionModelFactory.createModelFromTemplate( category ) );
        iconView.layoutOptions.flat2dView();
        return (category, iconView );
      } ).toArray();
      this.indexView = new IndexTabContainer()
      {
        highlighterColor = this.theme.selected.background ?? colors.Transparent,
      };
      this.addSubviews( this.indexView );
      this.icons.forEach( a =>
      {
        this.indexView.addTabView( a.Item2 );
      } );

      // Starts on the first category, so tabCategories must hold at least one entry.
      this.listView = new GeometryListView()
      {
        modelContext = this.modelContext,
        sectionTypeCategory = this.tabCategories[0],
      };

      this.abcButton = new RoundRectangleButtonUIViewEx()
      {
        Caption = "Abc",
        padding = new jalrofen.view.Padding( buttonPadding ),
        delayUnhighlight = false,
      };
      this.heightButton = new RoundRectangleButtonUIViewEx()
      {
        Caption = FontAwesomeIcons.ArrowsUpDown,
        padding = new jalrofen.view.Padding( buttonPadding ),
        delayUnhighlight = false,
      };
      this.widthButton = new RoundRectangleButtonUIViewEx()
      {
        Caption = FontAwesomeIcons.ArrowsLeftRight,
        padding = new jalrofen.view.Padding( buttonPadding ),
        delayUnhighlight = false,
      };
      this.displayColumnButton = new RoundRectangleButtonUIViewEx()
      {
        padding = new jalrofen.view.Padding( buttonPadding ),
        delayUnhighlight = false,
      };

      this.sortDirectionButton = new RoundRectangleButtonUIViewEx()
      {
        padding = new jalrofen.view.Padding( buttonPadding ),
        delayUnhighlight = false,
      };

      this.displayColumnOptionsButton = new RoundRectangleButtonUIViewEx()
      {
        Caption = FontAwesomeIcons.ChevronDown,
        padding = new jalrofen.view.Padding( buttonPadding ),
        delayUnhighlight = false,
      };
      // notNull drops any null entries before the subviews are added.
      this.addSubviews(
        new IPortableView[]
        {
          this.toolbar,
          this.searchBar,
          this.listView,
          this.sortDirectionButton,
          this.abcButton,
          this.heightButton,
          this.widthButton,
          this.displayColumnButton,
          this.displayColumnOptionsButton,
        }.notNull().ToArray() );
    }


    /// <summary>
    /// Sets the header colour and refreshes the captions and accents from the current filter.
    /// </summary>
    public override void style()
    {
      base.style();
      this.listView.headerBackgroundColor = this.headerBackgroundColor;
      this.styleSortAndFilteringControls();
    }


    /// <summary>
    /// Switches the list to the category of the selected shape and selects its tab. It then scrolls
    /// to the shape without animation. It does nothing when there is no selection.
    /// </summary>
    public void scrollTabsAndPageToSelection()
    {
      ShapeInfo selection = this.modelContext.selectedShapeInfo;
      if( selection == null )
        return;
      var category = selection.sectionType;
      this.listView.sectionTypeCategory = category;
      // The rows must be loaded before scrollToRow, or the row to scroll to would not be in the
      // list yet.
      this.updateListViewRows( false );
      // If the category is not among the tabs, FirstOrDefault gives 0 and the first tab is
      // selected.
      int index = this.tabCategories
        .map( ( d, index ) => ( d, index ) ).filter( a => a.d == category )
        .map( a => a.index ).FirstOrDefault();
      this.indexView.setSelectedTab( index );
      this.listView.scrollToRow( selection.designationId, false );
    }


    public override void wireEvents()
    {
      base.wireEvents();
      // Every keystroke persists the new query at once. The list itself refreshes through the
      // throttle in applyFilterUpdate.
      this.searchBar.searchTextChanged = ( userQuery ) =>
      {
        var newFilter = this.modelContext.filter.with( @query: userQuery );
        this.applyFilterUpdate( newFilter );
      };

      this.UserInteracted = ( sender ) =>
      {
        this.searchBar.nativeView.endEditing();
      };
      this.indexView.TabSelected = ( i ) =>
      {
        UIFrameworkUtils.clearAllFocus();
        // Selecting the tab already shown changes nothing.
        if( this.listView.sectionTypeCategory == this.tabCategories[i] )
          return;
        this.listView.sectionTypeCategory = this.tabCategories[i];
        // A new category starts at the top of the list.
        this.updateListViewRows( true );
        this.indexView.setSelectedTab( i );
      };
      // Raises ItemSelected with the row, then passes the same row to UserStory.
      this.listView.onRowClicked = ( cell, row ) =>
      {
        UIFrameworkUtils.clearAllFocus();
        this.publishEntrySelectedEvent( row );
        UserStory.libraryCrossSectionView( row );
      };

      this.listView.UserInteracted = ( obj ) =>
      {
        UIFrameworkUtils.clearAllFocus();
        this.UserInteracted?.Invoke( obj );
      };
      this.sortDirectionButton.Action = _ =>
      {
        UIFrameworkUtils.clearAllFocus();
        this.toggleSortDirection();
      };
      this.abcButton.Action = _ =>
      {
        UIFrameworkUtils.clearAllFocus();
        // Null selects sorting by designation. Pressing the button again while that sort is active
        // reverses the direction.
        this.setSortColumn( null );
      };
      this.heightButton.Action = _ =>
      {
        UIFrameworkUtils.clearAllFocus();
        this.setSortColumn( this.heightSortKey );
      };
      this.widthButton.Action = _ =>
      {
        UIFrameworkUtils.clearAllFocus();
        this.setSortColumn( this.widthSortKey );
      };
      this.displayColumnButton.Action = _ =>
      {
        UIFrameworkUtils.clearAllFocus();
        // Sorts by the current display column. While displayColumn is null this acts like the Abc
        // button.
        this.setSortColumn( this.modelContext.filter.displayColumn );
      };
      this.displayColumnOptionsButton.Action = _ =>
      {
        UIFrameworkUtils.clearAllFocus();
        this.handleHeaderButtonClick();
      };
    }

    private void publishEntrySelectedEvent( ShapeInfo row )
    {
      EventUtils.InvokeEvent( this.ItemSelected, this, row );
    }

    protected Action<LibraryView, ShapeInfo> ItemSelected;


    /// <summary>
    /// Detaches each handler that wireEvents assigned, so the view no longer holds the closures
    /// that capture it.
    /// </summary>
    public override void unwireEvents()
    {
      base.unwireEvents();
      this.searchBar.searchTextChanged = null;
      this.UserInteracted = null;
      this.indexView.TabSelected = null;
      this.listView.onRowClicked = null;
      this.listView.UserInteracted = null;
      this.sortDirectionButton.Action = null;
      this.abcButton.Action = null;
      this.heightButton.Action = null;
      this.widthButton.Action = null;
      this.displayColumnButton.Action = null;
      this.displayColumnOptionsButton.Action = null;
}


    /// <summary>
    /// Sizes and places the subviews, from top to bottom: toolbar, search bar inside the toolbar,
    /// category tabs, a row of sort buttons, then the list. Only the left and right safe-area
    /// insets apply.
    /// </summary>
    public override void LayoutSubviews()
    {
      const int discMinSideWidth = 768;
      base.LayoutSubviews();
      var toolbarHeight = this.toolbar.getMinimumSize().Y;
      var rowHeight = Presentation.Current.RowHeight;

      var thisFrame = this.frame.OfSameSize();
      var frame = thisFrame.Inset( new Padding() { left = safeInsets.left, right = safeInsets.right } );

      this.toolbar.frame = new rectangle( frame.Left, 0, frame.Width, toolbarHeight );

      // The list takes half the width only when the frame is at least 768 wide and the device is a
      // desktop or tablet. A phone stays at full width at any size.
      renderingAsSplitView = ( frame.Width >= discMinSideWidth
        && ( Platform.Current.Device.type == DeviceType.desktop || Platform.Current.Device.type == DeviceType.tablet ) );

      rectangle listFrame = new rectangle(
        frame.Left,
        frame.Top,
        (renderingAsSplitView is true) ? (0.5 * frame.Width - splitSize) : frame.Width,
        frame.Height );

      double marginThird = Presentation.Current.MarginThird;
      double y = frame.Top + toolbarHeight;
      rectangle toolbarFrame = this.toolbar.frame;
      // Centres the search bar within a band LargeButtonSize tall at the bottom of the toolbar.
      // For example, with LargeButtonSize 56 and row height 44, pad is 6.
      double pad = 0.5 * ( Presentation.Current.LargeButtonSize - rowHeight );
      double toolbarSpacing = rowHeight + Presentation.Current.ButtonScreenMargin;
      // The right side reserves a full button slot only when the settings button is shown.
      double rightToolbarSpacing = ( toolbar.enableSettingsButton )
        ? toolbarSpacing
        : Presentation.Current.ButtonScreenMargin;
      this.searchBar.frame = new rectangle(
        Math.Round( toolbarFrame.Left + toolbarSpacing ),
        Math.Round(toolbarFrame.Bottom - Presentation.Current.RowHeight - pad),
        Math.Round(toolbarFrame.Width - toolbarSpacing - rightToolbarSpacing),
        Presentation.Current.RowHeight );

      this.indexView.frame = new rectangle( listFrame.Left, y, listFrame.Width, Presentation.Current.RowHeight );
      y = this.indexView.frame.Bottom + marginThird;

      // Header buttons y

      var trayWidth = listFrame.Width - 2 * this.buttonPadding;
      // The two square buttons take one row height each, and the other four share what is left.
      // For example, a tray 392 wide with a row height of 44 gives (392 - 88) / 4 = 76, and 44 + 4
      // × 76 + 44 = 392 fills the tray exactly.
      var buttonWidth = ( trayWidth - 2 * rowHeight ) / 4;
      double x = frame.Left + this.buttonPadding;

      this.sortDirectionButton.frame = new rectangle( x, y, rowHeight, rowHeight );
      x += this.sortDirectionButton.frame.Width;

      this.abcButton.frame = new rectangle( x, y, buttonWidth, rowHeight );
      x += buttonWidth;

      this.heightButton.frame = new rectangle( x, y, buttonWidth, rowHeight );
      x += buttonWidth;

      this.widthButton.frame = new rectangle( x, y, buttonWidth, rowHeight );
      x += buttonWidth;

      this.displayColumnButton.frame = new rectangle( x, y, buttonWidth, rowHeight );
      x += buttonWidth;

      this.displayColumnOptionsButton.frame = new rectangle( x, y, rowHeight, rowHeight );

      y += Presentation.Current.RowHeight + marginThird;

      // List

      this.listView.frame = new rectangle( frame.Left, y, listFrame.Width, Math.Max( listFrame.Bottom - y, 0 ) );
    }


    /// <summary>
    /// Split mode puts the summary in the right half, offset by splitSize. With a width of 1000, it
    /// starts at Left + 500 + splitSize and is 500 - splitSize wide. Otherwise it fills the whole
    /// frame.
    /// </summary>
    protected rectangle getSummaryViewFrame( rectangle _frame )
    {
      if( renderingAsSplitView is true )
        return new rectangle(
          _frame.Left + 0.5 * _frame.Width + this.splitSize,
          _frame.Top,
          0.5 * _frame.Width - this.splitSize,
          _frame.Height );
      return new rectangle( _frame.Left, _frame.Top, _frame.Width, _frame.Height );
    }


    /// <summary>
    /// Reruns the search and sort for the current category and filter, using metric designations
    /// when the units prefer them. It then replaces the list source. resetScroll is true only when
    /// the category or the query changes.
    /// </summary>
    private void updateListViewRows( bool resetScroll )
    {
      var sectionSet = SectionLibrarySearch
        .searchAndSort( this.listView.modelContext.filter,
          this.listView.sectionTypeCategory,
          this.listView.units.metricDimensions() );
      this.listView.setSource( GeometryListView.createSource( sectionSet ), resetScroll );

    }

    /// <summary>
    /// Runs one search per category with the current query. Each tab shows its hit count and is
    /// hidden when the count is zero. The relayout then closes the gaps left by hidden tabs.
    /// </summary>
    private void updateTabButtons()
    {
      string query = this.modelContext.filter.query;
      foreach( var icon in this.icons )
      {
        var shapes = SectionLibrarySearch.runSearch( icon.Item1, query );
        icon.Item2.OverlayText = shapes.Length.ToString();
        icon.Item2.invalidate();
        icon.Item2.hide = ( shapes.Length == 0 );
      }
      this.indexView.relayout();
    }

    /// <summary>
    /// Refreshes every part of the view from modelContext.filter. The search bar text is set
    /// asynchronously on the main thread. Recording lastFilterApplied first makes a pending
    /// throttled search with the same query do nothing.
    /// </summary>
    protected void _updateView()
    {
      UIFramework.Current.runOnMainThreadAsync( () => {
        this.searchBar.text = this.modelContext.filter.query;
      } );
      this.lastFilterApplied = this.modelContext.filter;
      this.updateTabButtons();
      this.updateListViewRows( false );
      this.styleSortAndFilteringControls();
    }


    #region -- search and sort header buttons

    /// <summary>
    /// Captions come from the filter. The accent marks the button whose key equals sortColumn, with
    /// null marking Abc.
    /// </summary>
    private void styleSortAndFilteringControls()
    {
      this.sortDirectionButton.Caption = this.sortOrderToString( this.modelContext.filter.increasing );
      this.displayColumnButton.Caption = this.columnKeyToString( this.modelContext.filter.displayColumn );

      var theme = Presentation.Current.lightThemeAlpha;
      this.sortDirectionButton.style( theme, theme.iconStyle, useAccent: false );
      this.abcButton.style( theme, theme.iconStyle, useAccent: ( this.modelContext.filter.sortColumn == null ) );
      this.heightButton.style( theme, theme.iconStyle, useAccent: ( this.modelContext.filter.sortColumn == this.heightSortKey ) );
      this.widthButton.style( theme, theme.iconStyle, useAccent: ( this.modelContext.filter.sortColumn == widthSortKey ) );
      this.displayColumnButton.style( theme, stylesheet.@from( theme.accent ).coallesce( theme.baseStyle ), useAccent: ( this.modelContext.filter.displayColumn == this.modelContext.filter.sortColumn ) );
      this.displayColumnOptionsButton.style( theme, theme.iconStyle, useAccent: false );
    }

    private void handleHeaderButtonClick()
    {
      // Offers each displayable column by its label. The chosen key is passed to
      // handleColumnOptionSelected.
      var options = this.displayableColumns.map( a => ( a.Item1, columnKeyToString( a.Item1 ) ) ).toArray();
      UIFramework.Current.showOptions(
        title: null,
        description: null,
        options: options,
        showCancel: true,
        displayColumnButton.nativeView,
        handleColumnOptionSelected );
    }

    private void toggleSortDirection()
    {
      // library_search_filter is a struct, so this local is a copy. The change takes effect only
      // when it is assigned back below.
      var filter = this.modelContext.filter;
      filter.increasing = !filter.increasing;
      this.modelContext.filter = filter;
      this.styleSortAndFilteringControls();
      this.modelContext.persist();
      this.updateListViewRows( false );
    }

    private void setSortColumn( string target )
    {
      // Choosing the column already used for sorting reverses the direction instead.
      if( this.modelContext.filter.sortColumn == target )
      {
        this.toggleSortDirection();
        return;
      }
      var filter = this.modelContext.filter;
      filter.sortColumn = target;
      this.modelContext.filter = filter;
      this.styleSortAndFilteringControls();
      this.modelContext.persist();
      this.updateListViewRows( false );
    }

    /// <summary>
    /// A chosen column becomes both the display column and the sort column, so the list is sorted
    /// by it at once.
    /// </summary>
    private void handleColumnOptionSelected( string key )
    {
      var filter = this.modelContext.filter;
      filter.displayColumn = key;
      filter.sortColumn = key;
      this.modelContext.filter = filter;
      this.styleSortAndFilteringControls();
      this.modelContext.persist();
      this.updateListViewRows( false );
    }

    /// <summary>
    /// An unknown or null key gives an empty string, so the display column button has no caption
    /// until a column is chosen.
    /// </summary>
    private string columnKeyToString( string @key )
    {
      return this.displayableColumns
        .filter( a => a.Item1 == key )
        .map( a => a.Item2 )
        .FirstOrDefault() ?? string.Empty;
    }

    private string sortOrderToString( bool increasing )
    {
      return increasing ? "\uF884" : "\uF161";
    }
    
    #endregion
    

    #region -- Search

    private void applyFilterUpdate( library_search_filter newFilter )
    {
      this.modelContext.filter = newFilter;
      this.modelContext.persist();
      // The callback reads modelContext.filter when it runs, not newFilter. This way the latest
      // text wins when keystrokes arrive in a burst.
      this.searchThrottle.push( () =>
      {
        // Skips queries that differ only in surrounding whitespace from the one last applied.
        if( queryEquals( this.lastFilterApplied.query, this.modelContext.filter.query ) )
          return;
        this.lastFilterApplied = this.modelContext.filter;
        this.updateTabButtons();
        this.updateListViewRows( true );
      }
      );
    }

    /// <summary>
    /// Treats null like empty and ignores leading and trailing whitespace. For example, " beam "
    /// equals "beam", and null equals "  ".
    /// </summary>
    private static bool queryEquals( string a, string b )
    {
      a ??= string.Empty;
      b ??= string.Empty;
      return a.Trim().Equals( b.Trim() );
    }

    #endregion
  }
}

/*
 * Rows are built by createSource and filled by configureCell each time a cell is shown.
 * configureCell fills the cell at once with the section and the filter's display column. When
 * tryEvaluateShape is set, it then computes the check scores on a separate task and hands them to
 * the cell on the main thread. The cell handlers are set in wireEvents and cleared in
 * unwireEvents.
 */
using System;
using beamer.model.db;
using beamer.model.shape;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.model.limitchecks;

namespace ixsavo.view.crosssections.library
{
  /// <summary>
  /// The list of the library's sections of one section type: one LibraryGeometryCell a row, keyed by the
  /// section's designation id, showing the display column and, once evaluated, the design's check scores.
  /// </summary>
  class GeometryListView : PortableListView<string, ShapeInfo>
  {
    public LibraryModelContext modelContext { get; set; }
    public string sectionTypeCategory { get; set; }
    public color headerBackgroundColor { get; set; }
    public LightweightUserUnitsFacade units { get; set; } = App.Current.UserSettings.UnitSettings;
    public number_display_formatting notation { get; set; } = App.Current.UserSettings.notation;
    public Func<ShapeInfo, check_percentages?> tryEvaluateShape { get; set; }

    public override void create()
    {
      base.create();
      nativeInit( () =>
      {
        // Headers and footers are still generated but take no height in the native list.
        nativeView.sectionHeaderHeight = 0;
        nativeView.sectionFooterHeight = 0;
      } );
    }

    public override void wireEvents()
    {
      base.wireEvents();
      // Every header is a blank view tinted with headerBackgroundColor, and every footer is blank.
      this.HeaderGenerator = ( key ) => new PortableStrongReferenceView { backgroundColor = this.headerBackgroundColor };
      this.FooterGenerator = ( key ) => new PortableStrongReferenceView();
      this.CreateCell = ( sender, entry ) => new LibraryGeometryCell();
      this.UpdateCell = ( cell, value, row ) => this.configureCell( cell, value, row );
    }

    public override void unwireEvents()
    {
      base.unwireEvents();
      this.HeaderGenerator = null;
      this.FooterGenerator = null;
      this.CreateCell = null;
      this.UpdateCell = null;
    }

    public static (string category, string key, ShapeInfo data)[] createSource( ShapeInfo[] sectionSet )
    {
      // Every section goes under the same empty category, so the list has one group, and the
      // section's designation id is its row key.
      return sectionSet.map( a => ( "", a.designationId, a ) ).toArray();
    }

    private bool configureCell( IPortableStrongReferenceView _cell, ShapeInfo value, int row )
    {
      var cell = (LibraryGeometryCell)_cell;
      // The display column is parsed from the filter's stored text each time a cell is configured,
      // so a change of filter shows on the next refresh.
      var displayColumn = jalrofen.util.Utils.tryParse<shape_property_key>( this.modelContext.filter.displayColumn );
      cell.receiveProps( value, row, displayColumn, this.units, this.notation );
      // Scores are first handed over as null; the evaluated ones arrive later through this same
      // overload.
      cell.receiveProps( value, null );

      // Read once, so a task already started keeps the function it began with even if the property
      // is changed or cleared.
      var evaluate = this.tryEvaluateShape;
      if( evaluate != null )
      {
        // The evaluation runs off the main thread, and only the cell update is sent back to it.
        TaskUtils.separateTask( () =>
        {
          //the cell may have been reused for another row in the meantime
          if( cell.rowData != value )
            return;
          var scores = evaluate( value );
          UIFramework.Current.runOnMainThreadAsync( () =>
          {
            // Checked again because the cell may have been reused during the evaluation as well as
            // before it.
            if( cell.rowData != value )
              return;
            cell.receiveProps( value, scores );
          } );
        } );
      }

      // The row is reported as selected when its designation id matches that of the context's
      // selected section.
      return this.modelContext.selectedShapeInfo?.designationId == value.designationId;
    }
  }
}

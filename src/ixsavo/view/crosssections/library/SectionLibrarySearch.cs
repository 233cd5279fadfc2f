/*
 * Searches the section databases enabled in settings, within a category and with a text query.
 * searchAndSort then orders the results either by a numeric shape property or by designation.
 */
using System.Linq;

using beamer.model.db;
using jalrofen.util;
using ixsavo.view.client;
using ixsavo.view.settings;
using jalrofen.util.collections;
using ixtaro.numerics;
using beamer.model.shape;

namespace ixsavo.view.crosssections.library
{
  internal static class SectionLibrarySearch
  {
    public static ShapeInfo[] runSearch( string category, string query )
    {
      var enabledDatabases = DatabaseSettingsView.getEnabledDatabases();
      // Only databases enabled in settings are searched.
      return CrossSectionApi.rawList( category,
        query,
        enabledDatabases.toArray() ).toArray();
    }

    public static ShapeInfo[] searchAndSort( library_search_filter filter, string category, bool preferMetric )
    {
      var unsorted = runSearch( new SectionDatabaseSource() { Category = category }.Category, filter.query );
      // A sortColumn that parses as a shape_property_key sorts numerically. Null or any other
      // value falls back to sorting by designation.
      var parsedSortColumn = jalrofen.util.Utils.tryParse<shape_property_key>( filter.sortColumn );
      if( parsedSortColumn != null )
      {
        return unsorted
        .sort( a => a.tryGetValue( parsedSortColumn.Value )?.ValueInDefaultUnits ?? 0, filter.increasing )
        .ToArray();
      }
      return unsorted
        .sort( model =>
        {
          // The first non-null designation is used, with SI names first when metric is preferred.
          // For example, with preferMetric true and designationSI null, designationSIAlt is used,
          // then the FPS names.
          return ( !preferMetric )
            ? model.designationFPS ?? model.designationFPSAlt ?? model.designationSI ?? model.designationSIAlt
            : model.designationSI ?? model.designationSIAlt ?? model.designationFPS ?? model.designationFPSAlt;
        }, filter.increasing ).ToArray();
    }

  }
}

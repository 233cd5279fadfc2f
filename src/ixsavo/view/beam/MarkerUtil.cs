/*
 * Finds the marker whose label lies under a point. Every primary hit region is checked before any
 * secondary region, so an exact hit beats a nearby enlarged one. Array order breaks ties, and null
 * means no hit.
 */
using jalrofen.vectors;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.drawing;

namespace ixsavo.view.beam
{
  static class MarkerUtils
  {
    public static BindableLabelController getMarkerAtLocation(this BindableLabelController[] markers, Vector location)
    {
      foreach (
        var marker in markers)
      {
        if (marker.Label.getPrimaryHitRegions().any((a) => a.contains(location)))
          return marker;
      }

      foreach (
        var marker in markers)
      {
        if (marker.Label.getSecondaryHitRegions().any((a) => a.contains(location)))
          return marker;
      }

      return null;
    }
  }
}

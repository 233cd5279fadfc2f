/*
 * Places views left to right from a start point, each at its own minimum width and the given
 * height, and returns the total width used; for example, widths 30 and 50 return (80, height).
 */
using System.Collections.Generic;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;

namespace ixsavo.view.design.editor
{
  internal class HorizontalStackLayout
  {
    public Vector layout(IEnumerable<IPortableView> views, Vector left, double height)
    {
      var x = left.Clone();
      foreach (var view in views) {
        var size = view.getMinimumSize();
        size.Y = height;
        view.frame = rectangle.atLocationWithSize(x, size);
        x += (size.X, 0);
      }
      return (x.X - left.X, height);
    }
  }
}

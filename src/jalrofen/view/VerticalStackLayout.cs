using System;
using System.Collections.Generic;
using jalrofen.drawing;
using jalrofen.vectors;

namespace jalrofen.view
{
    /// <summary>Stacks views top to bottom at their minimum heights; a missing (null) or hidden view takes no room, and a
    /// view whose hide is set is hidden or shown by it.</summary>
    internal static class VerticalStackLayout
    {
        /// <summary>Places the views one under the other from position, each width wide, spacing apart; returns the size taken.</summary>
        public static Vector layout(IEnumerable<IPortableView> views, Vector position, double width, double spacing = 0)
        {
            var y = position.Y;
            var first = true;
            foreach (var view in views)
            {
                // A set hide overwrites hidden before room is tested, so the native view shows the
                // same state.
                if (view?.hide != null)
                    view.hidden = view.hide.Value;
                if (!takesRoom(view))
                    continue;
                // Spacing goes only between views that take room, so skipped views leave no gaps.
                // An empty list returns (width, 0).
                if (!first)
                    y += spacing;
                first = false;
                var height = view.getMinimumHeight(width);
                view.frame = new rectangle(position.X, y, width, height);
                y += height;
            }
            return (width, y - position.Y);
        }

        /// <summary>Lays out rows of three columns (each column a stack of views at its x and width) from top down;
        /// with equalHeights the last view of each column is stretched to the row's bottom. Returns the height taken.</summary>
        public static double layout((IPortableView[], IPortableView[], IPortableView[])[] rows, double top,
            (double x, double width) column1, (double x, double width) column2, (double x, double width) column3,
            double spacing, bool equalHeights)
        {
            var y = top;
            var first = true;
            foreach (var (views1, views2, views3) in rows)
            {
                // The same spacing separates rows and the views inside each column.
                if (!first)
                    y += spacing;
                first = false;
                var columns = new[] { (views1, column1), (views2, column2), (views3, column3) };
                var rowHeight = 0.0;
                foreach (var (views, column) in columns)
                    rowHeight = Math.Max(rowHeight, layout(views, (column.x, y), column.width, spacing).Y);
                if (equalHeights)
                {
                    foreach (var (views, column) in columns)
                    {
                        // Finds the last view that takes room. A column with none is left as laid
                        // out.
                        IPortableView last = null;
                        foreach (var view in views)
                            if (takesRoom(view))
                                last = view;
                        if (last != null)
                        {
                            var frame = last.frame;
                            // Stretches the view so its bottom meets the row's bottom. For
                            // example, with top 10 and rowHeight 80 from y 0, the height becomes
                            // 70.
                            last.frame = new rectangle(frame.Left, frame.Top, frame.Width, y + rowHeight - frame.Top);
                        }
                    }
                }
                y += rowHeight;
            }
            return y - top;
        }

        /// <summary>The height the views take stacked at the given width, spacing apart.</summary>
        public static double measureHeight(IEnumerable<IPortableView> views, double availableWidth, double spacing = 0)
        {
            var height = 0.0;
            var first = true;
            foreach (var view in views)
            {
                // Skips views and adds spacing exactly as layout does, so the measured height
                // equals the laid-out height.
                if (!takesRoom(view))
                    continue;
                if (!first)
                    height += spacing;
                first = false;
                height += view.getMinimumHeight(availableWidth);
            }
            return height;
        }

        /// <summary>
        /// A set hide decides. Otherwise hidden counts only once a native view exists, so a view
        /// without one takes room even with hidden set.
        /// </summary>
        static bool takesRoom(IPortableView view)
            => view != null && !(view.hide ?? (view.nativeView != null && view.hidden));
    }
}

using System.Collections.Generic;
using ixsavo.model.plots;

namespace ixsavo.view.min.plot
{
    static class DiagramUtils
    {
        /// <summary> The range of y over all the plots, with 0 in it, so that they share one scale. </summary>
        public static (double ymin, double ymax) jointMinMax(IEnumerable<plot_model> plots)
        {
            // Starting both bounds at 0 keeps zero in the range. For example, values 3 and 5 give
            // (0, 5). No plots or no points give (0, 0).
            double ymin = 0, ymax = 0;
            foreach (var plot in plots)
            {
                for (int i = 0; i < plot.y.Length; i++)
                {
                    var y = plot.y[i].value;
                    if (y < ymin) ymin = y;
                    if (y > ymax) ymax = y;
                }
            }
            return (ymin, ymax);
        }
    }
}

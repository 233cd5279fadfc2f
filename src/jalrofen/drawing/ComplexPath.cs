/*
 * Records path operations as closures instead of drawing them, then replays them in call order on
 * a native adapter when exec runs.
 */
using System;
using System.Collections.Generic;

namespace jalrofen.drawing
{
    internal class ComplexPath : GraphicsPath
    {
        readonly List<Action<INativeComplexPathAdapter>> ops = new List<Action<INativeComplexPathAdapter>>();

        private void record(Action<INativeComplexPathAdapter> op)
        {
            ops.Add(op);
        }

        public void moveTo(double x, double y)
        {
            record((path) => path.moveTo(x, y));
        }

        public void addArc(double x, double y, double radius, double startAngle, double endAngle, bool clockwise)
        {
            record((path) => path.addArc(x, y, radius, startAngle, endAngle, clockwise));
        }

        public void lineTo(double x, double y)
        {
            record((path) => path.lineTo(x, y));
        }

        public void exec(INativeComplexPathAdapter p)
        {
            foreach (var op in ops)
            {
                op(p);
            }
            // Clearing after replay applies each recorded operation once, so a second exec with no
            // new calls does nothing.
            ops.Clear();
        }
    }
}

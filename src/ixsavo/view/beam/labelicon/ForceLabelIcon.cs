/*
 * Draws a small vertical force arrow for a result label. The arrow is sized from the height of the
 * label box and points according to screenSign.
 */
using System;

using jalrofen.vectors;
using jalrofen.config;
using jalrofen.drawing;

using beamer.common.render;
using ixsavo.view.beam.loads;

namespace ixsavo.view.beam.labelicon {
    class ForceLabelIcon : LabelIcon {
        public void draw(
            IGraphics g,
            label_settings _settings,
            Vector location,
            Vector size,
            double screenSign
        ) {
            int pad = 2;
            int defaultWidth = 1;

            Pen pen = new Pen( _settings.Foreground, defaultWidth );

            double edge = size.Y;
            double x0 = location.X + 0.5 * edge;
            double y0 = location.Y + 0.5 * edge;
            g.StoreTransform();
            g.TranslateTransform( x0, y0 );
            // The arrow length leaves pad on both sides, so a box 20 high gives L = 16. With
            // screenSign = +1 the arrow starts at y = -8, which centres it on the translated
            // origin. The π/2 rotation turns it vertical.
            double L = edge - 2 * pad;


            ForceView.drawForce(
                g: g,
                pen: pen,
                x: 0,
                y: -0.5 * screenSign * L,
                sign: screenSign,
                arrowHeight: L,
                rot: Math.PI / 2
            );

            g.ResetTransform();
        }
    }
}

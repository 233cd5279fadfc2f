/*
 * Draws a moment arrow icon for a result label. The icon is a three-quarter arc centred in a
 * square whose side is the label box height, turning by screenSign.
 */
using System;

using jalrofen.vectors;
using jalrofen.config;
using jalrofen.drawing;

using beamer.common.render;

using ixsavo.view.beam.loads;

namespace ixsavo.view.beam.labelicon {
    class MomentLabelIcon : LabelIcon {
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

            double pixelScale = 1;

            g.ScaleTransform( pixelScale, pixelScale );

            // L is the arc radius, half of the padded side, so a box 20 high gives L = 8.
            double L = 0.5 * ( edge - 2 * pad );

            // A zero sign counts as counter-clockwise, the same as a positive one.
            bool isCounterClockwise = screenSign >= 0;

            // The arc spans 3π/2 starting from an offset of -π/2, which leaves one quarter of the
            // circle open.
            MomentView.drawMomentArrow(
                g,
                pen,
                0,
                0,
                L,
                isCounterClockwise,
                angleOffset: -Math.PI / 2,
                arcLen: 3 * Math.PI / 2
            );

            g.ResetTransform();
        }
    }
}

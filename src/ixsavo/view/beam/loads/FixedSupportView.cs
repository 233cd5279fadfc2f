/*
 * Draws a fixed support as a vertical bar through the load origin with seven slanted hash marks,
 * and lays out its moment, vertical and horizontal reaction labels. At either beam end the bar is
 * one line with hashes leaning away from it. Elsewhere it is two parallel lines with hashes
 * crossing both. halfHeight drives the drawn size, the hash spacing and the zero-width
 * renderRectangle. The three reaction controllers built in the constructor feed the labels that
 * layoutTopLabels places; nothing is laid out below.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using beamer.common.render;
using ixsavo.view.beam.labelicon;

namespace ixsavo.view.beam.loads
{
    internal class FixedSupportView : LoadView
    {
        internal override string Label => jalrofen.apps.nls.nl.strings / ixtaro.strings.deflection_loads.fixed_support;

        /// <summary>
        /// Already multiplied by screenScale, so the drawing and renderRectangle use it directly.
        /// </summary>
        private double halfHeight => 0.75 * (beamViewscreenBeamHalfThickness + beamViewscreenLoadHeight) * currentState.screenScale;
        
        public override rectangle renderRectangle
        {
            get
            {
                // Gives a zero-width rectangle reaching halfHeight above and below the origin.
                var p1 = Vector.ofValues(0, halfHeight);
                var p3 = currentState.screenLoadOrigin - p1;
                var p4 = currentState.screenLoadOrigin + p1;
                return rectangle.ofPoints(p3, p4);
            }
        }
        
        public FixedSupportView()
        {
            // Each reaction icon uses its label's reactionResultSign, falling back to 1 while that
            // label is null.
            forceYResultController = new BeamObjectLabelController()
            {
                onInvalidate = () => beamView.controller.invalidate(),
                Label = { iconRenderingDelegate = (g, settings, location, size) => new ForceLabelIcon().draw(g, settings, location, size, forceYResultLabel?.reactionResultSign ?? 1) },
            };
            forceXResultController = new BeamObjectLabelController()
            {
                onInvalidate = () => beamView.controller.invalidate(),
                Label = { iconRenderingDelegate = (g, settings, location, size) => new HorizontalForceLabelIcon().draw(g, settings, location, size, forceXResultLabel?.reactionResultSign ?? 1) },
            };
            momentResultController = new BeamObjectLabelController()
            {
                onInvalidate = () => beamView.controller.invalidate(),
                Label = { iconRenderingDelegate = (g, settings, location, size) => new MomentLabelIcon().draw(g, settings, location, size, momentResultLabel?.reactionResultSign ?? 1) },
            };
        }

        protected override void renderInTouchRectangle(IGraphics g, Pen pen)
        {
            var c = new Vector(0, halfHeight);
            var r = screenLoadOriginTransformedForStretchy;
            
            // The hash unit is one seventh of halfHeight. Example: halfHeight 14 gives 2.
            var alignmentHash = halfHeight / 7;
            
            // left minus padding
            if(isAtLeftEnd || isAtRightEnd)
            {
                g.DrawLine(null, r - c, r + c);
            }
            else
            {
                // Away from the beam ends, two lines are drawn, one alignmentHash to each side of
                // the origin.
                g.DrawLine(null, r - c - Vector.ofValues(alignmentHash,0), r + c-Vector.ofValues(alignmentHash,0));
                // right plus padding
                g.DrawLine(null, r - c + Vector.ofValues(alignmentHash, 0), r + c + Vector.ofValues(alignmentHash, 0));
            }
            
            const int hashCount = 7;
            for (var i = 0; i < hashCount; i++)
            {
                // t runs from 0 to 6/7 and never reaches 1. With the alignmentHash shift below and
                // halfHeight 14, the hashes start at y offsets -12, -8, -4, 0, 4, 8 and 12,
                // symmetric about the origin.
                var t = i / ( hashCount * 1.0f );
                var tcenter = new Vector(0,t * c.Y*2);
                
                var start = r - c + tcenter + Vector.ofValues(0, alignmentHash);
                var padding = 1.5;
                var unpad = Vector.ofValues(0, 0.5*alignmentHash); // get it on the correct edge of the nub
                // At the left end, hashes run from the bar toward negative x and y; at the right
                // end, toward positive x and y. Both are 1.5 units long per axis and shifted half
                // a unit along y. In the middle they span one unit each way, so they cross both
                // lines.
                if(isAtLeftEnd)
                    g.DrawLine(null, start + unpad, start - new Vector(padding *alignmentHash, padding *alignmentHash) + unpad);
                else if(isAtRightEnd)
                    g.DrawLine(null, start -  unpad, start + new Vector(padding *alignmentHash, padding *alignmentHash) - unpad);
                else
                    g.DrawLine(null, start - new Vector(alignmentHash, alignmentHash), start + new Vector(alignmentHash, alignmentHash));
            }
            
            
            
            
            
            
            // Every line above passed a null pen; this single stroke draws them all with the given
            // pen.
            g.Stroke(pen);
        }
        
        public override void layoutTopLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout)
        {
            // Reaction labels are shown only while the support is focused.
            var focused = renderState == RenderState.focused;
            var labelsToRender = new[]
            {
                (momentResultLabel, momentResultController as IBeamObjectLabelController, focused),
                (forceYResultLabel, forceYResultController as IBeamObjectLabelController, focused),
                (forceXResultLabel, forceXResultController as IBeamObjectLabelController, focused),
            };
            
            // There is no tail; the labels sit at the origin's x, at beamCenter minus 1.35 row
            // heights.
            LoadLabelTypesetter.layoutAndStyleMarkers(this,
                labelsToRender,
                graphicsFactory: graphicsFactory,
                new label_typesetting()
                {
                    tail = null,
                    x = currentState.screenLoadOrigin.X,
                    labelCenterline = largeLabelBaseline,
                    stringLineLayout = stringLineLayout,
                    y = beamView.beamCenter - 1.35 * jalrofen.app.Presentation.Current.RowHeight
                });
        }
        
        /// <summary>
        /// Left empty, so this view places no labels below the beam.
        /// </summary>
        public override void layoutBottomLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout)
        {
        }
    }
}

/*
 * Draws a distributed load as a row of arrows between two load origins, and lays out its magnitude
 * and angle labels. Each arrow's length is interpolated linearly between the signed magnitudes at
 * the two ends. getScreenEndpoints supplies those signed end magnitudes and their largest absolute
 * value, which both renderInTouchRectangle and the label layouts divide by. calculateTail turns an
 * origin, a sign and an unscaled height into the far end of an arrow along currentState.angle, and
 * renderRectangle and the label methods use it for bounds and label placement. Width along the
 * beam is scaled about its center by horizontalScreenScaleOverride when set, otherwise by
 * screenScale, in both rendering and renderRectangle.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.vectors;
using ixtaro;
using System.Runtime.CompilerServices;
using beamer.common.render;
using ixsavo.view.beam.controller;
using ixsavo.view.beam.labelicon;

namespace ixsavo.view.beam.loads
{
    /// <summary>
    /// Displays a stretchy load view with a distribution implied by the magnitude slider
    /// </summary>
    internal class DistributedForceView : LoadView
    {
        /// <summary>
        /// Third position marker: PositionMarkers places it between the two base markers, and
        /// bindToController gives it the same controller.
        /// </summary>
        public IBeamObjectLabelController middlePositionLabelController { get; } 
        public ClickTypes ClickType;

        public bool isFlipped;
        
        /// <summary>
        /// When true, renderInTouchRectangle draws with the pen it receives instead of one scaled
        /// to 0.75.
        /// </summary>
        public bool doNotAdjustPen = false;
        
        /// <summary>
        /// Builds label controllers for both end magnitudes, the middle position and the angle,
        /// each invalidating the beam controller when asked. The force icons read screenSign or
        /// screenSign2 when drawn, so they follow sign changes without rebuilding the controllers.
        /// </summary>
        public DistributedForceView()
        {
            magnitudeLabelController = new BeamObjectLabelController()
            {
                MarkerType = MarkerType.Magnitude1,
                Label = { iconRenderingDelegate = (g, settings, location, size) => new ForceLabelIcon().draw(g, settings, location, size, currentState.screenSign) },
                onInvalidate = () => beamView.controller.invalidate()
            };
            forceLabelController2 = new BeamObjectLabelController()
            {
                MarkerType = MarkerType.Magnitude2,
                Label = { iconRenderingDelegate = (g, settings, location, size) => new ForceLabelIcon().draw(g, settings, location, size, currentState.screenSign2) },
                onInvalidate = () => beamView.controller.invalidate()
            };
            middlePositionLabelController = new BeamObjectLabelController()
            {
                MarkerType = MarkerType.Position2,
                onInvalidate = () => beamView.controller.invalidate()
            };
            angleLabelController = new AngleLabelController()
            {
                onInvalidate = () => beamView.controller.invalidate()
            };
        }
        
        
        protected override IBeamObjectLabelController[] PositionMarkers {
            get
            {
                var baseMarkers = base.PositionMarkers; // 0 is left, 1 is right
                // The result is ordered left end, middle, right end.
                return new [] { baseMarkers[0], middlePositionLabelController, baseMarkers[1]};
            }
        }

        public override void bindToController(AbstractLoadOrSupportInteractionController controller, BeamView beamView)
        {
            base.bindToController(controller, beamView);
            // The middle marker is created by this class, so it receives the controller here,
            // after the base binding.
            middlePositionLabelController.viewModelController = controller;
        }

        internal override string Label => jalrofen.apps.nls.nl.strings / ixtaro.strings.deflection_loads.distributed_force_load;
        
        /// <summary>
        /// Nonzero only when both ends point the same way; it is then the arrow height in screen
        /// units times the fractional touch distance to the beam. Opposite signs give 0, so the
        /// origins are not shifted.
        /// </summary>
        private double recenteringHeight => (currentState.screenSign == currentState.screenSign2 ? 1.0 * 1 : 0)  * unscaledArrowHeight * currentState.screenScale * currentState.screenTouchDistanceToBeam.fractionalDistanceToBeamOverall;
        
        protected override Vector screenLoadOriginRecentered {
            get {
                var recenteringHeight = this.recenteringHeight;
                return currentState.screenLoadOrigin - Vector.ofValues(0, currentState.screenSign * 0.5 * recenteringHeight);
            }
        }
        /// <summary>
        /// Uses screenSign rather than screenSign2, so both origins move by the same vector.
        /// </summary>
        protected override Vector screenLoadOriginRecentered2 {
            get {
                var recenteringHeight = this.recenteringHeight;
                return currentState.screenLoadOrigin2 - Vector.ofValues(0, currentState.screenSign * 0.5 * recenteringHeight);
            }
        }
        
        /// <summary>
        /// Unscaled arrow length: three quarters of the load height plus half the beam thickness.
        /// calculateTail multiplies it by screenScale.
        /// </summary>
        private double unscaledArrowHeight => 0.75 * beamViewscreenLoadHeight + beamViewscreenBeamHalfThickness;
        
        public override void setReadOnlyProperties()
        {
            base.setReadOnlyProperties();
            // Each tip sits a full load height plus half the beam thickness from its origin, in
            // the direction of that end's own sign.
            currentState.screenLoadTip.Y = currentState.screenLoadOrigin.Y + currentState.screenSign * (beamViewscreenLoadHeight + beamViewscreenBeamHalfThickness);
            currentState.screenLoadTip2.Y = currentState.screenLoadOrigin2.Y + currentState.screenSign2 * (beamViewscreenLoadHeight + beamViewscreenBeamHalfThickness);
        }

        /// <summary>
        /// Renders the arrows.  Assumes that renderInTouchRectangle is drawn
        /// inside a context where x=0 is the left edge of renderRectangle, and
        /// where y=0 is the y coordinate of the beam but at the extreme left edge
        /// of the renderRectangle (regardless of bending shape).
        /// </summary>
        protected override void renderInTouchRectangle(IGraphics g, Pen pen)
        {
            if (!doNotAdjustPen) pen = pen.Scaled(0.75);
            
            var rect = touchRectangle;
            var left = rect.Left;
            
            var x1 = screenLoadOriginTransformedForStretchy.X;
            var x2 = screenLoadOrigin2TransformedForStretchy.X;
            var s = currentState.horizontalScreenScaleOverride ?? currentState.screenScale;
            // Scales the span about its center. Example: x1=20, x2=120 and s=0.5 give w=50 and
            // center 70, so x1 becomes 45 and x2 becomes 95.
            var w = (x2-x1)*s;
            var center = 0.5*(x1+x2);
            x1 = center - 0.5 * w;
            x2 = center + 0.5 * w;
            // Target gap between arrows: 16 units, scaled by the same horizontal factor.
            var emWidth = 16 * s; // in screen space
            
            // Measured from the bent beam at the left end; each arrow later adds its own bending
            // offset, so the arrows follow the bending shape.
            var y = screenLoadOriginTransformedForStretchy.Y - (beamView?.getBendingOffsetForScreenX(x1 + left) ?? 0);
            // There are always at least two arrows, so both ends get one. Example: |w|=100 and
            // emWidth=16 give 6+2=8 arrows.
            var totalArrows = (long)( Math.Abs(w) / emWidth )+2;

            // Inverse of the x placement in the loop: maps a screen x back to a truncated arrow
            // index. A zero-width load maps every x to index 0, which avoids dividing by zero.
            long arrowIndexForPos(double by) => (long)(x2 == x1 ? 0.0 : ( by - x1 ) * (totalArrows-1) / (x2 - x1));


            var drawPath = new List<point>();
            var (sign, sign2, maxScreenHeightSize) = getScreenEndpoints();
            
            // Frame edges are moved into this local space by subtracting left, so only arrows over
            // the visible frame are visited; without a beamView the full span is kept.
            var min_x = Math.Max(x1, (beamView?.frame.Left - left) ?? x1);
            var max_x = Math.Min(x2, (beamView?.frame.Right - left) ?? x2);

            var imin = arrowIndexForPos(min_x) - 2; // some padding
            var imax = arrowIndexForPos(max_x) + 2; // some padding
            

            var myMat = g.getTransform();

            var rectangle = new rectangle(0, 0, g.LogicalWidth.Value, g.LogicalHeight.Value);
            // The canvas rectangle is grown by the arrow height, so an arrow whose head lies just
            // outside the canvas but whose stem reaches in is still drawn.
            var arrowRenderBounds = rectangle.Outset(unscaledArrowHeight);
            
            // Loop bounds are clamped to the valid index range [0, totalArrows).
            for(var i=Math.Max(0,imin);i<Math.Min(totalArrows,imax);i++)
            {
                var di = (double)i/(totalArrows-1);
                // Linear interpolation of the signed magnitude. Example: ends of -4 and 2 give -1
                // at di=0.5.
                var mag = sign + (sign2-sign)*di;
                
                // Length is relative to the larger end magnitude; the example above, with a
                // maximum of 4, gives 0.25 times screenScale.
                var size = Math.Abs(mag / maxScreenHeightSize) * currentState.screenScale;
                
                // The convention sign is passed to drawArrowDirect, where it sets which side of
                // the head the stem and chevron lie on.
                var sizingMult = LoadViewUtils.getForceConventionSign(mag);
                
                var x = x1 + (x2 - x1) * di;
                
                
                var _headxy = Vector.ofValues(x,y,0) * myMat;
                
                
                // Arrows whose head falls outside the padded canvas are skipped, and their tails
                // are left out of the connecting line.
                if(!arrowRenderBounds.contains(_headxy._2d)) continue;
                
                var headOffset = beamView?.getBendingOffsetForScreenX(x + left) ?? 0;
                var headwithoffset = y + headOffset;
                
                /*move it away from the path of the pen by 50% of a penwidth*/
                var sign3 = sizingMult * ( pen.Width / 2 );

                // The returned stem end becomes the next vertex of the line that joins all arrow
                // tails.
                var headpointglobalx = drawArrowDirect(g, x, headwithoffset, sizingMult, size, null, maxArrowHeight: unscaledArrowHeight, 
                    headOffset: sign3, rotation: currentState.angle);
                
                drawPath.Add(headpointglobalx);
            }
            
                     
            // Vertices come in index order, so the tail line runs from the first end toward the
            // second.
            g.DrawLines(null, drawPath.ToArray());

            
            // The arrows and the tail line were given a null pen; this single stroke uses the
            // adjusted pen.
            g.Stroke(pen);
        }

        /// <summary>
        /// Returns the signed first-end magnitude, the signed second-end magnitude, and the larger
        /// absolute value, which callers use as a divisor.
        /// </summary>
        protected virtual (double, double, double) getScreenEndpoints()
        {
            var sc = currentState.screenSign * currentState.screenMagnitudeAbs;
            var sc2 = currentState.screenSign2 * currentState.screenMagnitude2Abs;
            var maxScreenHeightSize =
                Math.Max(currentState.screenMagnitudeAbs, currentState.screenMagnitude2Abs);

            if (maxScreenHeightSize == 0.0) // both magnitudes are 0.  modify magnitudes so we can render without divide-by-zero errors
            {
                // Both ends then draw as positive half-length arrows, whatever their signs.
                maxScreenHeightSize = 1;
                sc = 0.5;
                sc2 = 0.5;
            }
            return (sc,sc2,maxScreenHeightSize);
        }
        
        /// <summary>
        /// Draws one arrow with its head at (x, y+headOffset) and a stem of length
        /// sizeMultiplier*maxArrowHeight toward sign, and returns the stem end.
        /// </summary>
        private static Vector drawArrowDirect(IGraphics g, double x, double y, double sign, double sizeMultiplier, Pen pen, double maxArrowHeight, double headOffset, double rotation)
        {
            var _x = x;
            var _y = y;
            // With girth 0.5 the chevron reaches 4.5*size to each side and 7.5*size along the
            // stem.
            var girth = 0.5;
            
                        
            // Points are multiplied on the left, so this moves (x, y) to the origin, rotates by
            // π/2 minus rotation, and moves back. At rotation π/2 the angle is zero and the arrow
            // stays vertical.
            var mat = Matrix.Translation(-_x, -_y, 1) * Matrix.RotationZ(Math.PI/2 - rotation) * Matrix.Translation(_x, _y, 1);
        
            // stemBottom leaves out headOffset, so only the head is pushed off the pen path.
            var stemBottom = y+sign * ( sizeMultiplier * maxArrowHeight );
            g.DrawLine(pen, new point(     _x,             _y+headOffset ) * mat, new point(_x , stemBottom) * mat);
            g.DrawLines(pen, new[]{new point(_x - 9 *girth * sizeMultiplier,   _y+ sign * ( 15*girth *sizeMultiplier)+headOffset) * mat, 
                new point(_x,                       _y+headOffset) * mat, 
                new point(_x + 9*girth*sizeMultiplier,         _y+ sign * ( 15*girth *sizeMultiplier)+headOffset) * mat});

            return new Vector(x, stemBottom) * mat;
        }
        
        /// <summary>
        /// Bounds come from both full-height tails and both recentered origins, then are widened
        /// about the center by the same horizontal scale that renderInTouchRectangle uses.
        /// </summary>
        public override rectangle renderRectangle
        {
            get
            {
                var v1 = calculateTail(screenLoadOriginRecentered, currentState.screenSign, unscaledArrowHeight); // force to tip 1
                var v2 = calculateTail(screenLoadOriginRecentered2, currentState.screenSign2, unscaledArrowHeight); // force to tip 2
                var p1 = rectangle.ofPoints(v1, v2);
                p1.expandToContainPoint(screenLoadOriginRecentered); // just for extra sanity - actually this should be useless.
                p1.expandToContainPoint(screenLoadOriginRecentered2); // just for extra sanity - actually this should be useless.
                
                p1.orderComponents();

                // Example: width 40 at scale 0.5 gives 20, so the edges become center ± 10.
                var w = p1.Width * (currentState.horizontalScreenScaleOverride ?? currentState.screenScale);
                var h = p1.Center.X;
                p1.A.X = h - w / 2;
                p1.B.X = h + w / 2;
                
                return p1;
            }
        }

        public override void layoutTopLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout)
        {
            var (mag, mag2, maxMag) = getScreenEndpoints();
            
            // Only an unfocused load may merge its labels; a focused one always shows both ends.
            var t = renderState != RenderState.focused;
            if (t && magnitudeLabel?.value == forceLabel2?.value)  // if they are combined, only show one label
            {
                render1Label(graphicsFactory, largeLabelBaseline, stringLineLayout, mag, maxMag);
            }else {
                render2Labels(graphicsFactory, largeLabelBaseline, stringLineLayout, mag, maxMag, mag2);
            }
        }
        
        
        
        public override void layoutBottomLabels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout)
        {
            // The angle label appears only when focused; it is centered between the origins and
            // placed just past the first end's arrow.
            var (mag, _, maxMag) = getScreenEndpoints();
            LoadLabelTypesetter.layoutAndStyleMarkers(this,
                new[] { (angleLabel, angleLabelController as IBeamObjectLabelController, renderState == RenderState.focused), },
                graphicsFactory: graphicsFactory,
                new label_typesetting()
                {
                    tail = calculateTail(screenLoadOriginRecentered, currentState.screenSign,Math.Abs(mag) / maxMag * unscaledArrowHeight  + additionalTailSpacing),
                    x = 0.5 * (currentState.screenLoadOrigin.X + currentState.screenLoadOrigin2.X),
                    labelCenterline = largeLabelBaseline,
                    stringLineLayout = stringLineLayout,
                    textLine = (1,0),
                    halign = label_settings.horizontal_alignment.center,
                    valign = label_settings.vertical_alignment.bottom,
                    paddingX = 1
                    
                });
        }
        
        /// <summary>
        /// Extra unscaled gap between an arrow end and its label; calculateTail multiplies it by
        /// screenScale along with the arrow height.
        /// </summary>
        private double additionalTailSpacing = 5;

        private void render1Label(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout, double mag, double magAbs)
        {
            var labelsToRender = new[]
            {
                (magnitudeLabel, magnitudeLabelController as IBeamObjectLabelController, true),
            };
            
            // The second magnitude label is hidden because the first stands for both.
            forceLabelController2.Label.isVisible = false;
            
            var tail1 = calculateTail(screenLoadOriginRecentered, currentState.screenSign, Math.Abs(mag)/magAbs * unscaledArrowHeight + additionalTailSpacing);
            // Both tails use the first end's sign and magnitude; the label is placed at the
            // midpoint of the two tails.
            var tail2 = calculateTail(screenLoadOriginRecentered2, currentState.screenSign, Math.Abs(mag)/magAbs * unscaledArrowHeight + additionalTailSpacing);
            
            LoadLabelTypesetter.layoutAndStyleMarkers(this,
                labelsToRender,
                graphicsFactory: graphicsFactory,
                new label_typesetting()
                {
                    tail = 0.5 * (tail1 + tail2),
                    x = 0.5 * (currentState.screenLoadOrigin.X + currentState.screenLoadOrigin2.X),
                    labelCenterline = largeLabelBaseline,
                    stringLineLayout = stringLineLayout,
                    textLine = (1,0),
                    halign = label_settings.horizontal_alignment.center,
                    valign = label_settings.vertical_alignment.bottom,
                    paddingX = 1
                    
                });
            
            
        }
        
        private void render2Labels(IG graphicsFactory, double largeLabelBaseline, LabelLayout stringLineLayout, double mag, double magAbs, double mag2)
        {
            
            
            // When the first origin lies right of the second, the two horizontal alignments below
            // swap.
            var flipped = currentState.screenLoadOrigin.X > currentState.screenLoadOrigin2.X;

            var labelsToRender = new[]
            {
                (magnitudeLabel, magnitudeLabelController as IBeamObjectLabelController, true),
            };

            LoadLabelTypesetter.layoutAndStyleMarkers(this,
                labelsToRender,
                graphicsFactory: graphicsFactory,
                new label_typesetting()
                {
                    tail = calculateTail(screenLoadOriginRecentered, currentState.screenSign, Math.Abs(mag)/magAbs * unscaledArrowHeight + additionalTailSpacing),
                    x = currentState.screenLoadOrigin.X,
                    labelCenterline = largeLabelBaseline,
                    stringLineLayout = stringLineLayout,
                    textLine = (1,0),
                    halign = flipped ? label_settings.horizontal_alignment.right : label_settings.horizontal_alignment.left,
                    valign = label_settings.vertical_alignment.bottom,
                    paddingX = 1
                    
                });
            
            var labelsToRender2 = new[]
            {
                (forceLabel2, forceLabelController2 as IBeamObjectLabelController, true),
            };
            
            LoadLabelTypesetter.layoutAndStyleMarkers(this,
                labelsToRender2,
                graphicsFactory: graphicsFactory,
                new label_typesetting() // second label is normal
                {
                    tail = calculateTail(screenLoadOriginRecentered2, currentState.screenSign2, Math.Abs(mag2)/magAbs * unscaledArrowHeight + additionalTailSpacing),
                    x = currentState.screenLoadOrigin2.X,
                    labelCenterline = largeLabelBaseline,
                    stringLineLayout = stringLineLayout,
                    textLine = (1,0),
                    halign = flipped ? label_settings.horizontal_alignment.left : label_settings.horizontal_alignment.right,
                    valign = label_settings.vertical_alignment.bottom,
                    paddingX = 1
                });
        }
        
        /// <summary>
        /// Returns the point at height*screenScale from origin, going against sign along
        /// currentState.angle, with the y component negated. Example: angle π/2 and sign 1 give
        /// xOffset≈0 and yOffset=-r, so the result is origin + (0, r).
        /// </summary>
        private Vector calculateTail(Vector origin, double sign, double height)
        {
            var r = height * currentState.screenScale;
            var angle = currentState.angle; // radians
            
            var xOffset = -sign * r * Math.Cos(angle);
            var yOffset = -sign * r * Math.Sin(angle);
            
            return origin + new Vector(xOffset, -yOffset);
        }

    }
}

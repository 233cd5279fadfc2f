using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.util.collections;
using jalrofen.vectors;
using ixsavo.model.beam;
using ixsavo.model.solver;
using ixsavo.view.beam.controller;
using System.Linq;


namespace ixsavo.view.beam
{
    ///<summary>
    /// Static class for click detection
    ///</summary>
    static class HitController
    {

        /// <summary>
        /// true if at least one region in regions contains point
        /// </summary>
        static bool isHit(jalrofen.vectors.Vector point, rectangle[] regions)
        {
            return regions.any(a => a.contains(point));
        }


        /// <summary>
        /// return the first hit target
        /// </summary>
        static ISelectableController getFirstHit(jalrofen.vectors.Vector location, (ISelectableController, rectangle[])[] targets)
        {
            // Array order decides which target wins. With no hit, FirstOrDefault gives a default
            // tuple whose Item1 is null.
            return targets.filter(a => isHit(location, a.Item2)).FirstOrDefault().Item1;
        }

        /// <summary>
        /// Given a touch location, return an selectable (load or support object) that the touch lands on.
        /// </summary>
        public static (ISelectableController,double)? hitTest(BeamView view, jalrofen.vectors.Vector location)
        {


            // care more about markers since they are often on top of selection controllers
            var hitMarker = getFirstHit(location, view.markerHitRegions);
            // Priority runs markers first, then selections, then buttons, then the nearest load.
            // The first three return distance 0.
            if (hitMarker != null)
            {
                return (hitMarker, 0);
            }


            // care more about markerless selections / entry buttons next
            var selectionAndButtons = view.selectionHitRegions.Concat(view.buttonHitRegions);
            var hitSel = getFirstHit(location, selectionAndButtons.ToArray());
            if (hitSel != null)
            {
                return (hitSel, 0);
            }

            // see if anything get hit
            (ISelectableController, double)? minHit = null;
            foreach ((var c, var r) in view.loadHitRegions)
            {
                if (isHit(location, r))
                {
                    var distanceFromScreen = c.getDistanceToPoint(location);
                    // Strict < keeps the earlier region when distances tie.
                    if (minHit == null || distanceFromScreen < minHit.Value.Item2)
                    {
                        minHit = (c, distanceFromScreen);
                    }
                }
            }
            // Null when nothing was hit.
            return minHit;
        }

    }
}

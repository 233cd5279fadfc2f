/*
 * Screen-space state for drawing a load: origins, tips, signs and absolute magnitudes in a primary
 * and a "2" set, plus the angle, scale and touch distances to the beam.
 */
using System;
using jalrofen.drawing;
using jalrofen.vectors;

namespace ixsavo.view.beam
{
  class LoadViewState
  {
    public Vector screenLoadOrigin = Vector.dim2;
    public Vector screenLoadOrigin2 = Vector.dim2;

    public Vector screenLoadTip = Vector.dim2;
    public Vector screenLoadTip2 = Vector.dim2;

    public double angle = Math.PI / 2;
    public double screenSign;
    public double screenSign2;
    public double screenMagnitudeAbs;
    public double screenMagnitude2Abs;

    public double screenScale = 1;
    public double? horizontalScreenScaleOverride;

    public DistanceToBeam screenTouchDistanceToBeam = new DistanceToBeam();

    public LoadViewState Clone()
    {
      // MemberwiseClone is shallow, so the clone shares the same DistanceToBeam instance as the
      // original.
      var clone = (LoadViewState)this.MemberwiseClone();
      return clone;
    }
  }
}

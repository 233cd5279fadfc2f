/*
 * Holds five fractional-distance and intensity values for one point, and blends two such records
 * at parameter t into a new record.
 */
using jalrofen.utils;

namespace ixsavo.view.beam
{
  class DistanceToBeam
  {
    public double fractionalDistanceToBeamX;
    public double fractionalDistanceToBeamY;
    public double thresholdIntensity;
    public double stretchyIntensity;
    public double fractionalDistanceToBeamOverall;

    /// <summary>
    /// Each field is passed through MathUtils.interpolate on its own, so the result mixes a and b
    /// field by field; neither input is changed.
    /// </summary>
    public static DistanceToBeam interpolate(double t, DistanceToBeam a, DistanceToBeam b)
    {
      return new DistanceToBeam()
      {
        fractionalDistanceToBeamX = MathUtils.interpolate(t, a.fractionalDistanceToBeamX, b.fractionalDistanceToBeamX),
        fractionalDistanceToBeamY = MathUtils.interpolate(t, a.fractionalDistanceToBeamY, b.fractionalDistanceToBeamY),
        fractionalDistanceToBeamOverall = MathUtils.interpolate(t, a.fractionalDistanceToBeamOverall, b.fractionalDistanceToBeamOverall),
        thresholdIntensity = MathUtils.interpolate(t, a.thresholdIntensity, b.thresholdIntensity),
        stretchyIntensity = MathUtils.interpolate(t, a.stretchyIntensity, b.stretchyIntensity)
      };
    }
  }
}

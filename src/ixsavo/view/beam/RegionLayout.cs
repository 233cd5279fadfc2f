/*
 * Tracks the most recent rectangles for overlap checks and keeps at most the configured number of
 * them. Each add drops the oldest from the front; with a limit of 2, adding a, b and c leaves b
 * and c. hasCollision checks the newest first.
 */
using System.Collections.Generic;
using jalrofen.drawing;
using jalrofen.system;

namespace ixsavo.view.beam
{
  class RegionLayout
  {
    private readonly int maximumRectanglesToTrack;
    private readonly List<rectangle> rectangles = new List<rectangle>();

    public RegionLayout(int maximumRectanglesToTrack)
    {
      // A limit of zero or below fails this assertion.
      Conditions.assert.isTrue(maximumRectanglesToTrack > 0, "Expected true", 0, "rl-rl-constr");
      this.maximumRectanglesToTrack = maximumRectanglesToTrack;
    }

    public bool hasCollision(rectangle a)
    {
      for (int i = rectangles.Count - 1; i >= 0; i--)
      {
        if (a.Overlaps(rectangles[i]))
        {
          return true;
        }
      }

      return false;
    }

    public void add(rectangle r)
    {
      rectangles.Add(r);
      while (rectangles.Count > maximumRectanglesToTrack)
      {
        rectangles.RemoveAt(0);
      }
    }
  }
}

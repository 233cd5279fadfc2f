/*
 * Assigns one-dimensional ranges to rows. A range goes on the first row, skipping blacklisted
 * indices, that holds no overlapping range. LabelLayout adds conversions from a row index to a
 * screen offset and total height for labels of a fixed height.
 */
using System;
using System.Collections.Generic;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.vectors;

namespace ixsavo.view.beam
{

  class LineLayout
  {

    private List<RangeLine> lines = new List<RangeLine>();
    /// <summary>
    /// findBestLine skips any row index held here.
    /// </summary>
    private HashSet<int> BlackList = new HashSet<int>();
    public LineLayout(int numberOfLines)
    {
      for (int i = 0; i < numberOfLines; i++)
      {
        lines.Add(new RangeLine());
      }
    }

    public void layoutOnBestLine(out int line, Range candidate, bool add = true)
    {
      var i = findBestLine(candidate);
      // When no row fits, row 0 is reported. RangeLine.add refuses colliding ranges, so in that
      // case the range is not recorded.
      if (i == -1) i = 0;
      line = i;

      if (add)
        lines[i].add(candidate);
    }

    int findBestLine(Range range)
    {
      int i = 0;
      foreach (var line in lines)
      {
        if (!BlackList.Contains(i))
          if (line.canAdd(range))
            return i;
        i++;
      }

      return -1;
    }
  }

  class RangeLine
  {
    readonly List<Range> occupations = new List<Range>();

    public bool add(Range range)
    {
      if (canAdd(range))
      {
        occupations.Add(range);
        return true;
      }
      else
        return false;
    }

    public bool canAdd(Range range)
    {
      foreach (var occupation in occupations)
      {
        if (range.collidesWith(occupation))
          return false;
      }

      return true;
    }
  }

  class Range
  {
    readonly double A;
    readonly double B;

    public Range(double a, double b)
    {
      this.A = a;
      this.B = b;

      // Endpoints are swapped so that A ≤ B, whatever the argument order.
      if (A > B)
      {
        var tmp = A;
        A = B;
        B = tmp;
      }
    }

    /// <summary>
    /// Touching ranges do not collide: [0, 5] and [5, 8] can share a row.
    /// </summary>
    public bool collidesWith(Range b)
    {
      if (b.B <= A)
        return false;
      else if (b.A >= B)
        return false;
      return true;
    }
  }

  class LabelLayout : LineLayout
  {
    double SpacingBetweenLabels => 2;
    private readonly double ExpectedLabelHeight;

    public LabelLayout(int numberOfLines, double currentLabelHeight) : base(numberOfLines)
      => ExpectedLabelHeight = currentLabelHeight;

    /// <summary>
    /// With a label height of 20, row 1 is offset by 22. getHeight(2) gives 42 and getHeight(0)
    /// gives 0.
    /// </summary>
    public double getScreenOffset(int i) => i * (ExpectedLabelHeight + SpacingBetweenLabels);
    public double getHeight(int rows) => rows * ExpectedLabelHeight + Math.Max(rows - 1, 0) * SpacingBetweenLabels;
  }

  
}

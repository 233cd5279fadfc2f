/*
 * Computes the flat, straight part of a rectangular hollow section wall by taking the chosen outer
 * dimension and removing a corner allowance of 1.5 wall thicknesses at each end.
 */
using beamer.model.crosssection;

namespace ixsavo.calculation.properties;

internal static class RectHSS
{
	// flat_width calculation for rectangular pipe
	public static double? flat_width(RectangularPipeCrossSection model, bool loadedAboutMajorAxis)
	{
		// Example: width 100 with vertical wall 5 gives 100 - 2 * 7.5 = 85.
		var d = loadedAboutMajorAxis ? model.totalWidth : model.totalHeight;
		var w = loadedAboutMajorAxis ? model.verticalWallThickness : model.horizontalWallThickness;
		var k1 = 1.5 * w;

		return d - 2 * k1;
	}

	public static double? flat_height(RectangularPipeCrossSection model, bool loadedAboutMajorAxis)
	{
		// The flat height is the flat width taken for the opposite loading axis.
		return flat_width(model, !loadedAboutMajorAxis);
	}
}

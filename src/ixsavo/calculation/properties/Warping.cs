/*
 * Computes the warping constant Cw of a cross section, picked by shape. Hollow and solid round or
 * rectangular shapes are matched first by render hint and return zero. Open shapes then use
 * thin-walled formulas chosen by model type, and any other shape yields null.
 */
using System;
using beamer.model.crosssection;

namespace ixsavo.calculation.properties;

internal static class Warping
{
	public static double? warping_constant(CrossSectionModel _model)
	{
		// The render hint check runs before the type checks, so these four shapes return zero
		// whatever their model type is.
		switch (_model.renderHint)
		{
			case "rectangular_pipe":
			case "round_pipe":
			case "round_solid":
			case "rectangular_solid":
				return 0.0;
		}

		if (_model is IBeamCrossSection imodel)
		{
			var t1 = imodel.topSectionThickness;
			var t2 = imodel.bottomSectionThickness;
			var b1 = imodel.topSectionLength;
			var b2 = imodel.bottomSectionLength;

			// h_ is the distance between flange mid-thicknesses. beta shares warping between
			// unequal flanges, and equal flanges give beta = 0.5 and Cw = h²b³t/24.
			var h_ =
				(double)imodel.totalHeight - ((double)t1 + t2) / 2.0;
			var beta = 1 / (1 + Math.Pow(b1 / b2, 3) * (t1 / t2));

			var result = Math.Pow(h_, 2) * Math.Pow(b1, 3) * t1 * beta / 12.0;

			return result;
		}

		if (_model is CChannelCrossSection cmodel)
		{
			// The narrower and thinner flange stands in for both flanges, and b is measured from
			// the web mid-line.
			var b2_ = Math.Min((double)cmodel.topSectionLength, (double)cmodel.bottomSectionLength);
			var t2 = Math.Min(cmodel.topSectionThickness, cmodel.bottomSectionThickness);
			var tw = cmodel.middleSectionThickness;

			var h_ = cmodel.totalHeight - t2;
			var b = b2_ - tw / 2;
			var beta = 1 / (2 + h_ * tw / (3 * b * t2));

			var result = Math.Pow(h_, 2) * Math.Pow(b, 3) * t2 * ((1 - 3 * beta) / 6.0 + Math.Pow(beta, 2) / 2 * (1 + h_ * tw / (6 * b * t2))
			);

			return result;
		}

		if (_model is LippedCChannelCrossSection lcmodel)
		{
			// One thickness serves as both web and flange thickness. The lip length does not enter
			// this formula.
			var t_f = lcmodel.flange_width;
			var tw = lcmodel.thickness;
			var t2 = lcmodel.thickness;

			var h_ = lcmodel.totalHeight - tw;
			var b = t_f - t2 / 2;
			var beta = 1 / (2 + h_ * t2 / (3 * b * tw));

			var result = Math.Pow(h_, 2) * Math.Pow(b, 3) * tw * ((1 - 3 * beta) / 6.0 + Math.Pow(beta, 2) / 2 * (1 + h_ * t2 / (6 * b * tw))
			);

			return result;
		}

		if (_model is AngleCrossSection amodel)
		{
			var d = amodel.verticalLegLength;
			var d__ = amodel.horizontalLegLength;
			// The thinner leg sets t. Each leg is shortened by t/2 to its mid-line before cubing.
			var t = Math.Min((double)amodel.verticalLegThickness, (double)amodel.horizontalLegThickness);
			var d_ = (double)d - t / 2;
			var d___ = (double)d__ - t / 2;

			var result = Math.Pow(t, 3) / 36.0 * (Math.Pow(d_, 3) + Math.Pow(d___, 3));

			return result;
		}

		if (_model is LippedAngleCrossSection lamodel)
		{
			var d = lamodel.vertical_leg_length;
			var d__ = lamodel.horizontal_leg_length;
			var t = lamodel.thickness;
			var d_ = (double)d - t / 2;
			var d___ = (double)d__ - t / 2;

			var result = Math.Pow(t, 3) / 36.0 * (Math.Pow(d_, 3) + Math.Pow(d___, 3));
			return result;
		}

		if (_model is TBeamCrossSection tmodel)
		{
			var t1 = tmodel.topSectionThickness;
			var b1 = tmodel.topSectionLength;
			var ho = tmodel.totalHeight;
			var tw = tmodel.middleSectionThickness;

			// h1 runs from the flange mid-thickness to the stem tip. The result sums the flange
			// and stem contributions.
			var h1 = ho - t1 / 2.0;

			var result = Math.Pow(b1, 3) * Math.Pow(t1, 3) / 144.0 + Math.Pow(h1, 3) * Math.Pow(tw, 3) / 36.0;

			return result;
		}

		return default;
	}
}

/*
 * Computes the torsional constant J of a cross section. The model's concrete type selects the
 * formula: open shapes add thickness-cubed strips for each plate plus fillet terms, while closed
 * and solid shapes use closed-form expressions. Tapered-flange variants turn the slope into thin
 * and thick flange thicknesses and blend two fillet coefficients. Unknown section types yield
 * null.
 */
using System;
using beamer.model.crosssection;
using jalrofen.utils;

namespace ixsavo.calculation.properties;

internal static class Torsion
{
	public static double? torsional_constant(CrossSectionModel _model)
	{
		// Whether a flange slope is present decides between the tapered and parallel I-shape
		// formulas.
		if (_model is IBeamCrossSection imodel)
			return imodel.flangeSlope is not null
				? i_shape_tapered_flanges(imodel)
				: i_shape_parallel_flanges(imodel);

		// Channels always use the tapered formula; a missing slope becomes zero there.
		if (_model is CChannelCrossSection cmodel) return c_channel_tapered_flanges(cmodel);

		// Lipped channel: web strip over depth minus t plus two flange strips of width minus t/2,
		// all cubed in t and divided by 3. Example: flange 50, t 2, height 100 gives (2*49*8 +
		// 98*8)/3 ≈ 522.7.
		if (_model is LippedCChannelCrossSection lcmodel)
		{
			var j = lcmodel.flange_width;
			var t = lcmodel.thickness;
			var k = lcmodel.thickness;

			var d = lcmodel.totalHeight - t;
			var w = j - k / 2;

			var i = (2 * w * t * t * t + d * k * k * k) / 3.0;

			return i;
		}

		if (_model is AngleCrossSection amodel) return angle(amodel);

		if (_model is LippedAngleCrossSection lamodel)
		{
			var a = lamodel.vertical_leg_length;
			var b = lamodel.horizontal_leg_length;
			var t = lamodel.thickness;
			var lip = lamodel.lip_length;

			// Each leg and the lip is shortened by half a thickness before the strips are summed.
			var w_ = a - t / 2;
			var d_ = b - t / 2;
			var o = lip - t / 2;

			var result = (w_ + d_ + 2 * o) * t * t * t / 3.0;

			return result;
		}

		if (_model is TBeamCrossSection tmodel)
			return tmodel.flangeSlope is not null
				? t_shape_tapered_flanges(tmodel)
				: t_shape_parallel_flanges(tmodel);

		if (_model is RoundPipeCrossSection rpmodel)
		{
			var d_ = rpmodel.outerDiameter;
			// Wall thickness comes from the diameters, so d_ - 2t equals the inner diameter in the
			// difference of fourth powers.
			var t = ((double)rpmodel.outerDiameter - rpmodel.innerDiameter) / 2;

			var result = 0.09817477042468103 * (Math.Pow(d_, 4) - Math.Pow(d_ - 2 * t, 4));

			return result;
		}

		if (_model is RectangularPipeCrossSection rpcmodel)
		{
			var ho = rpcmodel.totalHeight;
			var b = rpcmodel.totalWidth;
			var tw = rpcmodel.verticalWallThickness;
			var tf = rpcmodel.horizontalWallThickness;

			// The thinner wall sets both the corner allowance k1 and the thickness used in the
			// closed-section formula.
			var tmin = Math.Min(tf, tw);
			var k1 = 1.5 * tmin;

			// g1 is the mid-line rectangle area less a corner correction scaled by k1 squared.
			// sum_p is the matching mid-line perimeter with the corner correction removed.
			var g1 = (ho - tw) * (b - tf) - k1 * k1 * (4 - Math.PI);

			var sum_p = 2 * (ho - tw + b - tf) - 2 * k1 * (4 - Math.PI);

			var result = 4 * g1 * g1 * tmin / sum_p;

			return result;
		}

		if (_model is LippedZCrossSection lzmodel)
		{
			// The narrower flange is used for both flanges, which keeps J on the low side for
			// unequal flanges.
			var its = Math.Min(lzmodel.top_flange_width, lzmodel.bottom_flange_width);

			var t = lzmodel.thickness;
			var h = lzmodel.depth;
			var lip = lzmodel.lip_length;

			var result = (2 * its + h + 2 * lip) * t * t * t / 3.0;

			return result;
		}

		if (_model is RoundSolidCrossSection rscmodel)
		{
			var dia = rscmodel.diameter;

			var result = Math.PI * dia * dia * dia * dia / 32.0;

			return result;
		}

		if (_model is RectangularSolidCrossSection rsmodel)
		{
			var C = rectangle(rsmodel);

			return C;
		}

		// default for double? is null, which is what callers get for unhandled section types.
		return default;
	}

	public static double i_shape_parallel_flanges(IBeamCrossSection imodel)
	{
		// A missing root radius becomes zero, which removes the fillet radius from the alpha and
		// w_ terms.
		var r = imodel.root_radius?.ValueInDefaultUnits ?? 0;
		var t1 = imodel.topSectionThickness;
		var t3 = imodel.bottomSectionThickness;
		var t = Math.Min(t1, t3);
		var d = imodel.topSectionLength;
		var e = imodel.bottomSectionLength;
		var ho = imodel.totalHeight;
		var tw = imodel.middleSectionThickness;

		var alpha1 = i_shape_alpha_1(tw, t, r);
		var w_ = (Math.Pow(t + r, 2) + tw * (r + tw / 4)) / (2 * r + t);

		// Each flange adds length times thickness cubed over 3 and the web adds its clear height
		// between flanges. Then come the two fillet junction terms, less a corner reduction based
		// on the thinner flange.
		var result = d * t1 * t1 * t1 / 3.0 + e * t3 * t3 * t3 / 3.0 +
		             tw * tw * tw * (ho - (t1 + t3)) / 3.0 +
		             2 * alpha1 * Math.Pow(w_, 4) -
		             0.42 * Math.Pow(t, 4);

		return result;
	}

	public static double i_shape_tapered_flanges(IBeamCrossSection imodel)
	{
		var delta = imodel.flangeSlope ?? 0.0;
		var r = imodel.root_radius?.ValueInDefaultUnits ?? 0;
		var t = Math.Min(imodel.topSectionThickness, imodel.bottomSectionThickness);
		var dst2 = Math.Min(imodel.topSectionLength, imodel.bottomSectionLength);
		var ho = imodel.totalHeight;
		var tw = imodel.middleSectionThickness;

		// The thin and thick flange thicknesses sit symmetrically about the nominal t. Example:
		// slope 0.1, flange 100, web 6, t 10 gives t1 = 7.65 and t2 = 12.35.
		var t1 = t - delta * (dst2 - tw) / 4;
		var t2 = t + delta * (dst2 - tw) / 4;
		var inverseSlope = delta;
		var x1 = inverseSlope * dst2 / 2 + t1;
		var x0 = inverseSlope * (r * Math.Sqrt(1 / (inverseSlope * inverseSlope) + 1) - r - tw / 2);

		var x = (Math.Pow(x0 + x1, 2) + tw * (r + tw / 4)) / (x0 + r + x1);
		var dk = 0.16666666666666669;

		var a1 = i_shape_alpha_1(tw, t, r);
		var a2 = i_shape_alpha_2(tw, t2, r);
		// The fillet coefficient is blended between the parallel alpha a1 and the tapered alpha a2
		// using delta/dk as the parameter.
		var a3 = MathUtils.interpolate(delta / dk, a1, a2);

		// a4 is a polynomial in the slope, and its reduction is taken against the fourth power of
		// the thin flange edge t1.
		var a4 = 0.105 + 0.100 * delta + 0.848e-1 * delta * delta + 0.675e-1 * delta * delta * delta +
		         0.515e-1 * delta * delta * delta * delta;

		var result = (dst2 - tw) * (t1 + t2) * (t1 * t1 + t2 * t2) / 6.0 +
		             2.0 / 3.0 * tw * Math.Pow(t2, 3) +
		             (ho - 2 * t2) * Math.Pow(tw, 3) / 3.0 +
		             2 * a3 * Math.Pow(x, 4) -
		             4 * a4 * Math.Pow(t1, 4);

		return result;
	}

	public static double c_channel_tapered_flanges(CChannelCrossSection cmodel)
	{
		var r = cmodel.root_radius?.ValueInDefaultUnits ?? 0;

		var lst = Math.Min(cmodel.topSectionLength, cmodel.bottomSectionLength);

		var t1 = Math.Min(cmodel.topSectionThickness, cmodel.bottomSectionThickness);

		var tw = cmodel.middleSectionThickness;

		var dk = 0.16666666666666669;
		var delta = cmodel.flangeSlope ?? 0;

		var t2 = t1 - delta * (lst - tw) / 2;
		var t3 = t1 + delta * (lst - tw) / 2;

		var ho = cmodel.totalHeight;

		var alpha3 = c_channel_alpha_iii(tw, t3, r);

		// delta3 is worked out inline from the thick edge t3 and the root radius, then blended
		// with alpha3 by delta/dk.
		double delta3;
		{
			var t0 = t3;
			var a0 = r;

			delta3 = -0.908e-1 + 0.262 * tw / t0 + 0.123 * a0 / t0 - 0.752e-1 * tw * a0 / (t0 * t0) - 0.945e-1 * tw * tw / (t0 * t0);
		}

		var a4_3 = MathUtils.interpolate(delta / dk, delta3, alpha3);

		// its recovers the slope from the two edge thicknesses, so it equals delta whenever the
		// outstand is nonzero.
		var its = (t3 - t2) / (lst - tw);

		var k = 0.105 + 0.100 * its + 0.848e-1 * its * its + 0.675e-1 * its * its * its + 0.515e-1 * its * its * its * its;

		// d and v give the fillet junction size from the root radius, web and thick edge, and v
		// enters the result to the fourth power.
		var d = t3 - r * (its + 1 - Math.Sqrt(1 + its));
		var v = 2 * (3 * r + tw + d - Math.Sqrt(2 * (2 * r + tw) * (2 * r + d)));

		var result = (lst - tw) * (t2 + t3) * (t2 * t2 + t3 * t3) / 6.0 +
		             2.0 / 3.0 * tw * Math.Pow(t3, 3) +
		             (ho - 2 * t3) * Math.Pow(tw, 3) / 3.0 +
		             2 * a4_3 * Math.Pow(v, 4) -
		             2 * k * Math.Pow(t2, 4) -
		             0.21 * Math.Pow(t3, 4);

		return result;
	}

	public static double t_shape_parallel_flanges(TBeamCrossSection tmodel)
	{
		var r = tmodel.root_radius?.ValueInDefaultUnits ?? 0;
		var t = tmodel.topSectionThickness;
		var w_ = tmodel.topSectionLength;
		var ho = tmodel.totalHeight;
		var tw = tmodel.middleSectionThickness;

		var alpha1 = t_shape_alpha_1(tw, t, r);
		// e is the fillet junction size. With r = 0 it reduces to (t*t + tw*tw/4)/t.
		var e = (Math.Pow(t + r, 2) + tw * (r + tw / 4)) / (2 * r + t);

		// A single flange strip plus the web below it, one fillet term, and corner reductions for
		// the flange and the web tip.
		var result = 1.0 / 3.0 * w_ * t * t * t +
		             tw * tw * tw * (ho - t) / 3.0 +
		             alpha1 * Math.Pow(e, 4) -
		             0.21 * Math.Pow(t, 4) -
		             0.105 * Math.Pow(tw, 4);

		return result;
	}

	public static double t_shape_tapered_flanges(TBeamCrossSection tmodel)
	{
		var delta = tmodel.flangeSlope ?? 0.0;
		var r = tmodel.root_radius?.ValueInDefaultUnits ?? 0;
		var t = tmodel.topSectionThickness;
		var dst2 = tmodel.topSectionLength;
		var ho = tmodel.totalHeight;
		var tw = tmodel.middleSectionThickness;

		var dk = 0.16666666666666669;
		var t1 = t - delta * (dst2 - tw) / 4;
		var t2 = t + delta * (dst2 - tw) / 4;
		var x1 = delta * dst2 / 2 + t1;
		var x0 = delta * (r * Math.Sqrt(1 / (delta * delta) + 1) - r - tw / 2);

		var x = (Math.Pow(x0 + x1, 2) + tw * (r + tw / 4)) / (x0 + r + x1);

		var a1 = t_shape_alpha_1(tw, t, r);
		var a2 = t_shape_alpha_2(tw, t2, r);

		var a3 = MathUtils.interpolate(delta / dk, a1, a2);

		// t3 here is the slope polynomial used as a coefficient, not a thickness.
		var t3 = 0.105 + 0.100 * delta + 0.848e-1 * delta * delta + 0.675e-1 * delta * delta * delta + 0.515e-1 * delta * delta * delta * delta;

		var result = (dst2 - tw) / 12.0 * (t1 + t2) * (t1 * t1 + t2 * t2) +
		             1.0 / 3.0 * tw * Math.Pow(t2, 3) +
		             1.0 / 3.0 * (ho - 2 * t2) * Math.Pow(tw, 3) +
		             a3 * Math.Pow(x, 4) -
		             2 * t3 * Math.Pow(t1, 4) -
		             0.105 * Math.Pow(tw, 4);

		return result;
	}

	public static double angle(AngleCrossSection amodel)
	{
		var w = amodel.verticalLegLength;
		var t = amodel.verticalLegThickness;
		var d = amodel.horizontalLegLength;
		var tf = amodel.horizontalLegThickness;
		var r = amodel.root_radius?.ValueInDefaultUnits ?? 0;

		var alpha3 = angle_alpha_3(t, tf, r);
		// The leg slope is fixed at zero, so a4 reduces to the horizontal leg thickness tf.
		var delta2 = 0;

		var a4 = delta2 * d + tf - r * (delta2 + 1 - Math.Sqrt(1 * 1 + delta2 * delta2));

		// Example: r 0 and both legs 10 thick give e = 2*(20 - sqrt(200)) ≈ 11.72.
		var e = 2 * (3 * r + t + a4 - Math.Sqrt(2 * (2 * r + t) * (2 * r + a4)));

		// The horizontal leg is taken at full length, and the vertical leg is reduced by tf so the
		// corner is not counted twice.
		var result = 1.0 / 3.0 * d * tf * tf * tf +
		             (w - tf) / 3.0 * t * t * t +
		             alpha3 * Math.Pow(e, 4) -
		             0.21 * Math.Pow(tf, 4) -
		             0.105 * Math.Pow(t, 4);

		return result;
	}

	/// <summary>
	/// Each alpha helper is a polynomial in web-to-flange and radius-to-flange ratios. The
	/// arguments are passed as (web, flange thickness, radius).
	/// </summary>
	private static double i_shape_alpha_1(double w, double t, double r) =>
		-0.42e-1 + 0.22 * w / t + 0.1355 * r / t - 0.865e-1 * w * r / (t * t) - 0.725e-1 * w * w / (t * t);

	private static double i_shape_alpha_2(double w, double t, double r) =>
		-0.836e-1 + 0.2536 * w / t + 0.1268 * r / t - 0.806e-1 * w * r / (t * t) - 0.858e-1 * w * w / (t * t);

	private static double angle_alpha_3(double w, double t, double r) =>
		-0.908e-1 + 0.2621 * w / t + 0.1231 * r / t - 0.752e-1 * w * r / (t * t) - 0.945e-1 * w * w / (t * t);

	private static double t_shape_alpha_1(double w, double t, double r) =>
		-0.042 + 0.22 * w / t + 0.1355 * r / t - 0.0865 * w * r / (t * t) - 0.0725 * w * w / (t * t);

	private static double t_shape_alpha_2(double w, double t, double r) =>
		-0.836e-1 + 0.2536 * w / t + 0.1268 * r / t - 0.806e-1 * w * r / (t * t) - 0.858e-1 * w * w / (t * t);

	private static double c_channel_alpha_iii(double w, double t, double r) =>
		-0.1325 + 0.3015 * w / t + 0.14 * r / t - 0.107 * w * r / (t * t) - 0.956e-1 * w * w / (t * t);

	/// <summary>Calculates torsional constant of rectangle cross section.</summary>
	///
	/// <param name="rect">Rectangular cross section.</param>
	///
	/// <returns>torsional constant of rectangle.</returns>
	public static double rectangle(RectangularSolidCrossSection rect)
	{
		// Both dimensions are halved before use. Example: a 2 by 2 square gives h = b = 1 and J ≈
		// 5.333 - 3.36*(11/12) ≈ 2.253.
		var h = Math.Max(rect.width, rect.height) / 2; // h is the longer dimension
		var b = Math.Min(rect.width, rect.height) / 2; // b is the shorter dimension

		return h * Math.Pow(b, 3) * (16.0 / 3.0 - 3.36 * (b / h) * (1 - Math.Pow(b / h, 4) / 12.0));
	}
}

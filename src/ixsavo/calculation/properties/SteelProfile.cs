/*
 * Builds one section_properties record for a steel member from its shape, cross-section model,
 * clockwise rotation and material. Optional bending moments decide only the two bending-sign
 * flags. create first derives those flags through analyzeBending, then wraps the geometry in a
 * properties_source. It copies that source's values, the material's moduli and strengths, and a
 * few values it derives itself into a single object initializer.
 */
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using beamer.model.crosssection;
using beamer.model.shape;

namespace ixsavo.calculation.properties;

internal static class SteelProfile
{
	public const bool zee_supported = false;

	public static section_properties create(
		material_model material,
		ShapeInfo shape,
		CrossSectionModel model,
		int degreesClockwise,
		NumericVector? moments = null)
	{
		var (hasPositiveBending, hasNegativeBending) = analyzeBending(moments);
		// The rotation is handed to properties_source, so every geometric value read below comes
		// from the source rather than from shape directly.
		var source = new properties_source(shape, model, degreesClockwise);
		
		// For rectangular solids and pipes the major-axis flag compares depth with b, so depth 200
		// and b 100 gives true; other types reuse loadedAboutXXAxis. Sxc is Ix divided by
		// centroid_y, so Ix 1000 over 50 gives 20. h_c, h_p, S_xc and S_xt are left null, and both
		// flanges become null when getFlanges returns null.
		var maybeCalcProps = new section_properties
		{
			type = source.type,
			symmetry = source.symmetry,
			rotatedOnSide = source.loadedAboutXXAxis,
			loadedAboutMajorAxis = source.type switch
			{
				"rectangular_solid" => source.depth > source.b,
				"rectangular_pipe" => source.depth > source.b,
				_ => source.loadedAboutXXAxis
			},
			isUpsideDown = source.isUpsideDown,
			isSquare = source.isSquare,
			hasPositiveBending = hasPositiveBending,
			hasNegativeBending = hasNegativeBending,
			isAngle = source.type switch
			{
				"angle" => true,
				"lipped_angle" => true,
				_ => false
			},
			gross_area = source.area,
			polar_radius_of_gyration_r_0 = source.polar_radius_of_gyration,
			radius_of_gyration_r_yy = source.radius_of_gyration_yy,
			radius_of_gyration_r_xx = source.radius_of_gyration_xx,
			radius_of_gyration_r_ww = source.radius_of_gyration_r_ww,
			radius_of_gyration_r_zz = source.radius_of_gyration_r_zz,
			elastic_modulus_E = material.elasticModulus.ValueInDefaultUnits,
			shear_modulus_G = material.shearModulus?.ValueInDefaultUnits,
			yield_stress_Fy = material.yieldStrength?.ValueInDefaultUnits,
			minimum_tensile_strength_Fu = (double?)material.minimumTensileStrength,
			inertia_Ix = source.inertia_xx,
			inertia_Iy = source.inertia_yy,
			warping_constant_C_w = source.warping_constant,
			elastic_section_modulus_Sx = source.elastic_section_modulus_xx,
			elastic_section_modulus_Sxc = source.inertia_xx / source.centroid_y,
			elastic_section_modulus_Sy = source.elastic_section_modulus_yy,
			elastic_section_modulus_S = source.elastic_section_modulus_S,
			torsional_constant_J = source.torsional_constant_J,
			distance_between_flange_centroids_h0 = General.distance_between_centroids(model),
			plastic_modulus_Zx = source.plastic_section_modulus_xx,
			plastic_modulus_Zy = source.plastic_section_modulus_yy,
			plastic_modulus_Z = source.plastic_section_modulus,
			flexural_constant_H = source.flexural_constant,
			full_flange_width_bf = source.full_flange_width_bf,
			b = source.b,
			outer_diameter_D = source.outer_diameter,
			depth = source.depth,
			h = source.h,
			flange_thickness_tf = source.flange_thickness_tf,
			web_thickness_t_w = source.web_thickness_t_w,
			thickness = source.thickness,
			h_c = null,
			h_p = null,
			S_xc = null,
			S_xt = null,
			x0 = source.shear_center_x0,
			y0 = source.shear_center_y0,
			theta = source.theta,
			flange_1 = Flanges.getFlanges(source)?.Item1,
			flange_2 = Flanges.getFlanges(source)?.Item2
		};

		return maybeCalcProps;
	}
	
	/// <summary>
	/// A Min below zero marks negative bending and a Max above zero marks positive bending, so a
	/// moment diagram that changes sign sets both flags. Each comparison is made against zero
	/// through approx().
	/// </summary>
	private static (bool hasPositiveBending, bool hasNegativeBending) analyzeBending(NumericVector? maybeMoments)
	{
		var moments = maybeMoments?.Aggregation;
		var hasNegativeBending = moments?.Min < 0.0.approx();
		var hasPositiveBending = moments?.Max > 0.0.approx();
		return (hasPositiveBending, hasNegativeBending);
	}
}

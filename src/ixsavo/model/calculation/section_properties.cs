namespace ixsavo.model.calculation;

/// <summary>
/// The section and material properties the steel design checks (AISC 360 chapters D to G) read, in
/// internal units, for a section in its orientation. Values a section type does not have are null.
/// </summary>
internal class section_properties
{
    public string type { get; set; }
    public symmetry symmetry { get; set; }
    public bool rotatedOnSide { get; set; }
    public bool loadedAboutMajorAxis { get; set; }
    public bool isUpsideDown { get; set; }
    public bool isSquare { get; set; }
    public bool hasPositiveBending { get; set; }
    public bool hasNegativeBending { get; set; }
    public bool isAngle { get; set; }

    public double gross_area { get; set; }
    /// <summary>
    /// Null when the shear centre offset is not known for the shape.
    /// </summary>
    public double? polar_radius_of_gyration_r_0 { get; set; }
    public double radius_of_gyration_r_yy { get; set; }
    public double radius_of_gyration_r_xx { get; set; }
    public double? radius_of_gyration_r_ww { get; set; }
    public double? radius_of_gyration_r_zz { get; set; }

    public double elastic_modulus_E { get; set; }
    public double? shear_modulus_G { get; set; }
    public double? yield_stress_Fy { get; set; }
    public double? minimum_tensile_strength_Fu { get; set; }

    public double inertia_Ix { get; set; }
    public double inertia_Iy { get; set; }
    public double? warping_constant_C_w { get; set; }
    public double elastic_section_modulus_Sx { get; set; }
    public double elastic_section_modulus_Sxc { get; set; }
    public double elastic_section_modulus_Sy { get; set; }
    public double? elastic_section_modulus_S { get; set; }
    public double? torsional_constant_J { get; set; }
    /// <summary>
    /// Total height less half of each flange thickness; only I-beams and channels have it.
    /// </summary>
    public double? distance_between_flange_centroids_h0 { get; set; }
    public double plastic_modulus_Zx { get; set; }
    public double plastic_modulus_Zy { get; set; }
    public double? plastic_modulus_Z { get; set; }
    /// <summary>
    /// Equals 1 for doubly symmetric sections; otherwise it is 1 - (x0² + y0²) / r0².
    /// </summary>
    public double? flexural_constant_H { get; set; }

    public double? full_flange_width_bf { get; set; }
    public double? b { get; set; }
    public double? outer_diameter_D { get; set; }
    public double? depth { get; set; }
    /// <summary>
    /// Clear web height: a catalogue value where one is given, otherwise an estimate from the
    /// dimensions.
    /// </summary>
    public double? h { get; set; }
    public double? flange_thickness_tf { get; set; }
    public double? web_thickness_t_w { get; set; }
    public double? thickness { get; set; }
    public double? h_c { get; set; }
    public double? h_p { get; set; }
    public double? S_xc { get; set; }
    public double? S_xt { get; set; }

    /// <summary> Shear centre relative to the centroid. </summary>
    public double? x0 { get; set; }
    /// <summary>
    /// Null where the offset is not known for the shape or its symmetry.
    /// </summary>
    public double? y0 { get; set; }
    /// <summary> Angle of the principal axes (angles). </summary>
    public double? theta { get; set; }
    /// <summary> (width, thickness) of the top and bottom flange. </summary>
    public (double, double)? flange_1 { get; set; }
    public (double, double)? flange_2 { get; set; }
}

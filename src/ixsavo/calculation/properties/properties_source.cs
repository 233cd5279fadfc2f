using System;
using beamer.crosssection;
using beamer.model.calculation;
using beamer.model.crosssection;
using beamer.model.db;
using beamer.model.shape;
using beamer.view.dao;

namespace ixsavo.calculation.properties
{
    /// <summary>
    /// The properties of a cross-section in internal units, as the design checks need them: the values of
    /// the library section where it has them, else those computed from the section's dimensions.
    /// Area, centroid, inertias, moduli and radii of gyration are about the section's own axes (x across
    /// the section as drawn); depth, b and the S/Z without an axis are for the section as loaded.
    /// The centroid is measured from the top left corner of the section's bounding box.
    /// </summary>
    readonly struct properties_source
    {
        public readonly ShapeInfo? shape;
        public readonly CrossSectionModel model;
        public readonly int degreesClockwise;

        private readonly computed_shape_property_results computed;
        private readonly plastic_results plastic;

        public properties_source(ShapeInfo? shape, CrossSectionModel model, int degreesClockwise)
        {
            this.shape = shape;
            this.model = model;
            this.degreesClockwise = degreesClockwise;
            computed = CrossSectionUtils.computePropertiesPrecise(model, 0);
            plastic = PlasticSectionModulusUtils.compute(model, RasterQuality.calculation);
        }

        public string type => model.renderHint;

        public IBeamCrossSection i_beam => (IBeamCrossSection)model;
        public CChannelCrossSection c_channel => (CChannelCrossSection)model;
        public LippedCChannelCrossSection lipped_c_channel => (LippedCChannelCrossSection)model;
        public TBeamCrossSection t_beam => (TBeamCrossSection)model;
        public AngleCrossSection angle => (AngleCrossSection)model;
        public LippedAngleCrossSection lipped_angle => (LippedAngleCrossSection)model;
        public RectangularPipeCrossSection rectangular_pipe => (RectangularPipeCrossSection)model;
        public RectangularSolidCrossSection rectangular_solid => (RectangularSolidCrossSection)model;

        public ixsavo.model.calculation.symmetry symmetry => General.getSymmetry(type, model);
        public bool loadedAboutXXAxis => CrossSectionOrientation.isVertical(degreesClockwise);
        public bool isUpsideDown => degreesClockwise % 360 == 180;
        public bool isSquare => General.isSquare(this);

        private double? db(shape_property_key key) =>
            shape is null ? null : PropertyLookup.tryGetValue(shape, key)?.ValueInDefaultUnits;

        public double area => db(shape_property_key.area) ?? computed.area_props.area;
        public double centroid_x => db(shape_property_key.centroid_x) ?? computed.centroid_x;
        public double centroid_y => db(shape_property_key.centroid_y) ?? computed.centroid_y;

        public double inertia_xx => db(shape_property_key.inertia_xx) ?? computed.total.Ix;
        public double inertia_yy => db(shape_property_key.inertia_yy) ?? computed.total.Iy;
        public double elastic_section_modulus_xx => db(shape_property_key.elastic_section_modulus_xx) ?? computed.total.elastic_section_modulus_x;
        public double elastic_section_modulus_yy => db(shape_property_key.elastic_section_modulus_yy) ?? computed.total.elastic_section_modulus_y;
        public double? elastic_section_modulus_S => loadedAboutXXAxis ? elastic_section_modulus_xx : elastic_section_modulus_yy;
        public double radius_of_gyration_xx => db(shape_property_key.radius_of_gyration_xx) ?? computed.total.radius_of_gyration_xx;
        public double radius_of_gyration_yy => db(shape_property_key.radius_of_gyration_yy) ?? computed.total.radius_of_gyration_yy;

        public double plastic_section_modulus_xx => db(shape_property_key.plastic_section_modulus_xx) ?? plastic.plastic_section_modulus_xx;
        public double plastic_section_modulus_yy => db(shape_property_key.plastic_section_modulus_yy) ?? plastic.plastic_section_modulus_yy;
        public double? plastic_section_modulus => loadedAboutXXAxis ? plastic_section_modulus_xx : plastic_section_modulus_yy;
        /// <summary> Depth of the plastic neutral axis (x) below the top of the section. </summary>
        public double plastic_neutral_axis_xx => plastic.plastic_neutral_axis_xx;

        private bool isAngle => type == "angle" || type == "lipped_angle";

        /// <summary> Angle of the principal axes of an angle section. </summary>
        public double? theta => !isAngle ? null
            : db(shape_property_key.tan_angle) is { } tanAngle ? Math.Atan(tanAngle) : Angle.angle(this).theta;
        /// <summary> Radius of gyration about the major principal axis of an angle section. </summary>
        public double? radius_of_gyration_r_ww => !isAngle ? null : db(shape_property_key.radius_of_gyration_ww) ?? Angle.props(this).rw;
        /// <summary> Radius of gyration about the minor principal axis of an angle section. </summary>
        public double? radius_of_gyration_r_zz => !isAngle ? null : db(shape_property_key.radius_of_gyration_zz) ?? Angle.props(this).rz;

        public double? shear_center_x0 => General.shear_center_x0(this);
        public double? shear_center_y0 => General.shear_center_y0(this);
        public double? polar_radius_of_gyration => General.polar_radius_of_gyration(this);
        public double? flexural_constant => General.flexural_constant(this);
        public double? torsional_constant_J => db(shape_property_key.torsional_moment_of_inertia) ?? Torsion.torsional_constant(model);
        public double? warping_constant => db(shape_property_key.warping_constant) ?? Warping.warping_constant(model);

        /// <summary> Overall depth; for rectangular sections, the extent across the bending axis as loaded. </summary>
        public double? depth => type switch
        {
            "rectangular_solid" or "rectangular_pipe" => loadedAboutXXAxis ? computed.total.boundingRectangle.Height : computed.total.boundingRectangle.Width,
            _ => computed.total.boundingRectangle.Height
        };

        /// <summary> Width of the compression element as AISC 360 table B4.1 takes it. </summary>
        public double? b => type switch
        {
            "i_beam" => 0.5 * (double)i_beam.topSectionLength,
            "t_beam" => 0.5 * (double)t_beam.topSectionLength,
            "c_channel" => (double)c_channel.topSectionLength,
            "lipped_c_channel" => (double)lipped_c_channel.flange_width,
            "angle" => (double)angle.horizontalLegLength,
            "lipped_angle" => (double)lipped_angle.horizontal_leg_length,
            "lipped_z" => (double)((LippedZCrossSection)model).top_flange_width,
            "rectangular_pipe" => RectHSS.flat_width(rectangular_pipe, loadedAboutXXAxis),
            "rectangular_solid" => loadedAboutXXAxis ? (double)rectangular_solid.width : (double)rectangular_solid.height,
            "round_solid" => (double)((RoundSolidCrossSection)model).diameter,
            _ => null
        };

        /// <summary> Depth of the web element as AISC 360 table B4.1 takes it. </summary>
        public double? h => type switch
        {
            "i_beam" or "c_channel" or "lipped_c_channel" => General.clear_web_height(this),
            "t_beam" => (double)t_beam.totalHeight,
            "angle" => (double)angle.verticalLegLength,
            "lipped_angle" => (double)lipped_angle.vertical_leg_length,
            "rectangular_pipe" => RectHSS.flat_height(rectangular_pipe, loadedAboutXXAxis),
            _ => null
        };

        public double? thickness => type switch
        {
            "angle" => Math.Min((double)angle.horizontalLegThickness, (double)angle.verticalLegThickness),
            "lipped_angle" => (double)lipped_angle.thickness,
            "lipped_c_channel" => (double)lipped_c_channel.thickness,
            "lipped_z" => (double)((LippedZCrossSection)model).thickness,
            "rectangular_pipe" => Math.Min((double)rectangular_pipe.horizontalWallThickness, (double)rectangular_pipe.verticalWallThickness),
            "round_pipe" => 0.5 * ((double)((RoundPipeCrossSection)model).outerDiameter - ((RoundPipeCrossSection)model).innerDiameter),
            _ => null
        };

        public double? flange_thickness_tf => type switch
        {
            "i_beam" => (double)i_beam.topSectionThickness,
            "c_channel" => (double)c_channel.topSectionThickness,
            "t_beam" => (double)t_beam.topSectionThickness,
            "lipped_c_channel" => (double)lipped_c_channel.thickness,
            _ => null
        };

        public double? web_thickness_t_w => type switch
        {
            "i_beam" => (double)i_beam.middleSectionThickness,
            "c_channel" => (double)c_channel.middleSectionThickness,
            "t_beam" => (double)t_beam.middleSectionThickness,
            "lipped_c_channel" => (double)lipped_c_channel.thickness,
            "angle" => (double)angle.verticalLegThickness,
            "lipped_angle" => (double)lipped_angle.thickness,
            _ => null
        };

        public double? full_flange_width_bf => type switch
        {
            "i_beam" => (double)i_beam.topSectionLength,
            "c_channel" => (double)c_channel.topSectionLength,
            "t_beam" => (double)t_beam.topSectionLength,
            "lipped_c_channel" => (double)lipped_c_channel.flange_width,
            _ => null
        };

        public double? outer_diameter => type == "round_pipe" ? (double)((RoundPipeCrossSection)model).outerDiameter : null;
    }
}

/*
 * Builds the fixed metadata table for section-shape properties: one PropertyInfo per
 * shape_property_key entry, saying whether the value is a string, a system or disabled field,
 * which measurement type or unit it carries, which display category it falls in and how it is
 * labelled. createPropertyInfos assembles the whole table as a single array literal. The two
 * private helpers at the bottom turn plain strings into the StructuredText symbols held by each
 * view. The class keeps no state, so no call has to come first and each call stands alone.
 * Unqualified names such as weight, depth or centroid_distance inside the descriptions resolve
 * through the static imports at the top of the file.
 */
namespace beamer.db;

using model.db;

using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using static ixtaro.numerics.CustomUnits;

using static model.db.NLPropertyDescription;


/// <summary>
/// Has no fields and no cache. Its only output is the array from createPropertyInfos. The two
/// symbol helpers are private, so symbols for these entries can only be built inside this class.
/// </summary>
internal static class SectionTablePropertyInfos {
    /// <summary>
    /// Builds a new array on every call, with new PropertyInfo, ShapeDbPropertyRenderInfo and
    /// symbol objects, so changing one caller's entries does not touch another caller's. Whether
    /// the objects returned by ShapeToDescription.@default are shared is decided there, not here.
    /// Entries keep the order written below, and that is the order any caller iterating the result
    /// sees. Several keys share one description and differ only in their symbol. The six ratio keys
    /// from slenderness_ratio to D_t all use slenderness_ratio, the inertia keys use
    /// moment_of_inertia, and SwA through SzC use elastic_section_modulus.
    /// </summary>
    public static PropertyInfo[] createPropertyInfos() {
        // The leading entries, standard through T_F, set isString and the designation category and
        // carry no view, so they have no symbol. Of these, standard, type and tag also set
        // isSystem, and T_F sets isDisabled. From weight on, entries set measurementType, with two
        // exceptions: painting_surface_per_unit_weight sets unitType to EuAGUnits.key instead, and
        // nominal_metric_thread is a string entry that still has a view. A with call pairs a
        // shape-type string with the description given after it, so for depth, "round_pipe" is
        // paired with outer_diameter. symbolOverrides pairs a short code string with a replacement
        // symbol, and entries without it carry only their symbol.
        return [
            new() { key = shape_property_key.standard,           isSystem  = true,  isString = true,  category = category.designation },
            new() { key = shape_property_key.uuid,               isString  = true,  category = category.designation },
            new() { key = shape_property_key.designation_si,     isString  = true,  category = category.designation },
            new() { key = shape_property_key.designation_si_alt, isString  = true,  category = category.designation },
            new() { key = shape_property_key.designation_nominal, isString  = true,  category = category.designation },
            new() { key = shape_property_key.designation_fps,    isString  = true,  category = category.designation },
            new() { key = shape_property_key.designation_fps_alt, isString = true,  category = category.designation },
            new() { key = shape_property_key.type,   isString = true, isSystem = true, category = category.designation },
            new() { key = shape_property_key.tag,    isString = true, isSystem = true, category = category.designation },
            new() { key = shape_property_key.material, isString = true, category = category.designation },
            new() { key = shape_property_key.formed,   isString = true, category = category.designation },
            new() { key = shape_property_key.T_F,      isString = true, isDisabled = true, category = category.designation },
            new() { key = shape_property_key.weight, measurementType = MeasurementType.ForceDensity, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(weight),
                symbol = subscripted("W", ""),
                symbolOverrides = [("ca", subscripted("Mass", ""))]
            }, category = category.designation },
            new() { key = shape_property_key.area, measurementType = MeasurementType.Area, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(area),
                symbol = subscripted("A", "")
            }, category = category.property },
            new() { key = shape_property_key.depth, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(depth)
                    .with("angle",              long_leg_width)
                    .with("rectangular_pipe",   depth_for_hollow_rect)
                    .with("round_pipe",         outer_diameter)
                    .with("round_solid",        diameter),
                symbol = subscripted("d", ""),
                symbolOverrides = [("eu", subscripted("h", "")), ("gb", subscripted("h", "")), ("ca", subscripted("D", "")), ("au", subscripted("D", ""))]
            }},
            new() { key = shape_property_key.depth_detailing_value, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(depth_detailing_value),
                symbol = subscripted("d", "det"),
                symbolOverrides = [("eu", subscripted("h", "det")), ("gb", subscripted("h", "det"))]
            }},
            new() { key = shape_property_key.flat_wall_depth, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(flat_wall_depth),
                symbol = subscripted("h", "")
            }},
            new() { key = shape_property_key.flange_width_detailing_value, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(flange_width_detailing_value),
                symbol = subscripted("b", "f,det")
            }},
            new() { key = shape_property_key.width, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(width)
                    .with("i_beam",             flange_width)
                    .with("t_beam",             flange_width)
                    .with("c_channel",          flange_width)
                    .with("rectangular_pipe",   width)
                    .with("angle",              short_leg_width),
                symbol = subscripted("b", "")
            }},
            new() { key = shape_property_key.flange_width, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(flange_width),
                symbol = subscripted("b", "")
            }},
            new() { key = shape_property_key.flat_wall_width, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(flat_wall_width),
                symbol = subscripted("b", "")
            }},
            new() { key = shape_property_key.inner_diameter, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(inner_diameter),
                symbol = subscripted("ID", "")
            }},
            new() { key = shape_property_key.web_thickness, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(web_thickness),
                symbol = subscripted("t", "w"),
                symbolOverrides = [("ca", subscripted("W", "")), ("au", subscripted("T", "w"))]
            }},
            new() { key = shape_property_key.depth_between_fillets, measurementType = MeasurementType.Length, category = category.secondary_dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(depth_between_fillets),
                symbol = subscripted("T", ""),
                symbolOverrides = [("eu", subscripted("h", "w"))]
            }},
            new() { key = shape_property_key.web_thickness_detailing_value, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(web_thickness_detailing_value),
                symbol = subscripted("t", "w,det")
            }},
            new() { key = shape_property_key.web_thickness_half_detailing_value, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(web_thickness_half_detailing_value),
                symbol = subscriptedRatio("t", "w,det", "2", "")
            }},
            new() { key = shape_property_key.flange_thickness, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(flange_thickness),
                symbol = subscripted("t", "f"),
                symbolOverrides = [("ca", subscripted("T", "f")), ("au", subscripted("T", "f"))]
            }},
            new() { key = shape_property_key.flange_thickness_detailing_value, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(flange_thickness_detailing_value),
                symbol = subscripted("t", "f,det")
            }},
            new() { key = shape_property_key.thickness, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(thickness),
                symbol = subscripted("t", ""),
                symbolOverrides = [("ca", subscripted("T", "")), ("au", subscripted("T", ""))]
            }},
            new() { key = shape_property_key.wall_thickness_nominal, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(wall_thickness_nominal),
                symbol = subscripted("t", "nom")
            }},
            new() { key = shape_property_key.wall_thickness_design, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(wall_thickness_design),
                symbol = subscripted("t", "des"),
                symbolOverrides = [("ca", subscripted("T", "des")), ("au", subscripted("T", "des"))]
            }},
            new() { key = shape_property_key.kdes, measurementType = MeasurementType.Length, category = category.secondary_dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(kdes),
                symbol = subscripted("k", "des")
            }},
            new() { key = shape_property_key.kdet, measurementType = MeasurementType.Length, category = category.secondary_dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(kdet),
                symbol = subscripted("k", "det")
            }},
            new() { key = shape_property_key.k1, measurementType = MeasurementType.Length, category = category.secondary_dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(k1),
                symbol = subscripted("k", "1")
            }},
            new() { key = shape_property_key.centroid_x, measurementType = MeasurementType.Length, category = category.property_yy, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(centroid_distance),
                symbol = subscripted("x", ""),
                symbolOverrides = [("eu", subscripted("y", "s")), ("gb", subscripted("c", "x")), ("au", subscripted("C", "x")), ("ca", subscripted("X", ""))]
            }},
            new() { key = shape_property_key.centroid_y, measurementType = MeasurementType.Length, category = category.property_xx, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(centroid_distance),
                symbol = subscripted("y", ""),
                symbolOverrides = [("eu", subscripted("z", "s")), ("gb", subscripted("c", "y")), ("au", subscripted("C", "y")), ("ca", subscripted("Y", ""))]
            }},
            new() { key = shape_property_key.centroid_xy, measurementType = MeasurementType.Length, category = category.property, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(centroid_distance),
                symbol = subscripted("x", "")
            }},
            new() { key = shape_property_key.eo, measurementType = MeasurementType.Length, category = category.property, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(eo),
                symbol = subscripted("e", "o")
            }},
            new() { key = shape_property_key.xp, measurementType = MeasurementType.Length, category = category.property_yy, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(xp),
                symbol = subscripted("x", "p")
            }},
            new() { key = shape_property_key.yp, measurementType = MeasurementType.Length, category = category.property_xx, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(yp),
                symbol = subscripted("y", "p")
            }},
            new() { key = shape_property_key.slenderness_ratio, measurementType = MeasurementType.Dimensionless, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(slenderness_ratio),
                symbol = subscriptedRatio("b", "f", "2t", "f"),
            }},
            new() { key = shape_property_key.b_t, measurementType = MeasurementType.Dimensionless, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(slenderness_ratio),
                symbol = subscriptedRatio("b", "", "t", ""),
            }},
            new() { key = shape_property_key.b_tdes, measurementType = MeasurementType.Dimensionless, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(slenderness_ratio),
                symbol = subscriptedRatio("b", "", "t", "des"),
            }},
            new() { key = shape_property_key.h_tw, measurementType = MeasurementType.Dimensionless, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(slenderness_ratio),
                symbol = subscriptedRatio("h", "", "t", "w"),
            }},
            new() { key = shape_property_key.h_tdes, measurementType = MeasurementType.Dimensionless, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(slenderness_ratio),
                symbol = subscriptedRatio("h", "", "t", "des"),
            }},
            new() { key = shape_property_key.D_t, measurementType = MeasurementType.Dimensionless, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(slenderness_ratio),
                symbol = subscriptedRatio("D", "", "t", ""),
            }},
            new() { key = shape_property_key.inertia_xx, measurementType = MeasurementType.Inertia, category = category.property_xx, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(moment_of_inertia),
                symbol = subscripted("I", "x")
            }},
            new() { key = shape_property_key.inertia_xy, measurementType = MeasurementType.Inertia, category = category.property, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(moment_of_inertia),
                symbol = subscripted("I", "")
            }},
            new() { key = shape_property_key.plastic_section_modulus_xx, measurementType = MeasurementType.Volume, category = category.property_xx, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(plastic_section_modulus),
                symbol = subscripted("Z", "x"),
                symbolOverrides = [("eu", subscripted("W", "pl.x"))]
            }},
            new() { key = shape_property_key.elastic_section_modulus, measurementType = MeasurementType.Volume, category = category.property, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "")
            }},
            new() { key = shape_property_key.elastic_section_modulus_xx, measurementType = MeasurementType.Volume, category = category.property_xx, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "x"),
                symbolOverrides = [("eu", subscripted("W", "el.x"))]
            }},
            new() { key = shape_property_key.radius_of_gyration, measurementType = MeasurementType.Length, category = category.property, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(radius_of_gyration),
                symbol = subscripted("r", "")
            }},
            new() { key = shape_property_key.radius_of_gyration_xx, measurementType = MeasurementType.Length, category = category.property_xx, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(radius_of_gyration),
                symbol = subscripted("r", "x"),
                symbolOverrides = [("eu", subscripted("i", "x"))]
            }},
            new() { key = shape_property_key.inertia_yy, measurementType = MeasurementType.Inertia, category = category.property_yy, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(moment_of_inertia),
                symbol = subscripted("I", "y")
            }},
            new() { key = shape_property_key.plastic_section_modulus_yy, measurementType = MeasurementType.Volume, category = category.property_yy, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(plastic_section_modulus),
                symbol = subscripted("Z", "y"),
                symbolOverrides = [("eu", subscripted("W", "pl.y"))]
            }},
            new() { key = shape_property_key.elastic_section_modulus_yy, measurementType = MeasurementType.Volume, category = category.property_yy, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "y"),
                symbolOverrides = [("eu", subscripted("W", "el.y"))]
            }},
            new() { key = shape_property_key.radius_of_gyration_yy, measurementType = MeasurementType.Length, category = category.property_yy, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(radius_of_gyration),
                symbol = subscripted("r", "y"),
                symbolOverrides = [("eu", subscripted("i", "y"))]
            }},
            new() { key = shape_property_key.inertia_zz, measurementType = MeasurementType.Inertia, category = category.property_zz, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(moment_of_inertia),
                symbol = subscripted("I", "z")
            }},
            new() { key = shape_property_key.radius_of_gyration_zz, measurementType = MeasurementType.Length, category = category.property_zz, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(radius_of_gyration),
                symbol = subscripted("r", "z")
            }},
            new() { key = shape_property_key.radius_of_gyration_ww, measurementType = MeasurementType.Length, category = category.property_ww, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(radius_of_gyration),
                symbol = subscripted("r", "w")
            }},
            new() { key = shape_property_key.elastic_section_modulus_zz, measurementType = MeasurementType.Volume, category = category.property_zz, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "z")
            }},
            new() { key = shape_property_key.elastic_section_modulus_ww, measurementType = MeasurementType.Volume, category = category.property_ww, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "w")
            }},
            new() { key = shape_property_key.torsional_moment_of_inertia, measurementType = MeasurementType.Inertia, category = category.property_torsion, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(torsional_moment_of_inertia),
                symbol = subscripted("J", ""),
                symbolOverrides = [("eu", subscripted("I", "t"))]
            }},
            new() { key = shape_property_key.warping_constant, measurementType = MeasurementType.Length6, category = category.property_torsion, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(warping_constant),
                symbol = subscripted("C", "w"),
                symbolOverrides = [("eu", subscripted("I", "w")), ("au", subscripted("I", "w"))]
            }},
            new() { key = shape_property_key.torsional_constant, measurementType = MeasurementType.Volume, category = category.property_torsion, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(torsional_constant),
                symbol = subscripted("C", "")
            }},
            new() { key = shape_property_key.Wno, measurementType = MeasurementType.Area, category = category.property_torsion, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(Wno),
                symbol = subscripted("W", "no")
            }},
            new() { key = shape_property_key.warping_statical_moment, measurementType = MeasurementType.Inertia, category = category.property_torsion, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(warping_statical_moment),
                symbol = subscripted("S", "w1")
            }},
            new() { key = shape_property_key.Sw2, measurementType = MeasurementType.Inertia, category = category.property_torsion, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(warping_statical_moment),
                symbol = subscripted("S", "w2")
            }},
            new() { key = shape_property_key.Sw3, measurementType = MeasurementType.Inertia, category = category.property_torsion, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(warping_statical_moment),
                symbol = subscripted("S", "w3")
            }},
            new() { key = shape_property_key.Qf, measurementType = MeasurementType.Volume, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(Qf),
                symbol = subscripted("Q", "f")
            }},
            new() { key = shape_property_key.Qw, measurementType = MeasurementType.Volume, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(Qw),
                symbol = subscripted("Q", "w")
            }},
            new() { key = shape_property_key.polar_radius_of_gyration, measurementType = MeasurementType.Length, category = category.property_torsion, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(polar_radius_of_gyration),
                symbol = subscripted("r", "o")
            }},
            new() { key = shape_property_key.flexural_constant, measurementType = MeasurementType.Dimensionless, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(flexural_constant),
                symbol = subscripted("H", "")
            }},
            new() { key = shape_property_key.tan_angle,   measurementType = MeasurementType.Dimensionless, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(tan_angle),
                symbol = subscripted("tan(α)", "")
            }},
            new() { key = shape_property_key.Qs,          measurementType = MeasurementType.Dimensionless, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(Qs),
                symbol = subscripted("Q", "s")
            }},
            new() { key = shape_property_key.inertia_ww, measurementType = MeasurementType.Inertia, category = category.property_ww, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(moment_of_inertia),
                symbol = subscripted("I", "w")
            }},
            new() { key = shape_property_key.zA, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(zA),
                symbol = subscripted("z", "A")
            }},
            new() { key = shape_property_key.zB, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(zB),
                symbol = subscripted("z", "B")
            }},
            new() { key = shape_property_key.zC, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(zC),
                symbol = subscripted("z", "C")
            }},
            new() { key = shape_property_key.wA, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(wA),
                symbol = subscripted("w", "A")
            }},
            new() { key = shape_property_key.wB, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(wB),
                symbol = subscripted("w", "B")
            }},
            new() { key = shape_property_key.wC, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(wC),
                symbol = subscripted("w", "C")
            }},
            new() { key = shape_property_key.SwA, measurementType = MeasurementType.Volume, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "wA")
            }},
            new() { key = shape_property_key.SwB, measurementType = MeasurementType.Volume, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "wB")
            }},
            new() { key = shape_property_key.SwC, measurementType = MeasurementType.Volume, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "wC")
            }},
            new() { key = shape_property_key.SzA, measurementType = MeasurementType.Volume, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "zA")
            }},
            new() { key = shape_property_key.SzB, measurementType = MeasurementType.Volume, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "zB")
            }},
            new() { key = shape_property_key.SzC, measurementType = MeasurementType.Volume, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(elastic_section_modulus),
                symbol = subscripted("S", "zC")
            }},
            new() { key = shape_property_key.effective_radius_of_gyration, measurementType = MeasurementType.Length, category = category.property, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(effective_radius_of_gyration),
                symbol = subscripted("r", "ts")
            }},
            new() { key = shape_property_key.ho, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(ho),
                symbol = subscripted("h", "o")
            }},
            new() { key = shape_property_key.perimeter_minus_flange, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(perimeter_minus_flange),
                symbol = subscripted("P", "A")
            }},
            new() { key = shape_property_key.perimeter, measurementType = MeasurementType.Length, category = category.secondary_dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(perimeter),
                symbol = subscripted("P", "B"),
                symbolOverrides = [("eu", subscripted("A", "L"))]
            }},
            new() { key = shape_property_key.painting_surface_per_unit_weight, unitType = EuAGUnits.key, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(painting_surface_per_unit_weight),
                symbol = subscripted("A", "G"),
            }},
            new() { key = shape_property_key.root_radius, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(root_radius),
                symbol = subscripted("r", "1")
            }},
            new() { key = shape_property_key.toe_radius, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(toe_radius),
                symbol = subscripted("r", "2")
            }},
            new() { key = shape_property_key.inner_corner_radius, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(inner_corner_radius),
                symbol = subscripted("R", "I")
            }},
            new() { key = shape_property_key.outer_corner_radius, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(outer_corner_radius),
                symbol = subscripted("R", "O")
            }},
            new() { key = shape_property_key.nominal_metric_thread, isString = true, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(nominal_metric_thread),
                symbol = subscripted("Ø", "")
            }},
            new() { key = shape_property_key.allowable_edge_distance_min, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(allowable_edge_distance),
                symbol = subscripted("p", "min")
            }},
            new() { key = shape_property_key.allowable_edge_distance_max, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(allowable_edge_distance),
                symbol = subscripted("p", "max")
            }},
            new() { key = shape_property_key.shear_area, measurementType = MeasurementType.Area, category = category.property, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(shear_area),
                symbol = subscripted("A", "vz")
            }},
            new() { key = shape_property_key.length_of_stiff_bearing, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(length_of_stiff_bearing),
                symbol = subscripted("s", "s")
            }},
            new() { key = shape_property_key.ys, measurementType = MeasurementType.Length, category = category.property, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(ys),
                symbol = subscripted("y", "s")
            }},
            new() { key = shape_property_key.shear_center_distance, measurementType = MeasurementType.Length, category = category.property, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(shear_center_distance),
                symbol = subscripted("y", "m")
            }},
            new() { key = shape_property_key.inner_hole_workable_gage, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(shape_property_key.inner_hole_workable_gage),
                symbol = subscripted("WG", "i")
            }},
            new() { key = shape_property_key.outer_inner_hole_bolt_spacing, measurementType = MeasurementType.Length, category = category.extra, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(shape_property_key.outer_inner_hole_bolt_spacing),
                symbol = subscripted("WG", "o")
            }},
            new() { key = shape_property_key.lip_length, measurementType = MeasurementType.Length, category = category.dimension, view = new ShapeDbPropertyRenderInfo {
                descriptions = ShapeToDescription.@default(lip_length),
                symbol = subscripted("c", "")
            }}
        ];
    }

    /// <summary>
    /// Wraps the text and subscript in a SubscriptedText, returned as StructuredText. The subscript
    /// stays a single string, so "f,det" on flange_width_detailing_value is one subscript, not two.
    /// Every call in the table passes the subscript explicitly. tan_angle passes the whole label
    /// "tan(α)" as the text.
    /// </summary>
    private static StructuredText subscripted(string text, string subscript = "") => new SubscriptedText { Text = text, Subscript = subscript };
    /// <summary>
    /// Builds a fraction whose numerator and denominator are each a SubscriptedText: the first text
    /// and subscript pair goes on top, the second below. For slenderness_ratio, ("b", "f", "2t",
    /// "f") gives b with subscript f over 2t with subscript f. For
    /// web_thickness_half_detailing_value, ("t", "w,det", "2", "") gives t with subscript w,det
    /// over 2. Argument order sets the ratio's direction, so swapping the pairs inverts the
    /// displayed fraction.
    /// </summary>
    private static StructuredText subscriptedRatio(string text1, string subscript1, string text2, string subscript2) => new SubscriptedTextRatio { Numerator = new SubscriptedText { Text = text1, Subscript = subscript1 }, Denominator = new SubscriptedText { Text = text2, Subscript = subscript2 } };
}

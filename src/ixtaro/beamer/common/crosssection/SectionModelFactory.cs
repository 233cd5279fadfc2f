/*
 * Builds a typed cross-section model from a ShapeInfo record by dispatching on its sectionType
 * string to one builder per section family. Each builder copies dimensions from the record's
 * properties and fills optional ones with fallbacks: width falls back to depth, wall thickness is
 * tried from several keys in turn, and a missing root radius is estimated as kdes minus flange or
 * leg thickness, times a factor. When the record lacks them, the corner radii of rectangular pipes
 * and the inner diameter of round pipes are derived from wall thickness. The builders share no
 * state and can be called in any order.
 */
using beamer.model.crosssection;
using beamer.model.db;
using beamer.model.shape;
using jalrofen.util.collections;
using ixtaro.numerics;
using System;

namespace ixtaro.beamer.common.crosssection
{
	internal class SectionModelFactory
	{
		public static CrossSectionModel createModel(ShapeInfo shape)
		{
			// The match is exact and case-sensitive, so any other string, including a differently
			// cased one, reaches the default branch.
			switch (shape.sectionType)
			{
				case "i_beam":
					return createIBeam(shape);

				case "c_channel":
					return createCChannel(shape);

				case "lipped_c_channel":
					return createLippedCChannel(shape);

				case "t_beam":
					return createTBeam(shape);

				case "angle":
					return createAngle(shape);

				case "lipped_angle":
					return createLippedAngle(shape);

				case "rectangular_pipe":
					return createRectangularPipe(shape);

				case "rectangular_solid":
					return createRectangularSolid(shape);

				case "round_pipe":
					return createRoundPipe(shape);

				case "round_solid":
					return createRoundSolid(shape);

				case "lipped_z":
					return createLippedZ(shape);

				// An unrecognised section type raises NotImplementedException rather than
				// returning null, so callers get either a model or an exception.
				default: // hopefully this never happens
					throw new NotImplementedException();
			}
		}

		private static IBeamCrossSection createIBeam(ShapeInfo info)
		{
			// The root-radius factor depends only on the first entry of standards: 0.75 for "us",
			// 0.64 for "ca", and 1 for any other value.
			double k; // US approximation
			switch (info.standards[0])
			{
				case "us": k = 0.75; break;
				case "ca": k = 0.64; break;
				default: k = 1; break;
			}

			// Top and bottom flanges both take Width and flange_thickness, so the section is
			// always built symmetric. A stored root_radius wins; otherwise the radius is (kdes -
			// flange thickness) * k, e.g. kdes 1.0 and flange 0.5 under "us" give 0.5 * 0.75 =
			// 0.375. When kdes is absent, the ?. makes the difference null before map is applied.
			var dims = new IBeamCrossSection()
			{
				totalHeight = new value_with_units(info.Height),
				topSectionLength = new value_with_units(info.Width),
				bottomSectionLength = new value_with_units(info.Width),
				topSectionThickness = new value_with_units(info.getValue(shape_property_key.flange_thickness)),
				bottomSectionThickness = new value_with_units(info.getValue(shape_property_key.flange_thickness)),
				middleSectionThickness = new value_with_units(info.getValue(shape_property_key.web_thickness)),

				root_radius = info.get(shape_property_key.root_radius) ??
					((info.get(shape_property_key.kdes)?.ValueInDefaultUnits - (double)info.getValue(shape_property_key.flange_thickness))
					* k).map(val => val.withUnitsOf(MeasurementType.Length)),

				toe_radius = info.get(shape_property_key.toe_radius),
				flangeSlope = (double?)info.get(shape_property_key.flange_slope)
			};
			return dims;
		}

		private static CChannelCrossSection createCChannel(ShapeInfo info)
		{
			// Unlike the I-beam, the estimated root radius uses a fixed factor of 0.2 whatever the
			// standard, e.g. kdes 1.0 and flange 0.5 give 0.1.
			var dims = new CChannelCrossSection()
			{
				totalHeight = new value_with_units(info.Height),
				topSectionLength = new value_with_units(info.Width),
				bottomSectionLength = new value_with_units(info.Width),
				topSectionThickness = new value_with_units(info.getValue(shape_property_key.flange_thickness)),
				bottomSectionThickness = new value_with_units(info.getValue(shape_property_key.flange_thickness)),
				middleSectionThickness = new value_with_units(info.getValue(shape_property_key.web_thickness)),

				root_radius = info.get(shape_property_key.root_radius) ??
					((info.get(shape_property_key.kdes)?.ValueInDefaultUnits - (double)info.getValue(shape_property_key.flange_thickness))
					* 0.2).map(val => val.withUnitsOf(MeasurementType.Length)),

				toe_radius = info.get(shape_property_key.toe_radius),
				flangeSlope = (double?)info.get(shape_property_key.flange_slope)
			};
			return dims;
		}

		private static LippedCChannelCrossSection createLippedCChannel(ShapeInfo info)
		{
			// Only height, flange width, lip length and a single thickness are set; no radii or
			// flange slope are read.
			var dims = new LippedCChannelCrossSection()
			{
				totalHeight = new value_with_units(info.Height),
				flange_width = new value_with_units(info.Width),
				lip_length = new value_with_units(info.getValue(shape_property_key.lip_length)),
				thickness = new value_with_units(info.getValue(shape_property_key.thickness))
			};
			return dims;
		}

		private static TBeamCrossSection createTBeam(ShapeInfo info)
		{
			// Same lookup as the I-beam, except that "ca" maps to 0.70 instead of 0.64.
			double k; // US approximation
			switch (info.standards[0])
			{
				case "us": k = 0.75; break;
				case "ca": k = 0.70; break;
				default: k = 1; break;
			}

			// Only one flange is set, from Width and flange_thickness, and no toe radius is read.
			var dims = new TBeamCrossSection()
			{
				totalHeight = new value_with_units(info.Height),
				topSectionLength = new value_with_units(info.Width),
				topSectionThickness = new value_with_units(info.getValue(shape_property_key.flange_thickness)),
				middleSectionThickness = new value_with_units(info.getValue(shape_property_key.web_thickness)),

				root_radius = info.get(shape_property_key.root_radius) ??
					((info.get(shape_property_key.kdes)?.ValueInDefaultUnits - (double)info.getValue(shape_property_key.flange_thickness))
					* k).map(val => val.withUnitsOf(MeasurementType.Length)),

				flangeSlope = (double?)info.get(shape_property_key.flange_slope)
			};
			return dims;
		}

		private static AngleCrossSection createAngle(ShapeInfo info)
		{
			// Without a width property the horizontal leg copies depth, giving an equal-leg angle,
			// and both legs share one thickness. The root-radius estimate is (kdes - thickness) *
			// 0.6.
			var dims = new AngleCrossSection()
			{
				horizontalLegLength = info.get(shape_property_key.width) ?? info.getValue(shape_property_key.depth),
				horizontalLegThickness = info.getValue(shape_property_key.thickness),
				verticalLegLength = info.getValue(shape_property_key.depth),
				verticalLegThickness = info.getValue(shape_property_key.thickness),

				root_radius = info.get(shape_property_key.root_radius)
					?? ((info.get(shape_property_key.kdes)?.ValueInDefaultUnits - (double)info.getValue(shape_property_key.thickness))
						* 0.6).map(val => val.withUnitsOf(MeasurementType.Length)),

				toe_radius = info.get(shape_property_key.toe_radius),
			};
			return dims;
		}

		private static LippedAngleCrossSection createLippedAngle(ShapeInfo info)
		{
			// Width and Height are assigned as they are, without the new value_with_units wrapping
			// used by the other lipped builders.
			var dims = new LippedAngleCrossSection()
			{
				horizontal_leg_length = info.Width,
				lip_length = info.getValue(shape_property_key.lip_length),
				vertical_leg_length = info.Height,
				thickness = info.getValue(shape_property_key.thickness)
			};
			return dims;
		}

		private static RectangularPipeCrossSection createRectangularPipe(ShapeInfo info)
		{
			// Wall thickness comes from the first present of wall_thickness_design,
			// wall_thickness_nominal, then thickness.
			var wt = info.get(shape_property_key.wall_thickness_design) ??
				(info.get(shape_property_key.wall_thickness_nominal) ?? info.getValue(shape_property_key.thickness));
			// Default corner radii are multiples of wall thickness: wt 0.25 gives outer 1.5 * 0.25
			// = 0.375 and inner 0.5 * 0.25 = 0.125, which are then converted to the units of
			// depth.
			double outer = 1.5 * (double)wt;
			double inner = 0.5 * (double)wt;
			var dims = new RectangularPipeCrossSection()
			{
				totalWidth = info.get(shape_property_key.width) ?? info.getValue(shape_property_key.depth),
				totalHeight = info.getValue(shape_property_key.depth),
				horizontalWallThickness = (value_with_units)wt,
				verticalWallThickness = (value_with_units)wt,

				// assuming default units will be either 'in' or 'mm'
				outer_radius = info.get(shape_property_key.outer_corner_radius) ??
					outer.withUnitsOf(MeasurementType.Length).ConvertUnits(info.getValue(shape_property_key.depth).units),

				inner_radius = info.get(shape_property_key.inner_corner_radius) ??
					inner.withUnitsOf(MeasurementType.Length).ConvertUnits(info.getValue(shape_property_key.depth).units)
			};
			return dims;
		}

		private static RectangularSolidCrossSection createRectangularSolid(ShapeInfo info)
		{
			var dims = new RectangularSolidCrossSection()
			{
				width = info.get(shape_property_key.width) ?? info.getValue(shape_property_key.depth),
				height = info.getValue(shape_property_key.depth)
			};
			return dims;
		}

		private static RoundPipeCrossSection createRoundPipe(ShapeInfo info)
		{
			var od = info.getValue(shape_property_key.depth);
			// This fallback skips wall_thickness_nominal and goes straight from the design
			// thickness to thickness.
			var wt = info.get(shape_property_key.wall_thickness_design) ?? info.getValue(shape_property_key.thickness);
			// Without a stored inner diameter, it is the outer diameter minus two walls, e.g. od
			// 10 and wt 0.5 give 9.
			var id = info.get(shape_property_key.inner_diameter) ?? new value_with_units((double)od - 2 * (double)wt, MeasurementType.Length);
			var dims = new RoundPipeCrossSection()
			{
				outerDiameter = od,
				innerDiameter = id,
			};
			return dims;
		}

		private static RoundSolidCrossSection createRoundSolid(ShapeInfo info)
		{
			var dims = new RoundSolidCrossSection()
			{
				diameter = info.getValue(shape_property_key.depth)
			};
			return dims;
		}

		private static LippedZCrossSection createLippedZ(ShapeInfo info)
		{
			var dims = new LippedZCrossSection()
			{
				depth = new value_with_units(info.Height),
				top_flange_width = new value_with_units(info.getValue(shape_property_key.flange_width)),
				bottom_flange_width = new value_with_units(info.getValue(shape_property_key.flange_width)),
				lip_length = new value_with_units(info.getValue(shape_property_key.lip_length)),
				thickness = new value_with_units(info.getValue(shape_property_key.thickness))
			};
			return dims;
		}
	}
}

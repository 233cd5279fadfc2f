/*
 * Pairs each cross-section model type with a fixed set of Binding objects. Each binding couples
 * one numeric model property, through getter and setter lambdas, with a shape_property_key label,
 * a LabelSide, a PATH_INDEX_MOVE and an integer pair, sometimes followed by two flags. Every class
 * implements ICrossSectionBindings through getBindings, which returns its readonly fields in a
 * fixed order. The bindings are built once per instance by field initializers, which run at
 * construction and so are ready before getBindings is first called. Several shapes reuse one label
 * key for two properties, and some of those duplicates are chained with _omitInSummary.
 */
using beamer.model.db;
using ixtaro.numerics;

namespace beamer.model.crosssection.binding.bindings
{
    /// <summary>
    /// Binds six CChannelCrossSection dimensions. The top and bottom flanges each get their own
    /// thickness and length binding, and both bottom ones carry _omitInSummary.
    /// </summary>
    class CChannelBindings : ICrossSectionBindings
    {
        public Binding[] getBindings()
        {
			// A new array is built on every call, but it holds the same Binding instances, so
			// anything a caller changes on an element persists for this object across calls. Top
			// thickness comes before top length here, while IBeamBindings lists them the other way
			// round.
			return new [] { TotalHeight, MiddleSectionThickness, TopSectionThickness, TopSectionLength, BottomSectionThickness, BottomSectionLength };
        }
        /// <summary>
        /// Each binding chains bind, labelAs, a side/move configure and an integer-pair configure
        /// in that order. Where _omitInSummary is used, it sits just before the integer pair.
        /// </summary>
        private readonly Binding TotalHeight = new Binding().bind<CChannelCrossSection>( model => model.totalHeight, ( model, a ) => model.totalHeight = a ).labelAs( shape_property_key.depth ).configure( LabelSide.Left, PATH_INDEX_MOVE.TO ).configure( 0, 7 );

        /// <summary>
        /// The only binding in this class using PATH_INDEX_MOVE.HORIZONTAL, and its pair is given
        /// high-to-low (7, 4).
        /// </summary>
        private readonly Binding MiddleSectionThickness =  new Binding().bind<CChannelCrossSection>( model => model.middleSectionThickness, ( model, a ) => model.middleSectionThickness = a ).labelAs( shape_property_key.web_thickness).configure( LabelSide.Bottom, PATH_INDEX_MOVE.HORIZONTAL ).configure( 7, 4 );

        private readonly Binding TopSectionThickness  = new Binding().bind<CChannelCrossSection>( model => model.topSectionThickness, ( model, a ) => model.topSectionThickness = a ).labelAs( shape_property_key.flange_thickness ).configure( LabelSide.Right, PATH_INDEX_MOVE.TO ).configure( 1, 2 );

        private readonly Binding TopSectionLength   = new Binding().bind<CChannelCrossSection>( model => model.topSectionLength, ( model, a ) => model.topSectionLength = a ).labelAs( shape_property_key.width ).configure( LabelSide.Top, PATH_INDEX_MOVE.TO ).configure( 0, 1 );

        /// <summary>
        /// Reuses the flange_thickness key already taken by TopSectionThickness, so two bindings
        /// carry the same label and only this one is marked _omitInSummary.
        /// </summary>
        private readonly Binding BottomSectionThickness  = new Binding().bind<CChannelCrossSection>( model => model.bottomSectionThickness, ( model, a ) => model.bottomSectionThickness = a ).labelAs( shape_property_key.flange_thickness ).configure( LabelSide.Right, PATH_INDEX_MOVE.TO )._omitInSummary().configure( 5, 6 );

        /// <summary>
        /// Shares the width key with TopSectionLength, and its pair (6, 7) continues from
        /// BottomSectionThickness's (5, 6).
        /// </summary>
        private readonly Binding BottomSectionLength  = new Binding().bind<CChannelCrossSection>( model => model.bottomSectionLength, ( model, a ) => model.bottomSectionLength = a ).labelAs( shape_property_key.width ).configure( LabelSide.Bottom, PATH_INDEX_MOVE.TO )._omitInSummary().configure( 6, 7 );

    }

    /// <summary>
    /// Same six properties, labels and sides as CChannelBindings, bound to IBeamCrossSection. Only
    /// the web pair differs: (4, 9) here against (7, 4) there.
    /// </summary>
    class IBeamBindings : ICrossSectionBindings
    {
        public Binding[] getBindings()
        {
			// Lists each flange's length before its thickness, which is the reverse of
			// CChannelBindings.
			return new [] { TotalHeight, MiddleSectionThickness, TopSectionLength, TopSectionThickness, BottomSectionLength, BottomSectionThickness };
        }
        private readonly Binding TotalHeight = new Binding()
			.bind<IBeamCrossSection>( model => model.totalHeight, ( model, a ) => model.totalHeight = a )
			.labelAs( shape_property_key.depth )
			.configure( LabelSide.Left, PATH_INDEX_MOVE.TO )
			.configure( 0, 7 )
		;

        /// <summary>
        /// HORIZONTAL move with the pair (4, 9). Changing it shifts only the web thickness binding,
        /// not the flange bindings.
        /// </summary>
        private readonly Binding MiddleSectionThickness = new Binding()
			.bind<IBeamCrossSection>( model => model.middleSectionThickness, ( model, a ) => model.middleSectionThickness = a )
			.labelAs( shape_property_key.web_thickness )
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.HORIZONTAL )
			.configure( 4, 9 )
		;

        private readonly Binding TopSectionLength = new Binding()
			.bind<IBeamCrossSection>( model => model.topSectionLength, ( model, a ) => model.topSectionLength = a )
			.labelAs( shape_property_key.width )
			.configure( LabelSide.Top, PATH_INDEX_MOVE.TO )
			.configure( 0, 1 )
		;

        private readonly Binding TopSectionThickness = new Binding()
			.bind<IBeamCrossSection>( model => model.topSectionThickness, ( model, a ) => model.topSectionThickness = a )
			.labelAs( shape_property_key.flange_thickness )
			.configure( LabelSide.Right, PATH_INDEX_MOVE.TO )
			.configure( 1, 2 )
		;

        /// <summary>
        /// Duplicate width label, so this binding is marked _omitInSummary like its CChannel
        /// counterpart, with the same pair (6, 7).
        /// </summary>
        private readonly Binding BottomSectionLength = new Binding()
			.bind<IBeamCrossSection>( model => model.bottomSectionLength, ( model, a ) => model.bottomSectionLength = a )
			.labelAs( shape_property_key.width )
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.TO )
			._omitInSummary()
			.configure( 6, 7 )
		;

        private readonly Binding BottomSectionThickness = new Binding()
			.bind<IBeamCrossSection>( model => model.bottomSectionThickness, ( model, a ) => model.bottomSectionThickness = a )
			.labelAs( shape_property_key.flange_thickness )
			.configure( LabelSide.Right, PATH_INDEX_MOVE.TO )
			._omitInSummary()
			.configure( 5, 6 )
		;
    }

    /// <summary>
    /// Four LippedAngleCrossSection bindings. The fields short_leg_length and long_leg_length bind
    /// horizontal_leg_length and vertical_leg_length, so renaming a model property means editing
    /// the lambdas rather than the field names.
    /// </summary>
    class LippedAngleBindings : ICrossSectionBindings
    {
        public Binding[] getBindings()
        {
			// No label key repeats here, so no binding needs _omitInSummary.
			return new [] { short_leg_length, lip_length, long_leg_length, thickness };
        }

        private readonly Binding short_leg_length = new Binding()
			.bind<LippedAngleCrossSection>( model => model.horizontal_leg_length, ( model, a ) => model.horizontal_leg_length = a )
			.labelAs( shape_property_key.width )
			.configure( LabelSide.Top, PATH_INDEX_MOVE.TO )
			.configure( 0, 1 )
		;

        private readonly Binding lip_length = new Binding()
			.bind<LippedAngleCrossSection>( model => model.lip_length, ( model, a ) => model.lip_length = a )
			.labelAs( shape_property_key.lip_length )
			.configure( LabelSide.Right, PATH_INDEX_MOVE.TO )
			.configure( 1, 2 )
		;

        /// <summary>
        /// Shares index 0 with short_leg_length but ends at 9, the same index thickness uses.
        /// </summary>
        private readonly Binding long_leg_length = new Binding()
			.bind<LippedAngleCrossSection>( model => model.vertical_leg_length, ( model, a ) => model.vertical_leg_length = a )
			.labelAs( shape_property_key.depth )
			.configure( LabelSide.Left, PATH_INDEX_MOVE.TO )
			.configure( 0, 9 )
		;

        private readonly Binding thickness = new Binding()
			.bind<LippedAngleCrossSection>( model => model.thickness, ( model, a ) => model.thickness = a )
			.labelAs( shape_property_key.thickness )
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.TO )
			.configure( 6, 9 )
		;
    }

    /// <summary>
    /// Four LippedCChannelCrossSection bindings. One thickness property stands for the whole
    /// section instead of separate web and flange values.
    /// </summary>
    class LippedCChannelBindings : ICrossSectionBindings
    {
        public Binding[] getBindings()
        {
			return new[] { depth, thickness, flange_width, lip_length };
        }

        private readonly Binding depth = new Binding()
			.bind<LippedCChannelCrossSection>( model => model.totalHeight, ( model, a ) => model.totalHeight = a )
			.labelAs( shape_property_key.depth )
			.configure( LabelSide.Left, PATH_INDEX_MOVE.TO )
			.configure( 0, 11 )
		;

        /// <summary>
        /// labelAs gets two keys, web_thickness and thickness, for this single property. The pair
        /// is descending (11, 6) with a HORIZONTAL move.
        /// </summary>
        private readonly Binding thickness = new Binding()
			.bind<LippedCChannelCrossSection>( model => model.thickness, ( model, a ) => model.thickness = a )
			.labelAs( shape_property_key.web_thickness, shape_property_key.thickness )
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.HORIZONTAL )
			.configure( 11, 6 )
		;

        private readonly Binding flange_width = new Binding()
			.bind<LippedCChannelCrossSection>( model => model.flange_width, ( model, a ) => model.flange_width = a )
			.labelAs( shape_property_key.width )
			.configure( LabelSide.Top, PATH_INDEX_MOVE.TO )
			.configure( 0, 1 )
		;

        private readonly Binding lip_length = new Binding()
			.bind<LippedCChannelCrossSection>( model => model.lip_length, ( model, a ) => model.lip_length = a )
			.labelAs( shape_property_key.lip_length )
			.configure( LabelSide.Right, PATH_INDEX_MOVE.TO )
			.configure( 1, 2 )
		;
    }

    /// <summary>
    /// Five LippedZCrossSection bindings. Depth is bound to the model's depth property rather than
    /// a totalHeight.
    /// </summary>
    class LippedZBindings : ICrossSectionBindings
    {
        public Binding[] getBindings()
        {
			return new[] { depth, thickness, top_flange_width, bottom_flange_width, lip_length };
        }

        private readonly Binding depth = new Binding()
			.bind<LippedZCrossSection>( model => model.depth, ( model, a ) => model.depth = a )
			.labelAs( shape_property_key.depth )
			.configure( LabelSide.Left, PATH_INDEX_MOVE.TO )
			.configure( 0, 7 )
		;

        /// <summary>
        /// Uses the same (11, 6) pair and HORIZONTAL move as LippedCChannelBindings' thickness, but
        /// with only the thickness key.
        /// </summary>
        private readonly Binding thickness = new Binding()
			.bind<LippedZCrossSection>( model => model.thickness, ( model, a ) => model.thickness = a )
			.labelAs( shape_property_key.thickness )
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.HORIZONTAL )
			.configure( 11, 6 )
		;

        private readonly Binding top_flange_width = new Binding()
			.bind<LippedZCrossSection>( model => model.top_flange_width, ( model, a ) => model.top_flange_width = a )
			.labelAs( shape_property_key.flange_width )
			.configure( LabelSide.Top, PATH_INDEX_MOVE.TO )
			.configure( 0, 1 )
		;

        /// <summary>
        /// Shares the flange_width key with top_flange_width, yet unlike the duplicate bottom
        /// bindings in CChannelBindings and IBeamBindings it has no _omitInSummary, so both appear.
        /// </summary>
        private readonly Binding bottom_flange_width = new Binding()
			.bind<LippedZCrossSection>( model => model.bottom_flange_width, ( model, a ) => model.bottom_flange_width = a )
			.labelAs( shape_property_key.flange_width )
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.TO )
			.configure( 6, 7 )
		;

        private readonly Binding lip_length = new Binding()
			.bind<LippedZCrossSection>( model => model.lip_length, ( model, a ) => model.lip_length = a )
			.labelAs( shape_property_key.lip_length )
			.configure( LabelSide.Right, PATH_INDEX_MOVE.TO )
			.configure( 1, 2 )
		;
    }

    /// <summary>
    /// Four RectangularPipeCrossSection bindings. Height and width are outer dimensions, and each
    /// wall direction has its own thickness.
    /// </summary>
    class RectangularPipeBindings : ICrossSectionBindings
    {
        public Binding[] getBindings()
        {
			return new [] { TotalHeight, TotalWidth, VerticalWallThickness, HorizontalWallThickness };
        }
        private readonly Binding TotalHeight = new Binding()
			.bind<RectangularPipeCrossSection>( model => model.totalHeight, ( model, a ) => model.totalHeight = a )
			.labelAs( shape_property_key.depth)
			.configure( LabelSide.Left, PATH_INDEX_MOVE.TO )
			.configure( 0, 3 )
		;

        private readonly Binding TotalWidth = new Binding()
			.bind<RectangularPipeCrossSection>( model => model.totalWidth, ( model, a ) => model.totalWidth = a )
			.labelAs( shape_property_key.width )
			.configure( LabelSide.Top, PATH_INDEX_MOVE.TO )
			.configure( 0, 1 )
		;

        /// <summary>
        /// Uses the four-argument configure: the pair (2, 2) followed by false and true.
        /// </summary>
        private readonly Binding VerticalWallThickness = new Binding()
			.bind<RectangularPipeCrossSection>( model => model.verticalWallThickness, ( model, a ) => model.verticalWallThickness = a )
			.labelAs( shape_property_key.wall_thickness_design )
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.TO )
			.configure( 2, 2, false, true )
		;

		/// <summary>
		/// Identical pair and flags to VerticalWallThickness and the same wall_thickness_design
		/// key. It differs only in side (Right) and in carrying _omitInSummary.
		/// </summary>
		private readonly Binding HorizontalWallThickness = new Binding()
			.bind<RectangularPipeCrossSection>( model => model.horizontalWallThickness, ( model, a ) => model.horizontalWallThickness = a )
			.labelAs( shape_property_key.wall_thickness_design )
			.configure( LabelSide.Right, PATH_INDEX_MOVE.TO )
			._omitInSummary()
			.configure( 2, 2, false, true )
		;
	}

	/// <summary>
	/// Two bindings. Height sits on the Right side, as TBeamBindings' height does, instead of the
	/// Left used by most shapes.
	/// </summary>
	class RectangularSolidBindings : ICrossSectionBindings
    {
        public Binding[] getBindings()
        {
			return new [] { TotalHeight, TotalWidth };
        }
        private readonly Binding TotalHeight = new Binding()
			.bind<RectangularSolidCrossSection>( model => model.height, ( model, a ) => model.height = a )
			.labelAs( shape_property_key.depth)
			.configure( LabelSide.Right, PATH_INDEX_MOVE.TO )
			.configure( 1, 2 )
		;

        private readonly Binding TotalWidth = new Binding()
			.bind<RectangularSolidCrossSection>( model => model.width, ( model, a ) => model.width = a )
			.labelAs( shape_property_key.width )
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.TO )
			.configure( 2, 3 )
		;
	}

	/// <summary>
	/// Both diameters use the pair (0, 1). The outer one is labelled depth.
	/// </summary>
	class RoundPipeBindings : ICrossSectionBindings
    {
        public Binding[] getBindings()
        {
			return new [] { OuterDiameter, InnerDiameter };
        }
        private readonly Binding OuterDiameter = new Binding()
			.bind<RoundPipeCrossSection>( model => model.outerDiameter, ( model, a ) => model.outerDiameter = a )
			.labelAs( shape_property_key.depth)
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.TO )
			.configure( 0, 1 )
		;

        /// <summary>
        /// Differs from OuterDiameter by the Top side, the inner_diameter key and the flags true,
        /// true.
        /// </summary>
        private readonly Binding InnerDiameter = new Binding()
			.bind<RoundPipeCrossSection>( model => model.innerDiameter, ( model, a ) => model.innerDiameter = a )
			.labelAs( shape_property_key.inner_diameter )
			.configure( LabelSide.Top, PATH_INDEX_MOVE.TO )
			.configure( 0, 1, true, true )
		;
    }

    /// <summary>
    /// One binding, so getBindings always returns a single-element array.
    /// </summary>
    class RoundSolidBindings : ICrossSectionBindings
    {
        public Binding[] getBindings()
        {
			return new [] { Diameter };
        }
        private readonly Binding Diameter = new Binding()
			.bind<RoundSolidCrossSection>( model => model.diameter, ( model, a ) => model.diameter = a )
			.labelAs( shape_property_key.depth)
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.TO )
			.configure( 0, 1 )
		;
    }

	/// <summary>
	/// Four TBeamCrossSection bindings with no bottom flange. Height goes on the Right at (1, 4),
	/// and flange thickness on the Left at (0, 7).
	/// </summary>
	class TBeamBindings : ICrossSectionBindings
	{
		public Binding[] getBindings()
		{
			return new[] { TotalHeight, MiddleSectionThickness, TopSectionLength, TopSectionThickness };
		}

		private readonly Binding TotalHeight = new Binding()
			.bind<TBeamCrossSection>( model => model.totalHeight, ( model, a ) => model.totalHeight = a )
			.labelAs( shape_property_key.depth )
			.configure( LabelSide.Right, PATH_INDEX_MOVE.TO )
			.configure( 1, 4 )
		;

		private readonly Binding MiddleSectionThickness = new Binding()
			.bind<TBeamCrossSection>( model => model.middleSectionThickness, ( model, a ) => model.middleSectionThickness = a )
			.labelAs( shape_property_key.web_thickness )
			.configure( LabelSide.Bottom, PATH_INDEX_MOVE.TO )
			.configure( 4, 5 )
		;

		private readonly Binding TopSectionLength = new Binding()
			.bind<TBeamCrossSection>( model => model.topSectionLength, ( model, a ) => model.topSectionLength = a )
			.labelAs( shape_property_key.width )
			.configure( LabelSide.Top, PATH_INDEX_MOVE.TO )
			.configure( 0, 1 )
		;

		/// <summary>
		/// Reuses the pair (0, 7) that other shapes give to their total height.
		/// </summary>
		private readonly Binding TopSectionThickness = new Binding()
			.bind<TBeamCrossSection>( model => model.topSectionThickness, ( model, a ) => model.topSectionThickness = a )
			.labelAs( shape_property_key.flange_thickness )
			.configure( LabelSide.Left, PATH_INDEX_MOVE.TO )
			.configure( 0, 7 )
		;
	}



}

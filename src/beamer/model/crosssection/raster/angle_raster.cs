/*
 * Produces two forms of an angle cross-section's outline: a straight-edged description path
 * through its corners, and a rasterized contour that rounds the toe and root corners using the
 * optional radii. getPath builds one closed contour from straight segments and arc pieces, then
 * hands it to RasterizeUtils.wrap together with the description path.
 */
using ixtaro.numerics;
using beamer.crosssection;
using beamer.model.render;
using System;
using jalrofen.vectors;
using jalrofen.drawing;
using jalrofen.util.collections;

namespace beamer.model.crosssection.raster
{
	class AngleRaster : CrossSectionRaster<AngleCrossSection>
	{
		/// <summary>
		/// With leg lengths 100 and 80 and thicknesses 10 and 8, the points are (0,0), (100,0),
		/// (100,10), (8,10), (8,80), (0,80), (0,0).
		/// </summary>
		protected override point[][] getDescriptionPath( AngleCrossSection model )
		{
			var s0 = new point( 0, 0 );
			var s1 = new point( model.horizontalLegLength, 0 );
			var s2 = new point( model.horizontalLegLength, model.horizontalLegThickness );
			var s3 = new point( model.verticalLegThickness, model.horizontalLegThickness );
			var s4 = new point( model.verticalLegThickness, model.verticalLegLength );
			var s5 = new point( 0, model.verticalLegLength );
			// Repeats the start point so the single polyline is closed.
			var s6 = s0;
	    	return new [] { new [] {s0, s1, s2, s3, s4, s5, s6} };
		}

		protected override rasterized_path[] getPath( AngleCrossSection model, RasterQuality quality )
		{
			var l  = model.horizontalLegLength;
			var ht = model.horizontalLegThickness;
			var lv = model.verticalLegLength;
			var vt = model.verticalLegThickness;
			// A null radius becomes 0. Radii are converted with ValueInDefaultUnits, while leg
			// dimensions are used as stored.
			var ra = model.root_radius  != null ? model.root_radius.Value.ValueInDefaultUnits  : 0;
			var ta = model.toe_radius != null ? model.toe_radius.Value.ValueInDefaultUnits : 0;

			// Five pieces are flattened into one contour. When both radii are 0, the points passed
			// to the arc calls reduce to the corners (l,ht), (vt,ht) and (vt,lv).
			var contours =  new[] {
				new point[][] {
					new point[] {(0,0), (l,0)},
					PathUtils.clockwise( (l-ta,ht-ta), (ta,0), 0, Math.PI/2, quality ),
					PathUtils.counter_clockwise( (vt+ra, ht+ra, 0), ra * new Vector( 0, -1 ), 0, Math.PI/2, quality ),
					PathUtils.clockwise( (vt-ta,lv-ta), (ta,0), 0, Math.PI/2, quality ),
			  		new point[] { (0,lv), (0, 0) }
				}.flatMap<point>().toArray()
			};
			return RasterizeUtils.wrap( in contours, getDescriptionPath( model ) );
					
		}
	}
}

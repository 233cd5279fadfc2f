/*
 * Builds the sprite and layout options for drawing a beam in side orthographic view. The style
 * starts from the material's render hint and is blended with the stylesheet's whitening colour
 * when one is set. The stylesheet's override, when present, replaces that style, and the result is
 * blended and set to the finest pens. The cross-section rotation and the low-poly rasters go on
 * the sprite, while the layout takes the beam's screen left edge, width and centre line plus the
 * bending curve. Both are returned together as a tuple.
 */
using System;
using beamer.common.render;
using beamer.model.material;
using beamer.model.render;
using beamer.view.drawing;
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.model.design;

namespace ixsavo.view.beam
{
	static class BeamSpriteService
	{
		public static (BeamSprite sprite, SectionLayoutOptions layout) createBeamSprite(
				double screenLeft, double screenWidth, double screenCenterY,
				IBeamSetupModel model,
				beam_view_stylesheet stylesheet,
				(rasterized_path[] rasters, (point, point)[] holeOutlines)? lowPolyCrossSection,
				Vector maybeBendingCurve)
		{
			var beamStyle = MaterialRenderUtils.createForMaterial( model.material.renderHint );
			beamStyle = stylesheet.whitening is { } it
					? SectionStylesheetUtils.blendWithColor( beamStyle, it, SectionStylesheetUtils.blendRef )
					: beamStyle;

			// A non-null styleOverride replaces the material-derived style, so any whitening
			// applied above has no effect in that case.
			var stylesheet2 = stylesheet.styleOverride ?? beamStyle;
			var sheet = SectionStylesheetUtils.blendStylesheet( stylesheet2 );
			sheet.crossSectionlessBeamLine = stylesheet.crossSectionlessBeam;
			sheet.crossSectionlessDeflectionLine = stylesheet.deflectionLine;

			// A missing cross-section reference counts as zero rotation. The angle is rounded to
			// whole degrees, so 89.6 becomes 90.
			var crossSection = (int) Math.Round( model.crossSection.reference?.rotation ?? 0 );

			var sprite = new BeamSprite
			             {
					             degreesClockwise = crossSection,
					             rasterized = lowPolyCrossSection,
					             stylesheet = sheet.usingFinestPens(),
					             drawCenterline = true,
			             };
			var layout = new SectionLayoutOptions();
			layout.sideOrthoView();
			layout.screenBeamLeft = screenLeft;
			layout.screenBeamCenterY = screenCenterY;
			layout.screenBeamWidth = screenWidth;
			layout.maybeBendingCurve = maybeBendingCurve;
			return (sprite, layout);
		}
	}
}

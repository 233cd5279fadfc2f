/*
 * Draws a connection marker near endpoint a of a member running from a to b. A hinge is a round
 * plate with one central bolt; otherwise it is a rounded square with four bolts. The marker sits a
 * short way along the member from a and is rotated to follow it. Its size comes from fixed world
 * lengths via SupportRender.calculateSize, each capped by a fraction of the member's screen
 * length, so short members get smaller markers.
 */
namespace frame.view.editor.render
{
	using System;
	using beamer.view.drawing;
	using beamer.common.render;
	using jalrofen.drawing;
	using jalrofen.vectors;
	using jalrofen.app;
	using jalrofen.core.config;
	using jalrofen.utils;
	using ixsavo.view.beam;
	using frame.view.editor.view;
	using frame.model.file;
	using ixsavo.view.client.dao;
	using ixsavo.view.min;
	using frame.model.api;
	using jalrofen.util.collections;
	using ixsavo.view.app;
	using jalrofen.view;
	using System.Linq;
	using jalrofen.config;
	using QuantityDisplayAndUnits = System.ValueTuple<string, string?>;

	internal static class HingeRender
	{
		/// <summary>
		/// The meter constants are world-size targets for the plate radius and its distance from a.
		/// The Ratio constants cap each as a fraction of the member's length.
		/// </summary>
		public const double radiusMeters= 0.1;
		public const double maxRadiusRatio= 0.15;
		public const double offsetMeters= 0.2;
		public const double maxOffsetRatio= 0.3;

		public static void drawHingeAtEndpoint(IGraphics g, Vector a, Vector b, bool isHinge, bool isHingePreselected, bool isNodeSelected, Matrix worldToScreen) {

			var hingePlateColor= isHingePreselected ? FrameStyles.hingePreselectedColor : isNodeSelected ? FrameStyles.hingeSelectedColor : FrameStyles.hingePlateColor;
			var hingeBoltColor= FrameStyles.hingeBoltColor;
			var hingePlateOutlineColor = isHingePreselected
					? (color?)FrameStyles.hingePreselectedColor
					: isNodeSelected
					? (color?)FrameStyles.hingeSelectedOutlineColor
					: (color?)FrameStyles.hingePlateOutlineColor
			;

			var hingeMemberVector = b - a;
			// A zero-length member has no direction, so Vector.dim2 is used instead of normalizing
			// a zero vector. The ratio caps then shrink radius and offset toward 0.
			var hingeMemberUnitVector = hingeMemberVector.Magnitude > 0 ? hingeMemberVector.Unit : Vector.dim2;
			// Example: if calculateSize gives 40 and the member is 200 long, the radius is min(40,
			// 0.15 × 200 = 30) = 30, and boltSize is 6.
			var radius = Math.Min(
				SupportRender.calculateSize(radiusMeters, worldToScreen),
				maxRadiusRatio * hingeMemberVector.Magnitude
			);
			var offset = Math.Min(
				SupportRender.calculateSize(offsetMeters, worldToScreen),
				maxOffsetRatio * hingeMemberVector.Magnitude
			);
			var boltSize = radius / 5;

			var hingePt= offset * hingeMemberUnitVector + a;

			g.StoreTransform();
			g.TranslateTransform(hingePt.X, hingePt.Y);
			// The rotation is applied about hingePt, so the square's sides and its bolt pattern
			// follow the member direction.
			g.RotateTransform(hingeMemberUnitVector.Angle);
			g.TranslateTransform(-hingePt.X, -hingePt.Y);

			// For the square plate, the four bolts sit half the plate radius out along each
			// rotated axis, inside the plate's corners.
			var k = 0.5 * radius;

			if (isHinge) {
				g.FillEllipse(hingePlateColor.asBrush(), rectangle.around(hingePt, radius));
				// The outline is drawn only when the nullable color has a value. Every branch
				// above supplies one.
				hingePlateOutlineColor.forEach(color => 
					g.DrawEllipse(color.asPen(), rectangle.around(hingePt, radius))
				);
				g.FillEllipse(hingeBoltColor.asBrush(), rectangle.around(hingePt, boltSize));
			}
			else {
				g.FillRoundedRectangle(hingePlateColor.asBrush(), rectangle.around(hingePt, radius), boltSize);
				hingePlateOutlineColor.forEach(color =>
					g.DrawRoundedRectangle(color.asPen(), rectangle.around(hingePt, radius), boltSize)
				);
				g.FillEllipse(hingeBoltColor.asBrush(), rectangle.around(hingePt + (-k, -k), boltSize));
				g.FillEllipse(hingeBoltColor.asBrush(), rectangle.around(hingePt + (-k, +k), boltSize));
				g.FillEllipse(hingeBoltColor.asBrush(), rectangle.around(hingePt + (+k, -k), boltSize));
				g.FillEllipse(hingeBoltColor.asBrush(), rectangle.around(hingePt + (+k, +k), boltSize));
			}

			g.ResetTransform();
		}
	}
}

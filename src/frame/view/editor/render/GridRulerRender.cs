/*
 * Draws a faint crosshair through a screen point and labels that point's world coordinates at the
 * right edge (y) and the bottom edge (x) of the screen rectangle. It reuses GridRender's padding
 * and font, so these labels line up with the grid's own ruler labels. drawLabelsOnRulers calls
 * getDisplayStrings once per axis. That helper formats the coordinate in the user's length units
 * and, only when the text differs, in the value's own units as well.
 */
namespace frame.view.editor.render
{
	using System;
	using beamer.view.drawing;
	using jalrofen.drawing;
	using jalrofen.vectors;
	using jalrofen.utils;
	using jalrofen.app;
	using ixtaro.numerics;
	using frame.model.file;
	using jalrofen.view;
	using QuantityDisplayAndUnits = System.ValueTuple<string, string?>;
	using jalrofen.config;

	static class GridRulerRender
	{

		public static void drawLabelsOnRulers(IGraphics g, rectangle screenRectangle, vector_with_units world, number_display_formatting format, LightweightUserUnitsFacade units, color foreground, Vector screenLocation, Padding safeInsets) {
			var screenPad = GridRender.screenPadding;

			// The crosshair uses the foreground color at 0.3 alpha, so it stays fainter than the
			// full-strength label text drawn after it.
			color c = foreground.withAlpha(0.3);
			g.DrawLine(c.asPen(), screenRectangle.Left, screenLocation.Y, screenRectangle.Right, screenLocation.Y);
			g.DrawLine(c.asPen(), screenLocation.X, screenRectangle.Top, screenLocation.X, screenRectangle.Bottom);

			// y
			var yDisplayStrings = getDisplayStrings(world.y, format, units);
			// When a second string comes back, the value's own units go in parentheses before the
			// user-units text. The string is right-aligned at the screen edge, at the point's
			// height.
			g.DrawBottomRightAlignedString(
				yDisplayStrings.Item2 == null ? yDisplayStrings.Item1 : $"({yDisplayStrings.Item2}) {yDisplayStrings.Item1}",
				GridRender.gridFont,
				foreground.asBrush(),
				screenRectangle.Right - screenPad, screenLocation.Y);

			// x
			var xDisplayStrings = getDisplayStrings(world.x, format, units);
			var px = screenLocation.X;
			var py = screenRectangle.Bottom - screenPad - safeInsets.bottom;

			// Translating to (px, py), rotating and translating back turns the label a quarter
			// turn about its own anchor instead of the screen origin. The anchor is raised by the
			// bottom safe inset.
			g.StoreTransform();
			g.TranslateTransform(px, py);
			g.RotateTransform(-Math.PI / 2);
			g.TranslateTransform(-px, -py);
			g.DrawString(
				xDisplayStrings.Item2 == null ? xDisplayStrings.Item1 : $"{xDisplayStrings.Item1} ({xDisplayStrings.Item2})",
				GridRender.gridFont,
				foreground.asBrush(),
				px, py);
			g.ResetTransform();
			
		}

		private static QuantityDisplayAndUnits getDisplayStrings(value_with_units val, number_display_formatting format, LightweightUserUnitsFacade units) {
			var yDisplayInCurrentUnits = DisplayUtils.compactValueInValueUnits(val, format, abbreviated: false, includeUnits: true, trimZeroMantissa: true);
			var yDisplayInUserUnits = DisplayUtils.compactValueInValueUnits(val.losslessConvertToUserUnits("length", units), format, abbreviated: false, includeUnits: true, trimZeroMantissa: true);
			// The user-units text always comes first. The second item is null when both formats
			// give identical text, and callers then show only one string.
			return (yDisplayInUserUnits != yDisplayInCurrentUnits) ? (yDisplayInUserUnits, yDisplayInCurrentUnits) : (yDisplayInUserUnits, null);
		}

	}

}

namespace frame.view.editor.render
{
	using System;
	using beamer.view.drawing;
	using jalrofen.drawing;
	using jalrofen.utils;
	using jalrofen.util.collections;
	using jalrofen.vectors;
	using ixsavo.view.min;
	using ixsavo.view.client.dao;
	using ixsavo.view.beam;
	using jalrofen.app;
	using ixtaro.strings;
	using frame.model.api;
	using frame.model.file;
	using ixsavo.model.calculation;
	using jalrofen.apps.nls;
	using ixsavo.view.app;
	using jalrofen.view;
	using ixtaro.numerics;

	using QuantityDisplayAndUnits = System.ValueTuple<string, string?>;
	using jalrofen.config;
	using static ixsavo.view.beam.controller.GridClampHelper;
	using ixsavo.view.min.labels;

	/// <summary>
	/// Lines and labels both come from calculateGridLayout, so each label lands on its own
	/// gridline.
	/// </summary>
	internal static class GridRender
	{
		const int increments = 5;
		const int smallGridIncrements = 10;

		public static double screenPadding => Presentation.Current.MarginThird;
		public static jalrofen.drawing.Font gridFont => Presentation.Current.SmallFont;

		/// <summary>
		/// gridX and gridY are (first index, last index, screen spacing). Line i sits at i ×
		/// spacing from the returned screen point, which Vector.dim2 maps to.
		/// </summary>
		private static Vector calculateGridLayout (
			FrameViewModel model,
			Matrix worldToScreen,
			rectangle screen,
			out double worldIncrement,
			out (long, long, double) gridX,
			out (long, long, double) gridY,
			out ixtaro.numerics.unit_info lengthUnits,
			out double worldIncrementUserUnits
		) {
			var worldOrigin= Vector.dim2 * worldToScreen;
			var screenToWorld= worldToScreen.Inverse;
			var screenDims= screen.Dimensions;
			var worldTL= Vector.dim2 * screenToWorld;
			var worldBR= screenDims * screenToWorld;

			var uu = new LightweightUserUnitsFacade(model.frame.format.units);

			lengthUnits = uu.tryGetSettings("length")!.Value;

			// pick a gridline spacing of about a fifth of the visible diagonal, rounded to a power of ten in the user's length units
			var logOfIncrement = Math.Log(
				(worldTL - worldBR)._2d.Abs.Magnitude
				.withDisplayUnitsOf(lengthUnits).ValueInUserUnits / increments, 10);
			// The spacing is always a power of ten in user units. Example: a 23 m diagonal gives
			// 23 / 5 = 4.6, log10 ≈ 0.66, which rounds to 1, so the spacing is 10 m. A 2 m
			// diagonal gives 0.4, log10 ≈ −0.40, which rounds to 0, so the spacing is 1 m.
			worldIncrementUserUnits = Math.Pow(10, Math.Round(logOfIncrement));
			// Screen maths uses default units. The user-unit value is returned for display.
			worldIncrement = worldIncrementUserUnits.withUnitsOf(lengthUnits).ValueInDefaultUnits;

			// find the index values for the leftmost and rightmost vertical gridlines, and for the top and bottom horizontal gridlines
			// each of these will just equal the total size of the dimensions in question divided by the world increment,
			// which we just calculated (with some clamping to avoid infinite loops)
			gridX= calculateGridSpacing(
				lowCoordinateBoundary: 0,
				screenDimension: screenDims.X,
				lowWorldCoordinate: worldTL.X,
				highWorldCoordinate: worldBR.X,
				worldIncrement
			);
			// The bounds are swapped because screen y grows downward while world y grows upward.
			gridY= calculateGridSpacing(
				lowCoordinateBoundary: 0,
				screenDimension: screenDims.Y,
				lowWorldCoordinate: worldBR.Y, // flip y axis when calculating spacing
				highWorldCoordinate: worldTL.Y,
				worldIncrement
			);

			return worldOrigin;
		}

		public static double drawGrid (
			IGraphics g,
			FrameViewModel model,
			Matrix worldToScreen,
			rectangle screen,
			color gridColor
		) {
			var worldOrigin= calculateGridLayout(model, worldToScreen, screen, out var worldIncrement, out var gridX, out var gridY, out var _, out var worldIncrementUserUnits);

			var axisPen = new Pen { Color= gridColor, Width= 2 };
			var gridPen = new Pen { Color= gridColor, Width= 0.5 };
			var gridPenSmall= new Pen { Color= gridColor.modulateAlpha(0.5), Width= 0.5 };

			// vertical lines, right from origin
			for (var i= gridX.Item1; i <= gridX.Item2 + 1; i++) {
				var screenX= i * gridX.Item3 + worldOrigin.X;
				if (screenX > screen.Left && screenX < screen.Right) {
					g.DrawLine(gridPen, screenX, screen.Top, screenX, screen.Bottom);
				}
				// there are 9 lines in the space between i and i+1
				for (int j= 1; j < smallGridIncrements; j++) {
					var offsetScreenX= (i+1) * gridX.Item3 + worldOrigin.X;
					// Example: with gridlines 100 px apart, minor lines fall at 10, 20, … 90 px
					// past line i.
					var smallScreenX= MathUtils.interpolate(j / 10.0, screenX, offsetScreenX);
					if (smallScreenX > screen.Left && smallScreenX < screen.Right) {
						g.DrawLine(gridPenSmall, smallScreenX, screen.Top, smallScreenX, screen.Bottom);
					}
				}
			}

			// horizontal lines, down from origin
			for (var i= gridY.Item1; i <= gridY.Item2; i++) {
				// The index is negated because world y points up the screen.
				var screenY= -i * gridY.Item3 + worldOrigin.Y;
				if (screenY > screen.Top && screenY < screen.Bottom) {
					g.DrawLine(gridPen, screen.Left, screenY, screen.Right, screenY);
				}
				// there are 9 lines in the space between i and i+1
				for (int j= 1; j < smallGridIncrements; j++) {
					var offsetScreenY= -(i+1) * gridY.Item3 + worldOrigin.Y;
					var smallScreenY= MathUtils.interpolate(j / 10.0, screenY, offsetScreenY);
					if (smallScreenY > screen.Top && smallScreenY < screen.Bottom) {
						g.DrawLine(gridPenSmall, screen.Left, smallScreenY, screen.Right, smallScreenY);
					}
				}
			}

			// x- and y-axis
			g.DrawLine(axisPen, screen.Left, worldOrigin.Y, screen.Right, worldOrigin.Y);
			g.DrawLine(axisPen, worldOrigin.X, screen.Top, worldOrigin.X, screen.Bottom);

			return worldIncrementUserUnits;
		}

		public static void drawGridLabels(
			IGraphics g,
			FrameViewModel model,
			Matrix worldToScreen,
			rectangle screen,
			color gridTextColor,
			Padding safeInsets
		) {
			var worldOrigin= calculateGridLayout(model, worldToScreen, screen, out var worldIncrement, out var gridX, out var gridY, out var lengthUnits, out var _);

			// Math.Log is the natural log here, and the floor is 4 significant figures. Example:
			// an increment of 0.001 gives ln ≈ −6.9, floor −7, so 7 figures.
			var sigFigs= (int)Math.Max(4, -Math.Floor(Math.Log(worldIncrement)));

			var formatting= new number_display_formatting {
				significantFigures= sigFigs,
				type= model.frame.format.notation,
			};

			string getRulerLabel(long i) => 
				DisplayUtils.compactValueInValueUnits(
					(i * worldIncrement).withDisplayUnitsOf(lengthUnits),
					formatting,
					abbreviated: false,
					includeUnits: false,
					trimZeroMantissa: true
				);

			// Labels the n-th tenth past line i. Example: i = 3, n = 5 gives 3.5 increments.
			string getRulerLabelSmall(long i, long n) => 
				DisplayUtils.compactValueInValueUnits(
					((i + n/10.0) * worldIncrement).withDisplayUnitsOf(lengthUnits),
					formatting,
					abbreviated: false,
					includeUnits: false,
					trimZeroMantissa: true
				);

			// vertical lines, right from origin
			var screenPad= screenPadding;
			var font= gridFont;

			for (var i= gridX.Item1; i <= gridX.Item2; i++) {
				var screenX= i * gridX.Item3 + worldOrigin.X;
				// Labels stay at least a row height from the right edge, which keeps them clear of
				// the y ruler labels aligned there.
				if (screenX >= screen.Left && screenX <= screen.Right - Presentation.Current.RowHeight) {
					var px= screenX;
					var py= screen.Bottom - screenPad - safeInsets.bottom;

					// The text is rotated −90° about its anchor so it reads bottom to top.
					// ResetTransform must follow, or later drawing inherits the rotation.
					g.StoreTransform();
					g.TranslateTransform(px, py);
					g.RotateTransform(-Math.PI / 2);
					g.TranslateTransform(-px, -py);
					g.DrawString(getRulerLabel(i), font, gridTextColor.asBrush(), px, py);
					g.ResetTransform();
				}

				// there can be up to 9 unnumbered lines in the space between i and i+1
				var jInc= getJInc(gridX.Item3);
				for (int j= jInc; j < smallGridIncrements; j+= jInc) {
					var offsetScreenX= (i+1) * gridX.Item3 + worldOrigin.X;
					var smallScreenX= MathUtils.interpolate(j / 10.0, screenX, offsetScreenX);
					if (smallScreenX > screen.Left && smallScreenX < screen.Right - Presentation.Current.RowHeight) {
						var px= smallScreenX;
						var py= screen.Bottom - screenPad - safeInsets.bottom;

						g.StoreTransform();
						g.TranslateTransform(px, py);
						g.RotateTransform(-Math.PI / 2);
						g.TranslateTransform(-px, -py);
						g.DrawString(getRulerLabelSmall(i, j), font, gridTextColor.modulateAlpha(0.5).asBrush(), px, py);
						g.ResetTransform();

					}
				}
			}

			// horizontal lines, down from origin
			for (var i= gridY.Item1; i <= gridY.Item2; i++) {
				var screenY= -i * gridY.Item3 + worldOrigin.Y;
				if (screenY >= screen.Top && screenY <= screen.Bottom - Presentation.Current.RowHeight) {
					// Y labels are right-aligned against the right edge at their gridline.
					g.DrawBottomRightAlignedString(getRulerLabel(i), font, gridTextColor.asBrush(), screen.Right - screenPad, screenY);
				}

				// there can be up to 9 unnumbered lines in the space between i and i+1
				var jInc= getJInc(gridY.Item3);
				for (int j= jInc; j < smallGridIncrements; j+= jInc) {
					var offsetScreenY= -(i+1) * gridY.Item3 + worldOrigin.Y;
					var smallScreenY= MathUtils.interpolate(j / 10.0, screenY, offsetScreenY);
					if (smallScreenY > screen.Top && smallScreenY < screen.Bottom - Presentation.Current.RowHeight) {
						g.DrawBottomRightAlignedString(getRulerLabelSmall(i, j), font, gridTextColor.modulateAlpha(0.5).asBrush(), screen.Right - screenPad, smallScreenY);
					}
				}
			}
		}

		// Label fewer of the small gridlines when they are close together on screen
		private static int getJInc(double screenIncrement) =>
			screenIncrement / 10 > 22 ? 1 :
			screenIncrement / 10 > 11 ? 2 :
			5;

	}

}

/*
 * Holds the shared row metrics and draws one equation row. paint places the row from its index,
 * draws the range label for the chosen coordinate system and, in local mode, a note relating u to
 * x. It then hands the separator, caption, equals sign and structured equation text to
 * drawEquationRow. createViewModel derives both range strings from one partition, and
 * EquationsModuleView uses the height properties here for its layout and minimum size.
 */
using ixtaro.numerics;
using ixsavo.model.equations;

namespace ixsavo.view.design.equations {
	using jalrofen.app;
	using jalrofen.config;
	using jalrofen.drawing;
	using jalrofen.utils;
	using jalrofen.vectors;
	using ixtaro.drawing.structuredtext;
	using ixsavo.view.design.diagrams;
	using ixsavo.view.min.plot;
	using static jalrofen.app.Presentation;
	using static jalrofen.drawing.ColorExtensions;
	using static jalrofen.drawing.GraphicsExtensions;
	using static ixtaro.numerics.ValueWithUnitsExtensions;

	internal static class EquationsPageRender {
		
		public static double headerRowHeight => Current.RowHeight;
		public static double headerBottomMargin => Current.Margin;	
		/// <summary>
		/// Each equation row is two header rows tall; leftLabelsDatum is the x position of the
		/// equals sign.
		/// </summary>
		public static double rowHeight => 2*Current.RowHeight;
		static double leftLabelsDatum => Current.RowHeight;
		
		public static void paint(IGraphics g, rectangle _frame, jalrofen.core.config.theme theme, LightweightUserUnitsFacade userUnits, number_display_formatting notation, bool usingAbsoluteCoords, (object? caption, (string name, SumArray delimited) view, EquationPartition range) v, int row) {
			var font = Current.SmallFont;
			var brush = theme.none.foreground.asBrush();
			
			var viewModel = createViewModel(v.range, userUnits, notation);		
			
			//draw range label
			var rowHeight = Current.RowHeight;
			// Width given to the equation text: the frame width less two row heights.
			var rw = _frame.Width - 2*rowHeight;
			var cursor = Vector.ofValues(leftLabelsDatum + Current.Margin, 0);
			var range = usingAbsoluteCoords ? viewModel.xRange : viewModel.uRange;
			var rangeStringHeight = g.MeasureString(range.rangeString, font).Y;		
			
			// Example: with RowHeight 20 and Margin 8, row 2 starts at y = 20 + 8 + 2*40 = 108.
			cursor.Y += headerRowHeight + headerBottomMargin + row * EquationsPageRender.rowHeight;
			// Only Y of this vector is used. The label is placed at that Y plus its own height,
			// the same Y at which the u-to-x note's bottom edge is aligned.
			var cursorHeadRowAdj = cursor.Clone() + 0.5*(headerRowHeight - 2*rangeStringHeight);
			g.DrawString(range.rangeString, font, brush, Vector.ofValues(Current.Margin, cursorHeadRowAdj.Y + rangeStringHeight).ToPoint());
			
			if (!usingAbsoluteCoords) {
				// Shows the offset between the systems, taken from the left bound of the x range.
				var uStringToX = "u → x - " + viewModel.xRange.leftValueString;
				g.DrawBottomRightAlignedString(uStringToX, font, brush, _frame.Width - Current.Margin, cursorHeadRowAdj.Y + rangeStringHeight);
			}
			
			//draw equation row
			v.view.delimited.maxWidth = rw;
			v.view.delimited.measure(g, font);
			drawEquationRow(g, _frame.Width, v.caption, cursor, v.view, font, brush, userUnits);
		}
		
		static void drawEquationRow(
			IGraphics g,
			double frameWidth,
			object? equationCaption,
			Vector cursor,
			(string name, SumArray delimited) equationView,
			Font font,
			SolidBrush brush,
			LightweightUserUnitsFacade userUnits
		) {
            // Colours here come from the presentation's light theme, not from the theme passed to
            // paint.
            var theme = ixsavo.view.app.ShafterPresentation.Current.lightThemeAlpha;

            // With RowHeight 20: equationHt = 40 - 10 = 30 and centerY = cursor.Y + 10, so the
            // caption and equals sign sit on cursor.Y + 25.
            var equationVerticalMargin = 0.5 * Current.RowHeight;
            var equationHt = rowHeight - equationVerticalMargin;
            var centerY = cursor.Y + (equationVerticalMargin);

            //row separator   
            g.DrawLine(ixsavo.view.app.ShafterPresentation.Current.separatorPen, 0, cursor.Y, frameWidth, cursor.Y);

            // pointer and caption  
            var equationCaptionView = new PlotView {
                settings = new PlotSettings {
                    captionColor = theme.subtle.foreground,
                    subcaptionColor = theme.subtle.foreground,
                }
            };

            // Only one of the two casts can succeed, so the caption is passed as plain text or as
            // structured text, and the other argument is null.
            equationCaptionView.renderCaptions(
                g,
                equationCaption as string,
                equationCaption as StructuredText,
                false,
                centerY + (0.5 * equationHt),
                0.5 * leftLabelsDatum, // nudge over, since arrowhead is pointing leftwards
                0,
                null,
                null
            );
            g.DrawCenterLeftAlignedString(
                "﹦", // different from textbook symbol \U00002698; this gives a compromise for balancing
                new Font(Configuration.Current.FontFamilyBold, Configuration.Current.XLargeFontSize),
                theme.none.foreground.asBrush(),
                leftLabelsDatum,
                centerY + (0.5 * equationHt)
            );

            // text
            equationView.delimited.draw(
                g,
                font,
                brush,
                Vector.ofValues(
                    leftLabelsDatum + g.MeasureString("﹦", new Font(Configuration.Current.FontFamilyBold, Configuration.Current.XLargeFontSize)).X + Current.MarginThird,
                    centerY + (0.5 * (equationHt + equationView.delimited.size.Y))
                )
            );
		}
		
		/// <summary>
		/// Example: a partition from 2 m to 5 m gives "2 m ≤ x &lt; 5 m" for x, and for u a range
		/// from 0 to 3 m that starts at zero.
		/// </summary>
		static equations_page_model createViewModel(EquationPartition eqPartition, LightweightUserUnitsFacade userUnits, number_display_formatting notation) => new() {
			xRange = createRangeStrings("x", eqPartition.left, eqPartition.right, userUnits, notation),
			uRange = createRangeStrings("u", 0.pure(), eqPartition.right - eqPartition.left, userUnits, notation),
		};
		
		static equations_page_model.RangeStrings createRangeStrings(string variableName, NumericValue leftVal, NumericValue rightVal, LightweightUserUnitsFacade userUnits, number_display_formatting notation) {
			var left = leftVal.withUnitsOf(MeasurementType.Length);
			var right = rightVal.withUnitsOf(MeasurementType.Length);
			var leftValueString = DisplayUtils.valueInPreferredUnits(left, "length", userUnits, notation, useShortForm: true);
			var rightValueString = DisplayUtils.valueInPreferredUnits(right, "length", userUnits, notation, useShortForm: true);
			// Bounds are compared as raw numeric values, before unit conversion. Equal bounds give
			// the single-point form "x = value" in place of a half-open interval.
			var valuesAreEqual = leftVal.Equals(rightVal);
			var rangeString = valuesAreEqual
				? variableName + " = " + leftValueString
				: leftValueString + " ≤ " + variableName + " < " + rightValueString
			;
			
			
			return new(){
				leftValueString = leftValueString,
				rangeString = rangeString
			};
		}
	}
}

/*
 * Draws reaction results at a node's screen point. These are a horizontal force arrow, a vertical
 * force arrow and a moment arc, each labelled with its magnitude. Each method returns without
 * drawing when its value is null. The sign picks the icon's direction, and the label shows the
 * absolute value in the user's preferred force or moment units, so direction is conveyed only by
 * the icon. Each label is measured first, so it can be centered clear of its icon.
 */
namespace frame.view.editor.render
{
	using System;
	using jalrofen.vectors;
	using jalrofen.utils;
	using jalrofen.config;
	using jalrofen.app;
	using jalrofen.core;
	using beamer.view.drawing;
	using jalrofen.drawing;
	using beamer.common.render;
	using ixtaro.numerics;
	using QuantityDisplayAndUnits = System.ValueTuple<string, string?>;
	using static ixsavo.view.beam.loads.ForceView;
	using static ixsavo.view.beam.loads.MomentView;
	using static ixsavo.view.app.ShafterPresentation;
	using ixsavo.view.app;
	using ixsavo.model.beam;

	static class ReactionRender {
		/// <summary>
		/// Labels are drawn in the presentation's plot label color, not the pen color used for the
		/// icons.
		/// </summary>
		static color labelColor => ShafterPresentation.Current.plotLabelColor;

		public static void maybeDrawFx(IGraphics g, value_with_units? val, Vector screenPt, Pen pen, LightweightUserUnitsFacade units, number_display_formatting format) {
			if(val == null)
				return;
			var v = val!.Value;
			// Angle 0 gives a horizontal arrow one row height long, with direction from the sign
			// of the value. drawForce returns the arrow's start and end points, which place the
			// label.
			var (start, end)= drawForce(g, pen, screenPt.X, screenPt.Y, MathUtils.getSign(v.value), Presentation.Current.RowHeight, 0);
			var settings = new label_settings {
				Font= Presentation.Current.SmallFont,
				Foreground= ReactionRender.labelColor,
				centeredX= true,
				centeredY= true,
			};
			var s= DisplayUtils.valueInPreferredUnits(val!.Value.abs(), "force", userUnits: units, notation: format, includeResultUnits: true, abbreviatedUnits: false);
			var size= EngineeringDrawing.MeasureLabelPrecise(IGInstance.current, s, settings);
			// The label's center is pushed past the arrow end, along the arrow direction, by half
			// the label width plus a half margin. This leaves a half-margin gap beyond the tip.
			// Example: a label 60 wide with MarginHalf 4 is centered 34 beyond the end.
			var pt= end + (0.5 * size.X + Presentation.Current.MarginHalf) * (end.asVector()-start.asVector()).Unit;
			EngineeringDrawing.DrawLabel(g, s, pt, settings, size);
		}

		public static void maybeDrawFy(IGraphics g, value_with_units? val, Vector screenPt, Pen pen, LightweightUserUnitsFacade units, number_display_formatting format) {
			if(val == null)
				return;
			var v = val!.Value;
			// The vertical force uses the same arrow at a quarter-turn angle, so its label
			// placement below follows the vertical direction.
			var (start, end)= drawForce(g, pen, screenPt.X, screenPt.Y, MathUtils.getSign(v.value), Presentation.Current.RowHeight, Math.PI / 2);
			var settings = new label_settings {
				Font= Presentation.Current.SmallFont,
				Foreground= ReactionRender.labelColor,
				centeredX= true,
				centeredY= true,
				textLine= end - start.asVector(),
			};
			var s= DisplayUtils.valueInPreferredUnits(val!.Value.abs(), "force", userUnits: units, notation: format, includeResultUnits: true, abbreviatedUnits: false);
			var size= EngineeringDrawing.MeasureLabelPrecise(IGInstance.current, s, settings);
			var pt= end + (0.5 * size.X + Presentation.Current.MarginHalf) * (end.asVector()-start.asVector()).Unit ;
			EngineeringDrawing.DrawLabel(g, s, pt, settings, size);
		}

		public static void maybeDrawMz(IGraphics g, value_with_units? val, Vector screenPt, Pen pen, LightweightUserUnitsFacade units, number_display_formatting format) {
			if(val == null)
				return;
			var v = val!.Value;
			// The moment arc has a radius of 0.7 row heights.
			var r= 0.7 * Presentation.Current.RowHeight;
			drawMomentIcon(g, pen, screenPt.X, screenPt.Y, r, MathUtils.getSign(v.value));
			var settings = new label_settings {
				Font= Presentation.Current.SmallFont,
				Foreground= ReactionRender.labelColor,
				centeredX= true,
				centeredY= true,
				textLine= (Vector)(1.0, -1.0),
			};
			var s= DisplayUtils.valueInPreferredUnits(val!.Value.abs(), "moment", userUnits: units, notation: format, includeResultUnits: true, abbreviatedUnits: false);
			var size= EngineeringDrawing.MeasureLabelPrecise(IGInstance.current, s, settings);
			// The label center is offset 0.7 row heights on each axis toward (−1, −1), about 0.99
			// rows away, which puts it outside the 0.7-row arc. Example: RowHeight 20 gives an arc
			// radius of 14 and a label center at (−14, −14), about 19.8 away.
			var pt= screenPt + 0.7 * Presentation.Current.RowHeight * Vector.ofValues(-1, -1);
			EngineeringDrawing.DrawLabel(g, s, pt, settings, size);
		}
	}
}

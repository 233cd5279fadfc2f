/*
 * Draws the live preview while a beam is being drawn: a dashed line from the start point to the
 * current end point with a length label at its midpoint, and a filled circle at the end point with
 * its coordinates shown on the rulers. Both methods read drawingEnd, whose Item1 is a node id
 * (null when the end is a free point) and whose Item2 is a world point. The tint switches from the
 * dragging colour to the overlap colour when the end sits on an existing node.
 */
using System.Collections.Generic;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.utils;
using jalrofen.util.collections;
using beamer.common.render;
using beamer.view.drawing;
using ixsavo.view.beam;
using ixsavo.view.client.dao;
using frame.model.@file;
using frame.view.editor.view;
using jalrofen.vectors;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;

namespace frame.view.editor.render
{
	using DrawingState = view.DrawingState;
	using SelectionState = view.SelectionState;

	internal static class DrawingModeRender
	{
		public static void drawBeamBeingDrawn(IGraphics g, DrawingState state, Matrix worldToScreen, jalrofen.core.config.theme theme, FrameViewModel model)
		{
			var font = ixsavo.view.app.ShafterPresentation.Current.MediumFont;
			var (lengthUnitsAndFormat, format) = FormatModelController.readFormatting(model.frame.format);

			// While only the start is set, or neither end is, no line or label is drawn.
			if (state.drawingStart == null || state.drawingEnd == null)
				return;

			var dashPen = new Pen
			{
				Width = 2,
				Color = LandaraPalette.LandaraGold,
				DashLineLengths = Presentation.Current.dashLengths,
				DashStyle = DashStyle.Dash,
			};

			var start = state.drawingStart.Value.Item2;
			var end = state.drawingEnd.Value.Item2;
			var startScreen = worldToScreen.toScreen(start);
			var endScreen = worldToScreen.toScreen(end);


			g.DrawLine(dashPen, (point)startScreen, (point)endScreen);
			// Assumes the formatting always has a "length" setting, since its Value is taken
			// without a check.
			var lengthUnits = lengthUnitsAndFormat.tryGetSettings("length")!.Value;
			// Length is measured in world units between the raw Item2 points, so start (0,0) and
			// end (3,4) give 5, which is then converted to the display length units and formatted
			// compactly.
			var drawingLength = (start.toVector() - end.toVector()).Magnitude;
			var drawingLengthStr = DisplayUtils.compactValueInValueUnits(drawingLength.withDisplayUnitsOf(lengthUnits), format);

			var colorTint = state.drawingEnd?.Item1 == null ? FrameStyles.nodeDraggingColor : FrameStyles.nodeOverlapColor;
			var label = new label_settings
			{
				centeredX = true,
				centeredY = true,
				textLine = endScreen - startScreen,
				Font = font,
				Foreground = colorTint,
				Background = theme.solidBackground.withAlpha(0.8).asBrush(),
				cornerRadius = ixsavo.view.app.ShafterPresentation.Current.CornerRadius,
				PaddingX = 8,
				PaddingY = 1,
			};
			// The label box is measured on IGInstance.current rather than on g and handed to
			// DrawLabel as totalSize, together with the centring flags, so the box is placed
			// around the line's screen midpoint.
			var labelRectangle = EngineeringDrawing.MeasureLabelPrecise(IGInstance.current, drawingLengthStr, label);
			EngineeringDrawing.DrawLabel(g, new label_render_info
			{
				text = new SubscriptedText(drawingLengthStr),
				location = 0.5 * (startScreen + endScreen),
				labelSettings = label,
				totalSize = labelRectangle,
			});
		}

		public static void drawDrawingNode(IGraphics g, FrameViewModel model, Matrix worldToScreen, rectangle screenRectangle, (DrawingState, SelectionState, DraggingState) state, Dictionary<string, frame_node> nodesLookup, jalrofen.view.Padding safeInsets)
		{
			var (lengthUnitsAndFormat, format) = FormatModelController.readFormatting(model.frame.format);
			if (state.Item1.drawingEnd == null)
				return;
			// A snapped end takes the stored node's location from nodesLookup rather than the
			// pointer point, so the circle sits exactly on the node; the id must be in the lookup
			// or the dictionary indexer throws.
			var location = state.Item1.drawingEnd.Value.Item1 == null ? state.Item1.drawingEnd.Value.Item2 : nodesLookup[state.Item1.drawingEnd.Value.Item1].location;
			var locationScreen = worldToScreen.toScreen(location);
			const double DRAWING_NODE_RADIUS = 11;
			var color = state.Item1.drawingEnd?.Item1 is null ? FrameStyles.nodeDraggingColor : FrameStyles.nodeOverlapColor;
			// The size passed to rectangle.around is twice the radius, 22.
			g.FillEllipse(color.asBrush(), rectangle.around(locationScreen, DRAWING_NODE_RADIUS * 2));

			GridRulerRender.drawLabelsOnRulers(g, screenRectangle, location, format, lengthUnitsAndFormat, color, locationScreen, safeInsets);
		}
	}
}

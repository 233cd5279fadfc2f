/*
 * Paints one editor frame back to front: a first pass of supports, the grid, beams, a second pass
 * of supports, the skeleton, beam views, node reactions, then the drawing-mode previews, hover
 * link, grid labels and any output message on top. Analysis results, when present, supply node
 * reactions and beam plots. Without results both lookups are empty and the deflection scale falls
 * back to 1. The grid spacing from GridRender.drawGrid comes back through worldIncrement. The
 * return value pairs each beam id with the rectangle and matrix that BeamRender.drawBeams produced
 * for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beamer.common.render;
using beamer.view.drawing;
using ixsavo.view.beam;
using ixtaro.numerics;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.vectors;
using frame.model.@file;
using frame.view.editor.view;
using ixsavo.view.client.dao;
using ixsavo.view.app;
using frame.model.api;
using ixtaro.frame.model;

namespace frame.view.editor.render
{
	internal static class EditorRender
	{
		public static (string, (rectangle, Matrix))[] paint(IGraphics g, jalrofen.app.user_context user, rectangle _frame, Matrix worldToScreen, jalrofen.view.Padding padding, (DrawingState, SelectionState, DraggingState) state, dom dom, string selectedBeamId, out double worldIncrement)
		{
			var theme = ShafterPresentation.Current.lightThemeAlpha;
			var selectionState = state.Item2;
			var draggingState = state.Item3;

			var _state = dom;
			// Only beams whose plots are present (Item3 has a value) enter beamPlots; if there are
			// no results at all, both dictionaries start empty.
			var nodeReactions = _state.results?.nodes.map(a => (a.Item1, a.Item2)).toDictionary() ?? new Dictionary<string, node_reaction_results_with_units>();
			var beamPlots = _state.results?.beams.filter(a => a.Item3.HasValue).map(a => (a.Item1, a.Item3.Value)).toDictionary() ?? new Dictionary<string, frame_beam_plots>();
			double nodeDisplacementCalibration = buildNodeDisplacementsLookup(worldToScreen, _state);
			// Supports are drawn twice, here before the grid and again after the beams, with
			// different numeric and flag arguments; the later pass paints over the beams.
			SupportRender.drawSupports(g, _state.model, worldToScreen, (selectionState, draggingState), 0.5, false);

			var gridColor = ShafterPresentation.Current.darkMode ? ShafterPresentation.Current.darkModeForeground.shifted(-0.7) : ShafterPresentation.Current.black.shifted(0.7);

			worldIncrement = GridRender.drawGrid(g, _state.model, worldToScreen, _frame, gridColor);
			(string, Vector, Vector, (rectangle, Matrix))[] beamsByName = BeamRender.drawBeams(g, _state.model, beamPlots, nodeDisplacementCalibration, worldToScreen, selectedBeamId, selectionState);
			SupportRender.drawSupports(g, _state.model, worldToScreen, (selectionState, draggingState), 0.3, true);
			SkeletonRender.drawSkeleton(g, _state.model, worldToScreen, selectionState, selectedBeamId);

			// Keeps the two vectors per beam id for BeamViewRender and drops the rectangle and
			// matrix, which are only returned to the caller.
			var beamViews = beamsByName.map(a => (a.Item1, (a.Item2, a.Item3))).toDictionary();
			BeamViewRender.renderBeamViews(g, selectedBeamId, _state, beamViews, selectionState);

			NodeRender.drawNodeReactions(g, _state.model, worldToScreen, selectionState, nodeReactions);
			// LINQ ToDictionary throws on duplicate node ids; this one lookup is shared by the
			// selected-coordinate, drawing-node and hover-link passes.
			var nodeLookup = _state.model.frame.nodes.ToDictionary(a => a.id);

			NodeRender.drawSelectedNodeCoordinates(g, _state.model, worldToScreen, state, nodeLookup, _frame, padding);
			DrawingModeRender.drawBeamBeingDrawn(g, state.Item1, worldToScreen, theme, _state.model);
			DrawingModeRender.drawDrawingNode(g, _state.model, worldToScreen, _frame, state, nodeLookup, padding);
			NodeRender.drawHoverLink(g, worldToScreen, state, nodeLookup);

			GridRender.drawGridLabels(g, _state.model, worldToScreen, _frame, theme.subtle.foreground, padding);
			if (_state.message is { } _message)
			{
				OutputMessageRender.draw(g, _frame, _message, user);
			}
			return beamsByName
				.map(a => (a.Item1, (a.Item4)))
				.toArray();
		}

		/// <summary>
		/// Target on-screen length for the largest deflection: half a row height.
		/// </summary>
		private static double maxTargetScreenDisplacement => 0.5 * Presentation.Current.RowHeight;

		/// <summary>
		/// Returns the factor that scales world deflections so the largest one appears
		/// maxTargetScreenDisplacement long on screen. The largest absolute X or Y deflection over
		/// all beam plots is laid along the world x axis and projected. With a row height of 40 the
		/// target is 20, and a largest deflection spanning 4 screen pixels gives a factor of 5.
		/// With no results the displacement defaults to 0, delta is 0, and 1 is returned instead of
		/// dividing by zero.
		/// </summary>
		private static double buildNodeDisplacementsLookup(Matrix worldToScreen, dom _state)
		{
			var maxDisplacement = _state.results?.beams
							.flatMap(a => a.Item3.HasValue ? a.Item3.flatMap(plots => new[] { plots.deflectionX.SignedMaxAbs, plots.deflectionY.SignedMaxAbs }) : Array.Empty<double>())
							.map(Math.Abs)
							.max();
			var maxDisplacementX = maxDisplacement.GetValueOrDefault();
			var delta = (worldToScreen.toScreen(Vector.ofValues(maxDisplacementX, 0, 0)) - worldToScreen.toScreen(Vector.ofValues(0, 0, 0))).Magnitude;
			return delta == 0 ? 1 : maxTargetScreenDisplacement / delta;
		}
	}
}

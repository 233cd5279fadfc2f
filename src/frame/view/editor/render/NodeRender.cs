/*
 * Draws node overlays for the frame editor. These are reaction arrows and labels at each node, a
 * ruler readout of the coordinates of whichever node is being dragged or selected, and a line from
 * the active node to the node under the pointer. Unit settings and number formatting come from the
 * frame's format via FormatModelController.readFormatting. World locations are converted to screen
 * points with worldToScreen and handed to ReactionRender or GridRulerRender.
 */
namespace frame.view.editor.render
{
	using beamer.common.render;
	using beamer.view.drawing;
	using jalrofen.drawing;
	using jalrofen.utils;
	using jalrofen.vectors;
	using ixsavo.view.client.dao;
	using ixsavo.view.beam;
	using ixsavo.view.beam.controller;
	using jalrofen.config;
	using jalrofen.app;
	using frame.model.file;
	using jalrofen.util.collections;
	using jalrofen.view;
	using frame.view.editor.view;
	using ixsavo.model.beam;
	using frame.model.api;

	static class NodeRender {
		public static void drawNodeReactions(
			IGraphics g,
			FrameViewModel model,
			Matrix worldToScreen,
			SelectionState state,
			System.Collections.Generic.Dictionary<string, node_reaction_results_with_units> nodeResultsLookup
		) {
			var f= ixsavo.view.client.dao.FormatModelController.readFormatting(model.frame.format);
			var units= f.Item1;
			var format= f.Item2;
			var stylesheet = ixsavo.view.beam.BeamViewStyles.editable;

			model.frame.nodes.forEach(node => {
				var screenPt= RenderUtils.toScreen(worldToScreen, node.location);
				// Reactions are hidden at every node while a connection is selected. The test does
				// not depend on the node, so it gives the same answer throughout the loop.
				if(state.selectedConnection == null) {
					// A node without results yields nothing here. The null-conditional reads then
					// pass null components, and each ReactionRender method draws nothing for a
					// null value.
					var reactionResults= nodeResultsLookup.maybeGet(node.id);
					var pen= stylesheet.supportIconPen;
					ReactionRender.maybeDrawFx(g, reactionResults?.fx, screenPt, pen, units, format);
					ReactionRender.maybeDrawFy(g, reactionResults?.fy, screenPt, pen, units, format);
					ReactionRender.maybeDrawMz(g, reactionResults?.mz, screenPt, pen, units, format);
				}
			});
		}
		
		public static void drawSelectedNodeCoordinates(IGraphics g, FrameViewModel model, Matrix worldToScreen, (DrawingState, SelectionState, DraggingState) state, System.Collections.Generic.Dictionary<string, frame_node> frameNodes, rectangle screenRectangle, Padding safeInsets) {
			// Priority order is: dragged node, dragged hinge, selected node, selected hinge node.
			// The first non-null id wins.
			var selectedNodeId= state.Item3.draggingNode ?? state.Item3.draggingHinge ?? state.Item2.selected ?? state.Item2.selectedHingeNode;
			// A missing id, or one not found in frameNodes, leaves selectedNode null, and nothing
			// is drawn.
			var selectedNode= selectedNodeId is null ? null : frameNodes.tryGet(selectedNodeId);
			if(selectedNode == null)
				return;
		
			var format = ixsavo.view.client.dao.FormatModelController.readFormatting(model.frame.format);
			var userUnits= format.Item1;
			var displayFormat= format.Item2;

			var screenPt= RenderUtils.toScreen(worldToScreen, selectedNode.location);			

			GridRulerRender.drawLabelsOnRulers(g, screenRectangle, selectedNode.location, displayFormat, userUnits, FrameStyles.nodeDraggingColor, screenPt, safeInsets);
		}

		public static void drawHoverLink(IGraphics g, Matrix worldToScreen, (DrawingState drawing, SelectionState, DraggingState dragging) state, System.Collections.Generic.Dictionary<string, frame_node> nodesLookup) {
			// The active node is the one being dragged (as a node or hinge) or, failing that, the
			// first item of the drawing end. The direct dictionary indexing below requires both
			// ids to be keys of nodesLookup; otherwise Dictionary throws.
			string? active= state.dragging?.draggingNode ?? state.dragging?.draggingHinge ?? state.drawing.drawingEnd?.Item1;
			var hover= state.dragging?.hover;
			if (active == null || hover == null) {
				return;
			}
			var pt0= RenderUtils.toScreen(worldToScreen, nodesLookup[active].location);
			var pt1= RenderUtils.toScreen(worldToScreen, nodesLookup[hover].location);
			g.DrawLine(FrameStyles.nodeSelectOutlineColor.asPen(), (point)pt0, (point)pt1);
		}
	}
}

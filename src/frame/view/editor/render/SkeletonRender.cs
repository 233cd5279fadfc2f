/*
 * Draws each connection of the frame as a screen-space line, then the hinges at both of its ends.
 * The current selection decides whether each line is gray, solid highlighted or dashed
 * highlighted. Node ids are resolved through a lookup built once per call, so each connection
 * finds its endpoint locations without scanning the node list.
 */
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using System.Linq;
using frame.model.file;
using ixtaro.numerics;
using jalrofen.config;
using Newtonsoft.Json.Linq;
using jalrofen.app;

namespace frame.view.editor.render {
      internal static class SkeletonRender {
          public static void drawSkeleton(IGraphics g, FrameViewModel model, Matrix worldToScreen, frame.view.editor.view.SelectionState selection, string selectedConnection){
            var nodesLookup = model.frame.nodes.map(static (a) => (id: a.id, node: a)).toDictionary();
            // SingleOrDefault gives null when no connection has this id, and throws if more than
            // one does.
            var selectedConnectionObj = selectedConnection != null ? model.frame.connections.filter((a) => a.id == selectedConnection).SingleOrDefault() : null;
            // When nothing at all is selected, every line is drawn gray whatever the other rules
            // say.
            var muteAll = selectedConnection == null && selection?.selected == null && selection?.selectedHingeNode == null;

            model.frame.connections.forEach((a) => {
                var nodeA = nodesLookup[a.nodeA];
                var nodeB = nodesLookup[a.nodeB];

                var screenA = RenderUtils.toScreen(worldToScreen, nodeA.location);
                var screenB = RenderUtils.toScreen(worldToScreen, nodeB.location);

                // Check if connection touches the single selected node
                var isAttachedToSelected = selection?.selected != null && (a.nodeA == selection.selected || a.nodeB == selection.selected);

                // Check if connection is attached to a selected hinge
                var isAttachedToSelectedHinge = selection?.selectedHingeNode != null && (a.nodeA == selection.selectedHingeNode || a.nodeB == selection.selectedHingeNode);

                // The first matching rule wins. Nothing selected gives gray. The selected
                // connection is solid highlighted. Connections touching the selected node or
                // selected hinge node are dashed highlighted, and so are connections sharing any
                // endpoint with the selected connection. All others are gray. The selected
                // connection also shares its own endpoints, but the earlier rule catches it first.
                var pen = (muteAll) ? new Pen { Color = colors.Gray, Width = 2 }
                        : a.id == selectedConnection ? new Pen { Color = FrameStyles.selectedPenColor, Width = 2 }
                        : (isAttachedToSelected || isAttachedToSelectedHinge) ? new Pen { Color = FrameStyles.selectedPenColor, Width = 2, DashStyle = DashStyle.Dash, DashLineLengths = Presentation.Current.dashLengths }
                        : (selectedConnectionObj != null && (a.nodeA == selectedConnectionObj?.nodeA || a.nodeB == selectedConnectionObj?.nodeA || a.nodeA == selectedConnectionObj?.nodeB || a.nodeB == selectedConnectionObj?.nodeB)) ? new Pen { Color = FrameStyles.selectedPenColor, Width = 2, DashStyle = DashStyle.Dash, DashLineLengths = Presentation.Current.dashLengths }
                        : new Pen { Color = colors.Gray, Width = 2 };
                g.DrawLine(pen, screenA, screenB);

                // Draw hinges at connection endpoints
                var selectedNodeA = a.id == selection.selectedConnection && a.nodeA == selection.selectedHingeNode;
                // Hinge A is drawn at screenA and given screenB as the other end. It counts as
                // preselected only when both the preselected hinge node and the preselected
                // connection id match. It counts as selected only when both the selected
                // connection and the selected hinge node match.
                HingeRender.drawHingeAtEndpoint(g, screenA, screenB, a.hingeA, a.nodeA == selection.preSelectedHingeNode && a.id == selection.preSelectedHingeConnection, selectedNodeA, worldToScreen);
                
                var selectedNodeB = a.id == selection.selectedConnection && a.nodeB == selection.selectedHingeNode;
                
                // This mirrors the call above with the ends swapped: hinge B sits at screenB and
                // takes screenA as the other end.
                HingeRender.drawHingeAtEndpoint(g, screenB, screenA, a.hingeB, a.nodeB == selection.preSelectedHingeNode && a.id == selection.preSelectedHingeConnection, selectedNodeB, worldToScreen);
            });
        }
      }
}

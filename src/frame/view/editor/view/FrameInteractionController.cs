/*
 * Turns touch gestures on a frame editor canvas into edits of nodes, hinges and beam connections,
 * and hosts beam design screens tied to a frame. FrameInteractionController keeps selection,
 * dragging and drawing state in a FrameInteractionStateController and converts between screen and
 * world points through view.worldToScreen. In drawing mode, a touch-down records a snapped start
 * point, moves update the end, and release adds a connection through controller.edit. In move
 * mode, touch-down picks a target through bestHit, moves drag a node or hinge or split a
 * connection, and release finishes the move or updates the selection. EmbeddedBeamDesignView takes
 * its frame and beam id through two receiveProps calls before applyProps loads that beam, and
 * FrameBeamDesignViewActivity reports persisted beam changes back to the frame.
 */
using jalrofen.view;
using System.Collections.Generic;
using System.Linq;
using frame.view.editor.controller;
using jalrofen.vectors;
using frame.model.file;
using jalrofen.drawing;
using frame.view.editor.render;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using ixtaro.numerics;
using jalrofen.util.collections;
using ixsavo.view.beam.controller;
using jalrofen.config;
using jalrofen.utils;
using ixsavo.view.design;
using ixsavo.view.design.editor;
using ixsavo.model.design;
using jalrofen.util;
using jalrofen.app;
using ixsavo.view.app;
using static ixsavo.view.app.ShafterPresentation;
using frame.view.client;
using static frame.view.editor.view.FrameDesignView;

namespace frame.view.editor.view {
	/// <summary>
	/// Both model and controller are reached through view, so view must be assigned before any
	/// touch or button handler runs.
	/// </summary>
	internal class FrameInteractionController {

		public readonly FrameInteractionStateController stateController = new FrameInteractionStateController();
		/// <summary>
		/// Gap between the finger and the snapped point of the item grabbed at touch-down. Moves
		/// subtract it so the item keeps its grip point instead of jumping under the finger. It is
		/// only updated when a hit has a snapped point, so otherwise the previous value stays.
		/// </summary>
		private Vector touchOffset = Vector.dim2;

		public FrameEditor view;

		public InteractionState state { get { return stateController.state; } }
		public SelectionState selection { get { return state.selection; } }
		public DraggingState dragging { get { return state.dragging; } }
		public DrawingState drawing { get { return state.drawing; } }
		private FrameViewModel model { get { return controller.model; } }
		private FrameDesignViewController controller { get { return view.controller; } }
		public mode currentMode { get; set; }
		/// <summary>
		/// Hidden for loads even when a node or connection is also selected.
		/// </summary>
		public bool displayDeleteButton {
			get {
				var sel = this.selection;
				return this.currentMode == mode.move && (sel.selected != null || sel.selectedConnection != null) && !sel.isLoadSelected;
			}
		}
		public bool displayHingeButtons { get { return this.currentMode == mode.move && this.selection.selectedHingeNode != null; } }
		public bool displayNodeConstraintButtons { get { return this.currentMode == mode.move && this.selection.selected != null; } }
		public bool displayEditBeamButton { get { return this.currentMode == mode.move && this.selection.selectedConnection != null; } }
		/// <summary>
		/// Offered only before a drawing stroke has a start point.
		/// </summary>
		public bool displayBeamPaletteButton { get { return currentMode == mode.drawing && !drawing.drawingStart.HasValue; } }

		/// <summary>
		/// Unlike startMoveMode, this also resets the interaction state and redraws the view.
		/// </summary>
		public void startDrawingMode() {
			this.currentMode = mode.drawing;
			this.stateController.startDrawingMode();
			this.controller.onDrawMode?.Invoke();
			this.view.updateAllButtons();
			this.view.invalidate();
		}

		public void startMoveMode() {
			this.currentMode = mode.move;
			this.controller.onMoveMode?.Invoke();
			this.view.updateAllButtons();
		}

		/// <summary>
		/// Returns whether the gesture is consumed. Drag state is reset on every touch-down, before
		/// the mode is checked.
		/// </summary>
		public bool onTouchesBegan(touch_args args) {
			var state = this.state;
			var nodesLookup = model.frame.nodes.map(a => (a.id, a)).toDictionary();
			var connectionLookup = model.frame.connections.map(a => (a.id, a)).toDictionary();
			this.stateController.initDragging(state);
			if (currentMode == mode.drawing) {
				// The snapped point goes back to screen space for the overlap test, so a start
				// near an existing node records that node's id; otherwise the id is null and only
				// the point is kept.
				var world = this.toWorldAndSnap(args.location);
				var hit = this.maybeOverlapNode(this.toScreen(world), false);
				stateController.setDrawingStartNode((hit.HasValue ? hit.Value.node.id : null, world));
				return true;
			} else if (currentMode == mode.move) {
				var hit = this.bestHit(args, nodesLookup, connectionLookup, true, state.selection);
				if (hit.snapped != null) {
					this.touchOffset = args.location - hit.snapped;
				}
				// Touching the hinge that is already selected on the selected connection starts a
				// split rather than a drag.
				if (hit.isHingeHit && state.selection.selectedHingeNode != null && hit.node?.id == state.selection.selectedHingeNode && hit.connection.id == state.selection.selectedConnection) {
					stateController.startSplit(state);
				} else if (hit.node != null) {
					// Only a node that is already selected starts dragging. A first touch only
					// preselects it, so a node must be tapped before it can be dragged.
					if (state.selection.selected != null && state.selection.selected == hit.node?.id && !hit.isHingeHit) {
						stateController.setDraggingNode(hit.node?.id);
					} else {
						if (!hit.isHingeHit) {
							stateController.setPreSelectedNode(hit.node?.id);
						} else {
							stateController.setPreSelectedHingeNode(hit.node?.id, hit.connection?.id);
						}
					}
				} else if (hit.connection == null) {
					// A connection hit with no node still returns true; only a touch that hits
					// nothing goes unconsumed.
					return false;
				}
				return true;
			}
			return false;
		}

		public void onTouchesMoved(touch_args args) {
			var state = this.state;
			if (currentMode == mode.drawing) {
				var world = this.toWorldAndSnap(args.location);
				var hit = this.maybeOverlapNode(this.toScreen(world), false);
				stateController.drawingMoved(state, (hit.HasValue ? hit.Value.node.id : null, world));
				this.view.invalidate();
			} else if (currentMode == mode.move) {
				// A dragged node takes priority over a dragged hinge.
				var draggingNodeOrHinge = state.dragging.draggingNode ?? state.dragging.draggingHinge;
				if (draggingNodeOrHinge != null) {
					// A node follows the finger less the grab offset. For a hinge, HitMath turns
					// the hinge position into the owning node's location along the parent
					// connection.
					var location = state.dragging.draggingNode != null
						? args.location - this.touchOffset
						: HitMath.calculateNodeLocationFromHinge(model.frame, args.location - this.touchOffset, state.dragging.draggingParentConnection, state.dragging.draggingHinge, view.worldToScreen);
					var world = this.toWorldAndSnap(location);
					// The dragged item is excluded so it cannot register as hovering over itself.
					// The hover id is kept for the release, where it becomes the landing target.
					var hover = this.maybeOverlapNode(this.toScreen(world), false, draggingNodeOrHinge);
					this.stateController.isDragging(state, hover.HasValue ? hover.Value.node.id : null);
					this.controller.edit.movingNode(draggingNodeOrHinge, world);
				} else if (state.dragging.needsSplit) {
					var firstNodeOrHinge = state.selection.selected ?? state.selection.selectedHingeNode;
					var firstIsNode = state.selection.selected != null;
					var location = firstIsNode
						? args.location - this.touchOffset
						: HitMath.calculateNodeLocationFromHinge(model.frame, args.location - this.touchOffset, state.selection.selectedConnection, firstNodeOrHinge, view.worldToScreen);
					var newNodeId = this.controller.edit.splitNode(state.selection.selectedConnection, firstNodeOrHinge, this.toWorldAndSnap(location), false);
					this.stateController.continueSplit(state, newNodeId, state.selection.selectedConnection, firstIsNode);
				}
			}
		}

		/// <summary>
		/// The hit is computed once, before any state changes, and is returned to the caller for
		/// every outcome.
		/// </summary>
		public (frame_node node, frame_connection connection, bool isHingeHit, Vector snapped) onTouchesEnded(touch_args args) {
			var nodesLookup = model.frame.nodes.map(a => (a.id, a)).toDictionary();
			var connectionLookup = model.frame.connections.map(a => (a.id, a)).toDictionary();
			var state = this.state;
			var hit = this.bestHit(args, nodesLookup, connectionLookup, true, state.selection);
			if (currentMode == mode.drawing) {
				// A tap in drawing mode with no end point, landing on a node or connection, leaves
				// drawing mode. Because currentMode is now move, the checks below treat the same
				// tap as a move-mode selection.
				if (!state.drawing.drawingEnd.HasValue) {
					if (hit.node != null || hit.connection != null) {
						this.stateController.clearInteractionState();
						this.startMoveMode();
					}
				}
			}
			// No movement means a tap. A node hit selects the node or hinge, a connection-only hit
			// selects the connection, and an empty tap clears everything.
			if (!state.dragging.moved) {
				if (currentMode == mode.move && hit.node != null) {
					var idHit = hit.node?.id;
					if (hit.isHingeHit) {
						this.stateController.setHingeSelectedNode(idHit, hit.connection.id);
					} else {
						this.stateController.setSelectedNode(idHit, hit.connection?.id);
					}
					return hit;
				} else if (currentMode == mode.none || currentMode == mode.move) {
					if (hit.connection != null) {
						this.stateController.setSelectedConnection(hit.connection.id, false);
						return hit;
					} else {
						this.stateController.clearInteractionState();
					}
				}
			} else if (currentMode == mode.move) {
				var draggingNodeOrHinge = state.dragging.draggingNode ?? state.dragging.draggingHinge;
				if (draggingNodeOrHinge != null) {
					// The hover id, if any, is passed so the dragged node can land on the hovered
					// node. Selection then follows the hovered node, or else stays on the dragged
					// id.
					this.controller.edit.finishedMovingNode(draggingNodeOrHinge, state.dragging.hover);
					if (state.dragging.draggingNode != null) {
						this.stateController.setSelectedNode(state.dragging.hover ?? draggingNodeOrHinge, state.selection.selectedConnection);
					} else {
						this.stateController.setHingeSelectedNode(state.dragging.hover ?? draggingNodeOrHinge, state.selection.selectedConnection);
					}
				} else {
					// Reached after movement without a node or hinge drag, for example after a
					// split or a preselect.
					if (hit.node != null) {
						this.stateController.setSelectedNode(hit.node?.id, hit.connection?.id);
						return hit;
					} else {
						this.stateController.clearInteractionState();
					}
				}
			}
			if (currentMode == mode.drawing) {
				// Strokes shorter than 12 screen units are discarded. For example, a start at
				// (100,100) and an end at (108,106) are 10 apart, so nothing is added.
				if (!state.drawing.drawingStart.HasValue || !state.drawing.drawingEnd.HasValue || (this.toScreen(state.drawing.drawingEnd.Value.point) - this.toScreen(state.drawing.drawingStart.Value.point)).Magnitude <= 11) {
					stateController.clearInteractionState();
					return hit;
				}
				// The end is snapped and tested again, so the connection can end on an existing
				// node. Otherwise the end node id is null.
				var snapped = this.snap(state.drawing.drawingEnd.Value.point);
				var endNodeHit = this.maybeOverlapNode(this.toScreen(snapped), false);
				this.controller.edit.addConnection(
					(state.drawing.drawingStart.Value.nodeId, state.drawing.drawingStart.Value.point),
					(endNodeHit.HasValue ? endNodeHit.Value.node.id : null, snapped),
					this.stateController.view.useHingePaint
					);
				stateController.clearInteractionState();
			}
			return hit;
		}

		public void onTouchesCancelled(touch_args args) {
			stateController.clearInteractionState();
		}

		/// <summary>
		/// A selected node takes priority over a selected connection. Returns whether anything was
		/// deleted.
		/// </summary>
		public bool delete() {
			var state = this.state;
			string selectedNode = state.selection.selected;
			if (selectedNode != null) {
				this.controller.edit.tryDeleteNode(selectedNode);
				this.stateController.clearInteractionState();
				return true;
			}
			if (state.selection.selectedConnection != null) {
				this.controller.edit.deleteConnection(state.selection.selectedConnection);
				this.stateController.clearInteractionState();
				return true;
			}
			return false;
		}

		public void toggleHinge() {
			var state = this.state;
			var connectionId = state.selection.selectedConnection;
			var nodeId = state.selection.selectedHingeNode;
			// Needs both a connection and one of its hinge nodes to be selected.
			if (connectionId == null || nodeId == null) {
				return;
			}
			this.controller.edit.toggleHinge(connectionId, nodeId);
			this.view._updateHingeButtonsVisibility();
		}

		public void toggleNodeConstraintX() {
			var selectedNode = this.selection.selected;
			if (selectedNode == null) {
				return;
			}
			this.controller.edit.toggleNodeConstraintX(selectedNode);
			this.view._updateNodeConstraintButtonsVisibility();
		}

		public void toggleNodeConstraintY() {
			var selectedNode = this.selection.selected;
			if (selectedNode == null) {
				return;
			}
			this.controller.edit.toggleNodeConstraintY(selectedNode);
			this.view._updateNodeConstraintButtonsVisibility();
		}

		public void toggleNodeConstraintRot() {
			var selectedNode = this.selection.selected;
			if (selectedNode == null) {
				return;
			}
			this.controller.edit.toggleNodeConstraintRotationZ(selectedNode);
			this.view._updateNodeConstraintButtonsVisibility();
		}

		public void startBeamEditActivity() {
			var _s = this.state;
			if (_s.selection.selectedConnection == null) {
				return;
			}
			// The connection id doubles as the beam id in model.beams. The activity receives the
			// beam's design path and id, plus a reference to the frame.
			var selectedBeam = this.model.beams.filter(a => a.Item1.id == _s.selection.selectedConnection).first();
			if (!selectedBeam.HasValue) {
				return;
			}
			UIFrameworkUtils.leaveToController<FrameBeamDesignViewActivity>(new edit_design_context() {
				beamDesign = (controller.collection + "/" + model.frame.id + "/frame-beam", selectedBeam.Value.Item1.id),
				frame = (controller.collection, model.frame.id),
			}, this.view.focusContext, null, null);
		}

		public void editPalette() {
			UIFrameworkUtils.leaveToController<TemplateBeamActivity>(new beam_palette_activity_context() {
				frameDesignId = model.frame.id,
				frameCollection = this.controller.collection
			}, this.view.focusContext, null, null);
		}

		private Vector toScreen(vector_with_units world) {
			return RenderUtils.toScreen(view.worldToScreen, world);
		}

		private vector_with_units toWorld(Vector screen) {
			// Uses the inverse of worldToScreen and tags the result with the frame's own units.
			return RenderUtils.toWorld(view.worldToScreen.Inverse, screen, new LightweightUserUnitsFacade(model.frame.format.units));
		}

		private (frame_node node, double distance, Vector snapped)? maybeOverlapNode(Vector screenPoint, bool extended, string exclude = null) {
			return HitMath.maybeOverlapNode(model.frame, screenPoint, view.worldToScreen, excludeId: exclude, extended: extended);
		}

		/// <summary>
		/// Checks targets in this order: the selected node, the selected hinge, a node at an end of
		/// the selected connection, any hinge, any node, the selected beam's body, and finally the
		/// nearer of a node or a connection. Because of this order, a selected item keeps winning
		/// touches that overlap a neighbour.
		/// </summary>
		private (frame_node node, frame_connection connection, bool isHingeHit, Vector snapped) bestHit(touch_args args, Dictionary<string, frame_node> nodesLookup, Dictionary<string, frame_connection> connectionLookup, bool extended, SelectionState selection) {
			var maybeNodeHit = this.maybeOverlapNode(args.location, extended);
			var selConnection = selection.selectedConnection != null ? connectionLookup.tryGet(selection.selectedConnection) : null;
			// True when the node hit is an endpoint of the selected connection. If neither exists,
			// both sides are null and this is true, but each use below either also requires both
			// or passes on selConnection, which is then null.
			var isTouchingSelectedConnection = selConnection?.nodeA == maybeNodeHit?.node?.id || selConnection?.nodeB == maybeNodeHit?.node?.id;
			var selNode = selection.selected != null ? nodesLookup.tryGet(selection.selected) : null;

			if (selNode != null) {
				var isNodeHit = HitMath.isNodeHit(selNode, view.worldToScreen, args.location, true);
				if (isNodeHit.HasValue) {
					return (selNode, isTouchingSelectedConnection ? selConnection : null, false, isNodeHit?.position);
				}
			}

			if (selection.selectedHingeNode != null && nodesLookup.tryGet(selection.selectedHingeNode) != null) {
				var hit = HitMath.isHingeHit(connectionLookup[selection.selectedConnection], nodesLookup, view.worldToScreen, args.location, true);
				if (hit.HasValue && hit?.node?.id == selection.selectedHingeNode) {
					return (nodesLookup[selection.selectedHingeNode], connectionLookup[selection.selectedConnection], true, hit?.hingeLocation);
				}
			}

			if (selection.selectedConnection != null && maybeNodeHit != null && isTouchingSelectedConnection) {
				return (nodesLookup[maybeNodeHit?.node.id], selConnection, false, maybeNodeHit?.snapped);
			}
			var hingeHit = HitMath.hingeHitTest(model, args.location, nodesLookup, view.worldToScreen);
			if (hingeHit != null) {
				return (hingeHit?.nodeModel, hingeHit?.connectionModel, true, hingeHit?.hingeLocation);
			}
			if (maybeNodeHit != null) {
				return (maybeNodeHit?.node, null, false, maybeNodeHit?.snapped);
			}

			// Touching the body of the selected beam keeps it selected, even if another beam lies
			// closer.
			if(selection.selectedConnection != null && HitMath.isBeamHit(view.hitRects.toLookup()[selection.selectedConnection].single(), view.worldToScreen, args.location) is var proximity && proximity.HasValue) {
				return (null, connectionLookup[selection.selectedConnection], false, null);
			}

			var connection = HitMath.connectionHitTest(model, args.location, view.hitRects, view.worldToScreen);
			// Drops the node when the beam is nearer. This is a lifted comparison, so if either
			// distance is null the node is kept.
			if (maybeNodeHit?.distance > connection?.beamScreenToWorldDistance) {
				maybeNodeHit = null;
			}
			return (maybeNodeHit?.node, connection?.connection, false, maybeNodeHit?.snapped);
		}

		private vector_with_units toWorldAndSnap(Vector src) {
			var world = this.toWorld(src);
			return this.snap(world);
		}

		private vector_with_units snap(vector_with_units src) {
			// The snap step is a tenth of the view's world increment. For example, an increment of
			// 5 user units gives a step of 0.5. Each axis keeps its own units.
			var snapAmount = this.view.worldIncrementUserUnits / 10;
			var x = GridClampHelper.snapValue(src.x.ValueInUserUnits, snapAmount);
			var y = GridClampHelper.snapValue(src.y.ValueInUserUnits, snapAmount);
			return new vector_with_units() {
				x = x.withUnitsOf(src.x.UserUnits),
				y = y.withUnitsOf(src.y.UserUnits)
			};
		}
	}

	internal class EmbeddedBeamDesignView : DesignView {

		private string frameCollection;
		private FrameViewModel frameModel;
		private string maybeBeamId;
		/// <summary>
		/// Revision of the design last fully loaded. applyProps compares against it to skip a full
		/// resume.
		/// </summary>
		private string lastBeamDesignRevision;

		/// <summary>
		/// Turns off its own toolbar and numpad and marks itself as an embedded frame beam.
		/// </summary>
		public EmbeddedBeamDesignView(ixsavo.view.controllers.InputFocusController inputFocusController) {
			enableTopToolbar = false;
			enableSelfNumpad = false;
			isFrameBeam = true;
			isEmbeddedFrameBeam = true;
			controller = new ixsavo.view.design.controller.BeamDesignViewController(false, false, inputFocusController, false, true) {
			};
		}

		public override void style() {
			base.style();
			this.backgroundColor = ShafterPresentation.Current.applicationPanelBackground;
		}

		public void receiveProps(string frameCollection, FrameViewModel frameModel) {
			this.frameCollection = frameCollection;
			this.frameModel = frameModel;
		}

		public void receiveProps(string maybeBeamId) {
			this.maybeBeamId = maybeBeamId;
		}

		public bool isDisplayingDesign { get; private set; }

		public void applyProps(bool resetToDesign = false) {
			// LINQ SingleOrDefault throws if more than one beam has this id. With no match, or a
			// null id, nothing is displayed.
			var selectedBeam = frameModel.beams.filter(a => a.Item1.id == maybeBeamId).map(a => a.Item1).SingleOrDefault();
			var selectedDesign = selectedBeam != null ? (this.frameCollection + "/" + frameModel.frame.id + "/frame-beam", (BeamAnalysisModel)JsonUtils.clone<BeamAnalysisFile>(selectedBeam)) : new (string, BeamAnalysisModel)?();
			// Set synchronously, before the queued UI work, so callers can read it right away.
			isDisplayingDesign = selectedDesign != null;
			UIFramework.Current.runOnMainThreadAsync(() => {
				this.contentScrollView.hidden = selectedDesign == null;
				if (selectedDesign == null) {
					return;
				}
				// For the same revision with no forced reset, only the frame reference and the
				// results are refreshed. Otherwise the revision is recorded and the controller
				// resumes with the design and its frame.
				if (!resetToDesign && selectedDesign?.Item2?.revision == this.lastBeamDesignRevision) {
					this.controller.model.frame = frameModel;
					this.controller._intializeResults(false);
					return;
				}
				this.lastBeamDesignRevision = selectedDesign?.Item2?.revision;
				this.controller.resume(selectedDesign.Value.Item1, selectedDesign.Value.Item2, (frameCollection, frameModel));
			});
		}
    }

	internal class FrameBeamDesignViewActivity : AbstractDesignViewActivity {

		public override void create() {
			base.create();
			this.view = new ixsavo.view.design.editor.DesignView() {
				controller = new ixsavo.view.design.controller.BeamDesignViewController(false, false, null, null, true),
				backgroundColor = ShafterPresentation.Current.lightThemeAlpha.solidBackground,
				focusContext = new FocusContext("design-view-focus-context"),
				userContext = this.userContext,
				isFrameBeam = true,
				exportEnabled = false
			};
		}

		public override void wireEvents() {
			base.wireEvents();
			// After each persist of the beam, sends the new beam id and revision to the frame, but
			// only when the context names a frame.
			view.controller.onPersisted = (model, _) => {
				edit_design_context context = getContext<edit_design_context>();
                if (!context.frame.HasValue) {
					return;
                }
				FrameDesignEditClient.applyUpdatedBeam(userContext, (context.frame.Value.Item1, context.frame.Value.Item2, null), (model.id, model.revision));
			};
		}

		public override void unwireEvents() {
			base.unwireEvents();
			// Clears the callback so persists after leaving no longer update the frame.
			view.controller.onPersisted = null;
		}

		public override void viewWillAppear() {
			base.viewWillAppear();
			edit_design_context context = getContext<edit_design_context>();
			// Expects the context to carry a frame here, since frame.Value is read without the
			// check made in wireEvents.
			view.controller.editStart(context.beamDesign, context.frame.Value);
		}
	}
}

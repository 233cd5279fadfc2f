/*
 * Keeps the frame editor's interaction state (selection, dragging and drawing) as immutable
 * records and replaces it with modified copies on each gesture. Methods that change
 * selectedConnection go through _updateBeamSelection, which notifies the view's router and the
 * tool panel only when that connection actually changes. Selection, preselection, drawing-start
 * and drag-start setters then refresh button visibility on the view and invalidate it for redraw.
 * The drag and drawing update methods take a state snapshot from the caller and only replace the
 * state, with no refresh. The view field must be assigned before any method that uses it.
 */
using frame.model.file;
using frame.view.editor.view;

namespace frame.view.editor.controller;

internal class FrameInteractionStateController
{

    public FrameEditor view;
    /// <summary>
    /// Replaced only by this class's methods, each assigning a new record instead of mutating the
    /// current one.
    /// </summary>
    public InteractionState state { get; private set; } = new InteractionState();

    public void reset()
    {
        state = new InteractionState();
    }

    public void startDrawingMode()
    {
        var previousState = state;
        // Drops the whole selection but keeps the dragging and drawing parts, and notifies of a
        // beam deselection if a connection was selected.
        var s = this.state with {
            selection = new SelectionState(){}
        };
        var nextState = state = s;
         _updateBeamSelection(previousState, nextState);
    }

    public void initDragging(InteractionState _s)
    {
        // The caller's snapshot, not the current state, is the base, so any change made to state
        // since that snapshot was taken is overwritten.
        state = _s with
        {
            dragging = _s.dragging with
            {
                moved = false
            }
        };
    }
    public void isDragging(InteractionState _s, string hoverId)
    {
        // Records the node under the pointer and marks the drag as having moved.
        state = _s with
        {
            dragging = _s.dragging with
            {
                hover = hoverId,
                moved = true
            }
        };
    }
    public void startSplit(InteractionState _s)
    {
        state = _s with
        {
            dragging = _s.dragging with
            {
                needsSplit = true
            }
        };
    }

    public void drawingMoved(InteractionState _s, (string id, vector_with_units nodePosition)? drawingEnd)
    {
        state = _s with
        {
            drawing = _s.drawing with
            {
                drawingEnd = drawingEnd,
            }
        };
    }


    public void continueSplit(InteractionState _s, string nodeId, string hingeConnectionId,
        bool isNodeElseHinge)
    {
        // For example, isNodeElseHinge true with nodeId n1 sets draggingNode to n1 and
        // draggingHinge to null; false swaps the two. needsSplit is cleared in both cases.
        state = _s with
            {
                dragging = _s.dragging with
                {
                    needsSplit = false,
                    draggingNode = isNodeElseHinge ? nodeId : null,
                    draggingHinge = isNodeElseHinge ? null : nodeId,
                    draggingParentConnection = hingeConnectionId
                }
            };
    }

    public void setDrawingStartNode((string id, vector_with_units position) startNode)
    {
        // A new DrawingState replaces the old one entirely, so any earlier drawingEnd is dropped.
        state = state with
        {
            drawing = new DrawingState(){
                drawingStart = startNode
            }
        };
        view._updateDeleteButtonVisibility();
        view._updateHingeButtonsVisibility();
        view._updateNodeConstraintButtonsVisibility();
        view._updateEditBeamButtonVisibility();
        view.invalidate();
    }

    public void setPreSelectedNode(string? nodeId)
    {
        var _state = state;
        // Preselecting a node clears the hinge preselection, so only one kind is preselected at a
        // time.
        state = _state with
        {
            selection = _state.selection with
            {
                preSelected = nodeId,
                preSelectedHingeNode = null
            }
        };
        view._updateDeleteButtonVisibility();
        view._updateHingeButtonsVisibility();
        view._updateNodeConstraintButtonsVisibility();
        view._updateEditBeamButtonVisibility();
        view.invalidate();
    }

    public void setPreSelectedHingeNode(string? hingeNodeId, string? preSelectedHingeConnection)
    {
        var _state = state;
        // Preselecting a hinge clears the node preselection and records the hinge's connection.
        state = _state with
        {
            selection = _state.selection with
            {
                preSelected = null,
                 preSelectedHingeNode = hingeNodeId,
                 preSelectedHingeConnection = preSelectedHingeConnection
            }
        };
        view._updateDeleteButtonVisibility();
        view._updateHingeButtonsVisibility();
        view._updateNodeConstraintButtonsVisibility();
        view._updateEditBeamButtonVisibility();
        view.invalidate();
    }

    public void setDraggingNode(string nodeId)
    {
        var _state = state;
        // The selection is kept, while dragging is reset to a new state that holds only this node.
        state = _state with
        {
            selection = _state.selection,
            dragging = new DraggingState()
            {
                draggingNode = nodeId
            }
        };
        view._updateDeleteButtonVisibility();
        view._updateHingeButtonsVisibility();
        view._updateNodeConstraintButtonsVisibility();
        view._updateEditBeamButtonVisibility();
        view.invalidate();
    }

    public void setSelectedNode(string? id, string? selectedConnection)
    {
        var previousState = state;
        var _state = state;
        // Selecting a node clears preselections and any hinge selection and resets dragging, while
        // the connection selection takes the given value.
        var s = _state with
        {
            selection = _state.selection with
            {
                selected = id,
                preSelected = null,
                preSelectedHingeNode = null,
                selectedHingeNode = null,
                selectedConnection = selectedConnection
            },
            dragging = new DraggingState()
            {
            }
        };
        var nextState = state = s;
        _updateBeamSelection(previousState!, nextState);
        view._updateDeleteButtonVisibility();
        view._updateHingeButtonsVisibility();
        view._updateNodeConstraintButtonsVisibility();
        view._updateEditBeamButtonVisibility();
        view.invalidate();
    }

    public void setHingeSelectedNode(string? hingeNode, string? selectedHingeConnection)
    {
        var previousState = state;
        var _state = state;
        var s = _state with
        {
            selection = _state.selection with
            {
                preSelected = null,
                preSelectedHingeNode = null,
                selected = null,
                selectedHingeNode = hingeNode,
                selectedConnection = selectedHingeConnection
            },
            dragging = new DraggingState()
        };
        var nextState = state = s;
        _updateBeamSelection(previousState!, nextState);
        view._updateNodeConstraintButtonsVisibility();
        view._updateHingeButtonsVisibility();
        view.invalidate();
    }
    public void setSelectedConnection(string connectionId, bool isLoadSelected)
    {
        var previousState = state;
        var _state = state;
        var s = _state with
        {
            selection = new SelectionState()
            {
                selectedConnection = connectionId,
                isLoadSelected = isLoadSelected
            },
            dragging = new DraggingState()

        };
        var nextState = state = s;
        _updateBeamSelection(previousState!, nextState);
        view._updateDeleteButtonVisibility();
        view._updateEditBeamButtonVisibility();
        view.invalidate();
    }

    public void clearInteractionState()
    {
        var previousState = state;
        // The state is cleared before the buttons are refreshed so the view reads the empty state,
        // and the beam selection is updated from the saved previous state.
        var _state = state = new InteractionState();
        view._updateHingeButtonsVisibility();
        view._updateNodeConstraintButtonsVisibility();
        view._updateDeleteButtonVisibility();
        view._updateEditBeamButtonVisibility();
        view.invalidate();
        _updateBeamSelection(previousState, _state);
        jalrofen.view.UIFramework.Current.clearPortableFocus();
    }

    private void _updateBeamSelection(InteractionState oldState, InteractionState newState)
    {
        // If the selected connection is unchanged, for example when selecting another node with
        // the same connection c1, the router and the tool panel are not notified.
        if (oldState.selection.selectedConnection == newState.selection.selectedConnection)
        {
            return;
        }
        view.router.onBeamSelectionChanged(newState.selection.selectedConnection);
        view.controller.displaySelectedBeamInToolPanel(newState.selection.selectedConnection);
    }
}

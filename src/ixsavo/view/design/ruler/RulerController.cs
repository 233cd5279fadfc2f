/*
 * Drives the draggable ruler marker on the diagrams. A drag begins by noting the touch offset from
 * the marker and the starting position for cancel. Each move turns the screen x into a beam
 * coordinate through the diagrams controller, then snaps and clamps it to the visible span and
 * writes it to the ruler model. After each move the position labels are refreshed and the
 * controller is marked dirty, so that it recomputes results and the equation range. Cancel
 * restores the saved position.
 */
using jalrofen.utils;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.view.beam;
using ixsavo.view.design.plot;
using ixsavo.view.design.plot.ruler;
using static ixsavo.view.beam.controller.GridClampHelper;

namespace ixsavo.view.design.ruler;

class RulerController : ITouchableController, ISelectableController
{
    public RulerView rulerView;

    public DiagramsInteractionController diagramsInteractionController;
    public string unitSemantic { get; set; }

    /// <summary>
    /// Non-null only during a drag. cancelDraggingState uses it to tell whether there is anything
    /// to restore.
    /// </summary>
    private value_with_units? originalPositionForCancel;

    /// <summary>
    /// The distance between the touch point and the marker, kept so the marker does not jump under
    /// the finger when the drag starts.
    /// </summary>
    private double touchOffset;

    private RulerPseudoModel rulerModel => rulerView.rulerModel;

    public void updateViewModel()
    {
        // The left label shows the position relative to xMin in the model's user units. For
        // example, xMin 2 and position 5 show 3.
        rulerView.leftPositionLabelController.MarkerValue = (rulerModel.position.ValueInDefaultUnits - diagramsInteractionController.xMin).withDisplayUnitsOf(rulerModel.position.UserUnits);
        rulerView.leftPositionLabelController.maxValue = diagramsInteractionController.xSpan;
        // The right label always shows the whole span, in the ruler's right-side display units.
        rulerView.rightPositionLabelController.MarkerValue = diagramsInteractionController.xSpan.ConvertUnits(rulerModel.rightSideDisplayUnits);
        rulerView.rightPositionLabelController.maxValue = diagramsInteractionController.xSpan;
    }

    public void beginDraggingState(Vector location, Vector velocity)
    {
        originalPositionForCancel = rulerModel.position;
        touchOffset = location.X - rulerView.rulerScreenLocation;
    }

    public bool UpdateDrag(Vector location, Vector velocity)
    {
        applyScreenLocation(location.X - touchOffset, true);
        propagateUpdate();
        // Always returns false, whatever the drag did.
        return false;
    }

    public void endDraggingState()
    {
        originalPositionForCancel = null;
    }

    public void cancelDraggingState()
    {
        if (originalPositionForCancel is null)
        {
            return;
        }
        // Restores the position saved at drag start and pushes it out just like a drag move would.
        rulerModel.position = originalPositionForCancel.Value;
        originalPositionForCancel = null;
        updateViewModel();
        propagateUpdate();
    }

    private void propagateUpdate()
    {
        diagramsInteractionController.setRulerDirty();
        // Marking the ruler dirty alone is not enough; the equation range must also be recomputed.
        diagramsInteractionController.onUpdateEquationRange();
    }

    /// <summary>
    /// moves the model according to x by snapping it to a computed grid. Does this without redrawing the token.
    /// </summary>
    private void applyScreenLocation(double screenLocation, bool snapToGrid)
    {
        // Clamping to the ruler view's frame first keeps a drag past either edge at the nearest
        // end.
        screenLocation = MathUtils.clamp(screenLocation, rulerView.frame.Left, rulerView.frame.Right); //make sure the ruler is clamped to the view

        var beamLocationX
            = diagramsInteractionController.view.getXWorldCoordinate(screenLocation); //convert to beam coordinates

        setModelLocation(beamLocationX, snapToGrid);
    }

    public void setModelLocation(double beamLocationX, bool snapToGrid)
    {
        var xStart = diagramsInteractionController.xMin;

        // the clamping here is ok because the beam location is in rendered beam display space
        var clampedAbsoluteX = snapAndClamp(
            (beamLocationX - xStart).withDisplayUnitsOf(rulerModel.position.UserUnits), 0,
            diagramsInteractionController.xSpan.ValueInDefaultUnits, snapToGrid, rulerView.frame.Width);

        // convert the modelX of the beam coordinate to a global x value, where 0 is the left side of the beam
        rulerModel.position =
            (clampedAbsoluteX.ValueInDefaultUnits + xStart).withDisplayUnitsOf(clampedAbsoluteX.UserUnits);
        updateViewModel();
    }

    /// <summary>
    /// Unlike a drag, a typed label value only marks the ruler dirty and does not recompute the
    /// equation range.
    /// </summary>
    public void onLabelValueChange()
    {
        updateViewModel();
        diagramsInteractionController.setRulerDirty();
    }

    /// <summary>
    /// Replaces the view's model and refreshes the labels. ChartPage calls this on every update so
    /// the ruler follows the controller's current model.
    /// </summary>
    public void initModel(RulerPseudoModel rulerModel)
    {
        this.rulerView.rulerModel = rulerModel;
        updateViewModel();
    }

    public jalrofen.drawing.rectangle[] getPrimaryHitRegions() => new[] { rulerView.getHitRegion() };
}

using System.IO.Pipes;
using jalrofen.config;
using jalrofen.drawing;
using ixsavo.view.numpad;
using ixsavo.view.beam;
using ixtaro.numerics;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using ixsavo.view.design.controller;
namespace ixsavo.view.design.numpad
{
    internal class HookableNumpadView : NumpadEditPortableView
    {
        /// <summary>
        /// To be wired up to a model.
        /// </summary>
        bool isNumpadWiredToAModel => labelBinding != null;

        protected override bool IsHorizontalNumpadMode => BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad;

        public void wireUpSelectionToNumpad(BindableLabelController controller,
                                LightweightUserUnitsFacade userUnits)
        {
            this.unitSettings = userUnits;
            this.labelBinding = controller;
            this.labelBinding.startBlinking();

            setFocusedLabel(controller?.Label);

            updateModelStateUsingModel();
            updateViewStateFromModelState();
            invalidate();
        }

        public void unwireSelectionFromNumpad()
        {
            labelBinding?.onStopEditing();
            labelBinding = null;
            unsetFocusedLabel();
        }

        ///<summary>Call this when the model links to a numpad edit
        ///of a diagram return indicator is bound to the numpad, and
        ///the model adjusts it to under a distance event on the diagram
        ///window itself. This adjusting happens through such a circuitous
        ///route stretching from here through the document viewer
        ///back to gestures in there that that it seems cleanest to
        ///present it as a separate signal here.
        ///</summary>
        public void valuesWereChangedThroughTouchHandler()
        {
            if (!isNumpadWiredToAModel)
                return;
            updateModelStateUsingModel();
            updateViewStateFromModelState();
            invalidate();
        }
    }
}

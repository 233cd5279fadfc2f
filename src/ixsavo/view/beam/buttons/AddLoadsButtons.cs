/*
 * Builds the palette of buttons that drop new loads and, optionally, supports onto the beam. Each
 * button's drag callback creates a fresh model in the beam view's user units and adds it to both
 * the view and the model through the beam view's controller. It then places the new load's sprite
 * at the finger, updates the model from that view state, and hands the drag to the new load's own
 * controller. draw chooses each icon's pen by whether the button's type is a load type or a
 * support type.
 */
using Android.Widget;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.model;
using ixsavo.model.design.loads;
using ixsavo.view.beam.controller;
using System;
using System.Linq;

namespace ixsavo.view.beam.buttons
{
    internal class AddLoadButtons : ButtonView
    {

        public AddLoadButtons(BeamView beamView)
        {
            this.beamView = beamView;
        }

        /// <summary>
        /// Buttons always starts with force, moment and distributed; when enableSupports is true,
        /// pin, fixed, spring and horizontal_roller follow, giving 7 buttons instead of 3. Each
        /// lambda builds a new model on every drag, so two drags from one button yield two separate
        /// loads.
        /// </summary>
        public void wireUpButtons(bool enableSupports)
        {
            var forceButton = new ForceButton
            { onBeginDraggingState = (sender, a) => beginDraggingState(sender, ProblemModelCreateHelper.createForce(0d * beamView.userUnits["length"], -1 * beamView.userUnits["force"]), a.location, a.velocity) };
            var momentButton = new MomentButton
            { onBeginDraggingState = (sender, a) => beginDraggingState(sender, ProblemModelCreateHelper.createMoment(0d * beamView.userUnits["length"], -1 * beamView.userUnits["moment"]), a.location, a.velocity) };
            var distributedForceButton = new DistributedForceButton
            { onBeginDraggingState = (sender, a) => beginDraggingState(sender, ProblemModelCreateHelper.createDistributed(0d * beamView.userUnits["length"], -1 * beamView.userUnits["force_density"], 1 * beamView.userUnits["length"], -1 * beamView.userUnits["force_density"]), a.location, a.velocity) };

            var simpleButton = new SimpleButton
            { onBeginDraggingState = (sender, a) => beginDraggingState(sender, ProblemModelCreateHelper.createSupport(0d * beamView.userUnits["length"], "pin"), a.location, a.velocity) };
            var fixedButton = new FixedButton
            { onBeginDraggingState = (sender, a) => beginDraggingState(sender, ProblemModelCreateHelper.createSupport(0d * beamView.userUnits["length"], "fixed"), a.location, a.velocity) };
            // The spring also gets a value of 1 in the user's force_density unit, which the other
            // supports do not take.
            var springButton = new SpringButton
            { onBeginDraggingState = (sender, a) => beginDraggingState(sender, ProblemModelCreateHelper.createSupport(0d * beamView.userUnits["length"], "spring", 1d * beamView.userUnits["force_density"]), a.location, a.velocity) };
            var horizontalRollerButton = new HorizontalRollerButton
            { onBeginDraggingState = (sender, a) => beginDraggingState(sender, ProblemModelCreateHelper.createSupport(0d * beamView.userUnits["length"], "horizontal_roller"), a.location, a.velocity) };

            Buttons = new LoadButton[]
            {
                forceButton,
                momentButton,
                distributedForceButton
            }.concat(enableSupports ? new LoadButton[]
            {
                simpleButton,
                fixedButton,
                springButton,
                horizontalRollerButton,
            } : Array.Empty<LoadButton>()).toArray();
        }

        public override void draw(IGraphics g)
        {
            // Types in LoadType.all get loadIconPen and all others get supportIconPen; the pens
            // are set on each draw, before the base class draws the icons.
            foreach (var button in Buttons)
                button.pen = LoadType.all.Contains(button.loadOrSupportType) ? beamView.stylesheet.loadIconPen : beamView.stylesheet.supportIconPen;
            base.draw(g);
        }

        /// <summary>
        /// Returns the new load's controller, which LoadButton.beginDraggingState stores in its
        /// loadController. This code expects a SinglePointController or a
        /// DistributedForceController; any other kind reaches the else branches, where the `as`
        /// cast gives null.
        /// </summary>
        public AbstractLoadOrSupportInteractionController beginDraggingState(LoadButton button, IThingOnABeam newModel,
            Vector location, Vector velocity)
        {
            // The load is added to the view and the model before anything is positioned, so the
            // controller returned here already owns a loadView.
            var loadController = beamView.controller.addLoadToViewAndModel(newModel);
            if (loadController is SinglePointController)
                (loadController as SinglePointController).setButtonSpriteAtScreenLocation(location);
            else
                (loadController as DistributedForceController).setButtonSpriteAtScreenLocation(location);



            // The model is updated from the view's next state after the sprite is placed, so the
            // load's stored position comes from the finger location.
            if (loadController is SinglePointController)
                beamView.loadViewModelController.updateModelFromNextViewState(beamView, loadController as SinglePointController, false);
            else
                beamView.loadViewModelController.updateModelFromNextViewState(beamView, loadController as DistributedForceController, false);
            // Dragging starts last; the base beginDraggingState reads
            // loadView.nextState.screenLoadOrigin to work out the finger's horizontal offset from
            // the load.
            loadController.beginDraggingState(location, velocity);
            return loadController;
        }
    }
}

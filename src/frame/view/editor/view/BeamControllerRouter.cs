/*
 * Sends touches, keys and focus changes either to the per-beam controller of the selected
 * connection or to the frame-wide FrameInteractionController. A dom record holds the current
 * model, one BeamInteractionController per connection, and the latest solver results. The
 * controllers are rebuilt from each new model and updated from each new set of results. A gesture
 * claimed by a beam in onTouchesBegan is remembered in touchesBeganBeamId, so its moves, end and
 * cancel go to that same beam. Edits made inside a beam controller come back through callbacks
 * keyed by connection id and are passed to the design controller's edit handler.
 */
using System;
using Android.Graphics;
using Android.Util;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.model;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.view.beam.controller;
using ixsavo.view.client;
using ixsavo.view.controllers;
using System.Collections.Generic;
using sys = System;
using System.Linq;
using frame.model.file;
using frame.model.api;
using frame.service;

using tup = System.ValueTuple<ixsavo.view.beam.controller.BeamInteractionController, frame.model.file.frame_connection>;
using tup_arr = System.ValueTuple<string, ixsavo.view.beam.controller.BeamInteractionController>;
using frame.view.editor.controller;
using ixtaro.frame.model;

namespace frame.view.editor.view
{
    class BeamControllerRouter
    {
        /// <summary>
        /// Replaced on every receiveProps call and set to null by reset; getBeamController reads
        /// it, so a model must be received before any touch or key is routed.
        /// </summary>
        public dom dom;

        /// <summary>
        /// Id of the beam whose controller claimed the current gesture; null means the frame
        /// interaction owns it.
        /// </summary>
        string touchesBeganBeamId;

        /// <summary>
        /// Beam that last received selection, kept so its interaction state can be cleared when
        /// selection moves elsewhere.
        /// </summary>
        string previousFocusedBeam;

        public string selectedBeamId;

        FrameDesignViewController controller => this.interaction.view.controller;

        public FrameInteractionController interaction { get; set; }

        public bool readOnly { get; set; } = false;

        /// <summary>
        /// False when nothing is selected or the selected id has no controller.
        /// </summary>
        public bool isInteracting
        {
            get
            {
                var controller = this.getBeamController(this.selectedBeamId);

                return controller == null ? false : controller.isDragging || controller.isSomethingSelected();
            }
        }

        /// <summary>
        /// The selected beam gets first refusal only in move mode; if it is not hit, or in any
        /// other mode, the frame interaction takes the touch.
        /// </summary>
        public bool onTouchesBegan(touch_args args)
        {
            if (this.interaction.currentMode == mode.move && this.selectedBeamId != null && this.routeBeamViewTouchesBegan(args))
            {
                return true;
            }

            return this.interaction.onTouchesBegan(args);
        }

        bool routeBeamViewTouchesBegan(touch_args args)
        {
            var controller = this.getBeamController(this.selectedBeamId);

            // Only the selected beam is hit-tested; a miss leaves touchesBeganBeamId null, so the
            // rest of the gesture goes to the frame.
            this.touchesBeganBeamId = controller.hitTest(args) != null ? this.selectedBeamId : null;

            var controller2 = this.getBeamController(this.touchesBeganBeamId);

            controller2?.touchesBegan(args);

            return controller2 != null;
        }

        public void onTouchesMoved(touch_args args)
        {
            var controller = this.getBeamController(this.touchesBeganBeamId);

            controller?.touchesMoved(args);

            // A gesture claimed by a beam never reaches the frame interaction.
            if (controller != null)
            {
                return;
            }

            this.interaction.onTouchesMoved(args);
        }

        public void onTouchesEnded(touch_args args)
        {
            if (this.touchesBeganBeamId != null)
            {
                var controller = this.getBeamController(this.touchesBeganBeamId);

                controller?.touchesEnded(args);
                controller?.displayAddLoadButtons(true);
            }
            else
            {
                // The selection before the frame interaction ends the touch is compared with the
                // element that call returns; only when they match does that beam also get the end
                // and show its add-load buttons.
                var beamId = this.selectedBeamId;

                if (this.interaction.onTouchesEnded(args).Item2?.id == beamId)
                {
                    var controller2 = this.getBeamController(beamId);
                    controller2?.touchesEnded(args);
                    controller2?.displayAddLoadButtons(true);
                }
            }

            // Cleared on every end so the next gesture starts unclaimed.
            this.touchesBeganBeamId = null;
        }

        public void onTouchesCancelled(touch_args args)
        {
            // With no claimed beam the lookup gets a null id and returns null, so only the frame
            // interaction is cancelled.
            this.getBeamController(this.touchesBeganBeamId)?.touchesCancelled();

            if (this.touchesBeganBeamId != null)
            {
                this.touchesBeganBeamId = null;
                return;
            }

            this.interaction.onTouchesCancelled(args);
        }

        public void receiveProps(FrameViewModel _model)
        {
            this.dom = BeamControllerRouter.recreateDom(_model, this.dom, this.readOnly, this.controller.inputFocusController, this);
            this.interaction.view.invalidate();
        }

        public void receiveProps((frame_results?, frame_solver_output_flags) results)
        {
            this.dom = BeamControllerRouter.applyResults(this.dom, results);
            this.interaction.view.invalidate();
        }

        /// <summary>
        /// Controllers are matched to connections by id: a known id reuses its old controller, so
        /// that beam keeps its view state. A new id gets a freshly wired controller, and ids no
        /// longer in the model are dropped. The result follows the order of
        /// _model.frame.connections. Each connection id must also be a beam id in _model.beams, and
        /// its length and angle must be computable, or the indexer or .Value throws.
        /// </summary>
        public static dom recreateDom(FrameViewModel _model, dom previous, bool readOnly, InputFocusController inputFocusController, BeamControllerRouter router)
        {
            // With no previous dom every connection gets a new controller.
            var oldControllerLookup = (previous?.beamControllers.toDictionary() ?? new Dictionary<string, BeamInteractionController>());

            var beamLookup = _model.beams.map(a => (a.Item1.id, a.Item1)).toDictionary();

            tup_arr[] newControllers = _model.frame.connections.map(connection =>
            {
                var id = connection.id;
                if (oldControllerLookup.TryGetValue(id, out BeamInteractionController found))
                {
                    return (id, found, connection);
                }
                else
                {
                    var ctrl = BeamInteractionController.createAndWireUpBeamViewController(IGInstance.current, new jalrofen.utils.AnimationService(), false, false, false);
                    ctrl.interactiveReadOnlyMode = readOnly;
                    ctrl.setHideLoadButtonsByDefault(true); // for now, we hide these buttons always, unless the beam is selected or focused.
                    // Callbacks capture the connection id rather than the controller, so the
                    // router learns which beam changed; a null router turns them into no-ops.
                    ctrl.modelChanged = () =>
                    {
                        router?.onBeamModelChanged(id);
                    };
                    ctrl.modelChanging = () =>
                    {
                        router?.onBeamModelChanging(id);
                    };
                    ctrl.selectionChanged = () =>
                    {
                        router?.onBeamModelSelectionChanged(id);
                    };

                    ctrl.clearGlobalAppFocus = () =>
                    {
                        UIFrameworkUtils.clearAllFocus(ctrl);
                    };

                    // In read-only mode no numpad hooks are attached, so a beam cannot start
                    // numpad editing.
                    if (!readOnly)
                    {
                        ctrl.syncNumpadWithTouchUpdate = () =>
                        {
                            inputFocusController?.syncNumpadWithTouchUpdate();
                        };

                        ctrl.triggerStartOrUpdateNumpadMode = bindingTuple =>
                        {
                            inputFocusController?.triggerStartOrTransferNumpadMode(
                                null,
                                bindingTuple.Item2,
                                bindingTuple.Item1,
                                ctrl,
                                () =>
                                {
                                    router?.onPersistNumpadChanges(id);
                                });
                        };
                    }

                    ctrl.invalidateBackLayer = () =>
                    {
                        router?.onInvalidateRequested();
                    };
                    ctrl.invalidateFrontLayer = () =>
                    {
                        router?.onInvalidateRequested();
                    };
                    ctrl.invalidateParentControls = () =>
                    {
                        // no-op. We never need to invalidate paraent controls for a beam,
                        // since these beams are not placed on top of each other.
                    };

                    return (id, ctrl, connection);
                }
            }).map(a =>
            {
                var beam = beamLookup[a.Item1];

                var (length, angle1) = FrameBeamClient.computeBeamLengthAndAngle(_model.frame, a.Item3).Value;

                a.Item2.setModelAndSyncView(
                    beam,
                    length,
                    angle1,
                    // reactions are always set through the results receiver.
                    null);

                return (a.Item1, a.Item2);
            }).toArray();

            // The with copy keeps the previous results and message while replacing the model and
            // the controller list.
            return (previous ?? new dom()) with
            {
                model = _model,
                beamControllers = newControllers,
            };
        }

        /// <summary>
        /// Walks the existing controllers rather than the connections, so dom.beamControllers and
        /// dom.model must describe the same set of ids; a missing connection or beam id throws in
        /// the indexer.
        /// </summary>
        static dom applyResults(dom dom, (frame_results?, frame_solver_output_flags) results)
        {
            var _model = dom.model;

            var beamLookup = _model.beams.map(a => (a.Item1.id, a.Item1)).toDictionary();

            // Null when the solver returned no results, which makes every maybeReaction below null
            // as well.
            var maybeReactionLookup = results.Item1?.beams.map(a => (a.Item1, a.Item2)).toDictionary();

            var connectionsById = _model.frame.connections.map(a => (a.id, a)).toDictionary();

            var newControllers = dom.beamControllers.map(a =>
            {
                var connection = connectionsById[a.Item1];

                var beam = beamLookup[a.Item1];

                var maybeReaction = maybeReactionLookup?.maybeGet(a.Item1);

                ixsavo.model.design.loads.LoadModel[] reactions = maybeReaction.flatMap2(r => r.reactions).toArray();

                var (length, angle1) = FrameBeamClient.computeBeamLengthAndAngle(_model.frame, connection).Value;

                a.Item2.setModelAndSyncView(
                    beam,
                    length,
                    angle1,
                    reactions);

                return (a.Item1, a.Item2);
            }).toArray();

            // The solver flags are stored as the dom's message alongside the raw results.
            return dom with
            {
                beamControllers = newControllers,
                results = results.Item1,
                message = results.Item2,
            };
        }

        /// <summary>
        /// A committed numpad edit is reported the same way as a direct model change from the beam
        /// controller.
        /// </summary>
        void onPersistNumpadChanges(string id)
        {
            this.controller.edit.onBeamModelChangedInFrameEditor(id);
        }

        void onBeamModelChanged(string id)
        {
            this.controller.edit.onBeamModelChangedInFrameEditor(id);
        }

        void onBeamModelChanging(string id)
        {
        }

        void onBeamModelSelectionChanged(string id)
        {
        }

        void onInvalidateRequested()
        {
            this.interaction.view.invalidate();
        }

        /// <summary>
        /// Example: selecting A and then B clears A's interaction and records B; selecting B again
        /// clears nothing. Choosing null clears the previous beam, and the lookup then returns
        /// null, so no buttons are shown.
        /// </summary>
        public void onBeamSelectionChanged(string maybeId)
        {
            // on each new focus, we make sure to clear our previous beam-based interaction
            // state
            this.selectedBeamId = maybeId;
            if (this.selectedBeamId != this.previousFocusedBeam)
            {
                var previous = this.getBeamController(this.previousFocusedBeam);

                previous?.triggerClearInteractionConditionally(null);

                this.previousFocusedBeam = maybeId;
            }

            var controller = this.getBeamController(maybeId);

            // Show the Add Load buttons for this beam.
            controller?.displayAddLoadButtons(true);
        }

        /// <summary>
        /// Returns false when no beam is selected, leaving the key unhandled for the caller.
        /// </summary>
        public bool onKeyInput(string characters, SpecialKey? specialKey)
        {
            var beamController = this.getBeamController(this.selectedBeamId);

            return beamController?.handleKey(specialKey) ?? false;
        }


        public void clearFocus(FocusableView excludedView)
        {
            var beamController = this.getBeamController(this.selectedBeamId);

            beamController?.triggerClearInteractionConditionally(excludedView);
        }

        /// <summary>
        /// A null id always yields null; two controllers with the same id would make
        /// SingleOrDefault throw, so connection ids must be unique.
        /// </summary>
        BeamInteractionController getBeamController(string id)
        {
            return this.dom.beamControllers
            .filter(a => id != null && a.Item1 == id)
            .map(a => a.Item2)
            .SingleOrDefault();
        }

        /// <summary>
        /// Clears the dom too, so receiveProps must supply a model before the router is used again.
        /// </summary>
        public void reset()
        {
            this.dom = null;
            this.touchesBeganBeamId = null;
            this.previousFocusedBeam = null;
            this.selectedBeamId = null;

            this.interaction.stateController.reset();
        }
    }
}

/*
 * Routes touch, key and programmatic input on a rotatable beam drawing into hovering, selection,
 * dragging, label editing and adding, copying or deleting loads and supports. A static factory
 * builds the view, this controller and its helpers and links them to each other. Touch handlers
 * map screen points into the beam's frame, hit-test the view, and move objects between
 * Preselection (what the finger is on now) and lastSelected (the committed selection). Changes
 * raise the rear-view and front-view dirty flags, and invokeInvalidates turns raised flags into
 * layer redraw callbacks. Host-assigned callbacks such as modelChanged, selectionChanged and
 * clearGlobalAppFocus report changes outward.
 */
using Android.Content;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util;
using jalrofen.utils;
using jalrofen.util.collections;
using jalrofen.vectors;
using jalrofen.view;
using ixtaro.numerics;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.view.beam.buttons;
using System;
using System.Linq;

namespace ixsavo.view.beam.controller {
    /// <summary>
    /// Acts as the controller of a BeamView; the view holds a back-reference to it through
    /// view.controller.
    /// </summary>
    internal class BeamInteractionController : SelectableController, FocusableView {
        public BeamViewModelController beamViewModelController;
        public FallingLoadMasterController fallingLoadController;

        /// <summary>
        /// Many paths raise these flags; only invokeInvalidates clears them, calling a layer's
        /// invalidate callback when clearFlagMutex on its flag returns true.
        /// </summary>
        internal readonly FlagDebouncer rearViewDirty = new FlagDebouncer("rear-view-dirty-debouncer");
        internal readonly FlagDebouncer frontViewDirty = new FlagDebouncer("front-view-dirty-debouncer");

        /// <summary>
        /// These callbacks have no default and are invoked without a null check, so the host must
        /// assign them before touches, deletes or copies occur; triggerHapticResponse is invoked
        /// with ?. and may stay unset.
        /// </summary>
        public System.Action modelChanging, modelChanged;
        public System.Action<ixtaro.numerics.value_with_units> onBeamLengthChanged;
        public System.Action selectionChanged, syncNumpadWithTouchUpdate;
        public System.Action triggerHapticResponse;

        /// <summary>
        /// Default to no-ops so a host that never assigns them still works.
        /// </summary>
        public System.Action<(BindableLabelController, rectangle)> triggerStartOrUpdateNumpadMode = _ => { };
        public System.Action invalidateFrontLayer { get; set; } = () => { };
        public System.Action invalidateBackLayer { get; set; } = () => { };
        public System.Action invalidateParentControls = () => { };

        /// <summary>
        /// hideLoadButtonsByDefault is the state clearSelectionState resets to;
        /// addLoadModeInitialized lets only the first setHideLoadButtonsByDefault call change
        /// displayingAddLoadButtons.
        /// </summary>
        bool hideLoadButtonsByDefault, addLoadModeInitialized;
        public value_with_units? minimumBeamLength;
        /// <summary>
        /// Reset in touchesBegan and set by touchesMoved while dragging; touchesEnded calls
        /// endDraggingState only when it is true, so a press-and-release without movement does not
        /// end a drag.
        /// </summary>
        bool hasDragged;
        /// <summary>
        /// While either is true, every touch callback raises the matching layer's dirty flag.
        /// </summary>
        public bool wasSelectionDrawnOnRearView, wasSelectionDrawnOnFrontView;

        /// <summary>
        /// Load taken from an add-load button at the start of a drag. touchesEnded clears it, which
        /// keeps the load; touchesCancelled removes it from view and model if it is still set.
        /// </summary>
        private AbstractLoadOrSupportInteractionController nonFinalizedLoad;
        public AbstractLoadOrSupportInteractionController selectionAsLoadController => selection as AbstractLoadOrSupportInteractionController;

        /// <summary>
        /// When true, clearSelectionAndUnhook clears app focus even if there was no selection to
        /// clear.
        /// </summary>
        private bool clearFocusIfNothingIsTapped { get; set; } = true;

        public BeamView view { get; private set; }
        public System.Action clearGlobalAppFocus { get; set; }
        public bool displayingAddLoadButtons { get; private set; }
        /// <summary>
        /// When set, replaces whatever value setHideLoadButtonsByDefault receives.
        /// </summary>
        private bool? enablePlusButtonOverride { get; set; }
        /// <summary>
        /// True when a support is selected and no new load is being dragged in; in this mode
        /// touching a LoadButton drags the button itself instead of creating a load.
        /// </summary>
        public bool changeLoadTypeMode => selectedLoadOrSupport is ConstraintModel && nonFinalizedLoad == null;
        public bool interactiveReadOnlyMode { get; set; }

        /** Can't be any load that's selectable (since it's not a touchable object), so technically a BindableLabelController. */
        public BindableLabelController selectedMarker { get; private set; }

        public LoadOrSupportInteractionController lastSelected { get; private set; }
        public ISelectableController Preselection { get; private set; }

        /// <summary>
        /// lastSelected counts only while its controller is still in view.loadControllers or a drag
        /// is running; after a rebuild that drops it, this reads null even though lastSelected is
        /// unchanged.
        /// </summary>
        public LoadOrSupportInteractionController selection => isAttachedToView(lastSelected) ? lastSelected : null;

        public IThingOnABeam selectedLoadOrSupport => selection?.Model;

        public bool isSomethingSelected() {
            return selection != null;
        }

        /// <summary>
        /// Stricter than isSomethingSelected: a selection whose model has a null id is not treated
        /// as a load or support.
        /// </summary>
        public bool isLoadOrSupportSelected() {
            return selectedLoadOrSupport?.id != null;
        }

        public bool isDragging { get; private set; }
        public bool displayLeftRightButtons { get; set; }

        /// <summary>
        /// The plus button shows only when the add-load buttons are hidden, no load or support is
        /// selected and the view is editable.
        /// </summary>
        public bool displayAddLoadButton {
            get => !displayingAddLoadButtons && !isLoadOrSupportSelected() && !interactiveReadOnlyMode;
        }

        /// <summary>
        /// Builds the view and controller, wires the view back to the controller, then replaces the
        /// initial FallingLoadMasterController with one that can reference the finished controller.
        /// </summary>
        public static BeamInteractionController createAndWireUpBeamViewController(IG graphicsFactory, IAnimationService animationService, bool enableAddSupports = true, bool enableEditBeamLength = true, bool clearFocusIfNothingIsTapped = true, bool? enablePlusButtonOverride = null) {


            var view = new BeamView() {
                graphicsFactory = graphicsFactory,
                enableAddSupportButtons = enableAddSupports,
                enableBeamLengthLabel = enableEditBeamLength,
            };
            view.wireUpButtons();
            var controller = new BeamInteractionController() {
                view = view,
                fallingLoadController = new FallingLoadMasterController(),
                beamViewModelController = new BeamViewModelController() {
                    view = view,
                },
                clearFocusIfNothingIsTapped = clearFocusIfNothingIsTapped,
                enablePlusButtonOverride = enablePlusButtonOverride,
            };
            view.controller = controller;
            // This helper needs a reference to the controller, which exists only after the object
            // initializer above has run.
            controller.fallingLoadController = new FallingLoadMasterController() {
                beamController = controller,
                animationService = animationService,
            };
            return controller;
        }

        public (ISelectableController, double)? hitTest(touch_args args) {
            args = _transform(args);
            return HitController.hitTest(view, args.location);
        }

        /// <summary>
        /// Reports whether a pan at this point belongs to the beam: on any button, during any drag,
        /// or on the object that is already selected.
        /// </summary>
        public bool panCapture(Vector screenLocation) {
            var transformedLocation = _transform(new touch_args() { location = screenLocation, velocity = Vector.dim2 }).location;
            var hit = HitController.hitTest(view, transformedLocation)?.Item1;

            return hit is ButtonController || isDragging || (hit != null && hit == lastSelected);
        }

        /// <summary>
        /// Sets up a touch from the first matching branch: label, add-load button, button in
        /// change-type mode, load or support, else nothing.
        /// </summary>
        public void touchesBegan(touch_args args) {
            args = _transform(args);
            var hit = HitController.hitTest(view, args.location)?.Item1;
            autoInvalidateSpriteLayers(delegate {
                isDragging = false;
                hasDragged = false;

                // A label is only preselected here; editing starts in touchesEnded if the release
                // lands on the same label.
                if (hit is BindableLabelController label && !interactiveReadOnlyMode) {
                    Preselection = label;
                }
                else if (hit is LoadButton button && !interactiveReadOnlyMode && displayingAddLoadButtons) {
                    //This block deals with interactions from an alternate mode:
                    //when you make a selection other than a load (like a label),
                    //then the main "add load" mode becomes deselected.
                    //We can assume in this conditional that we want to add a new
                    //load.
                    clearGlobalAppFocus();
                    // clearSelectionState resets displayingAddLoadButtons to its default, so the
                    // next line hides the buttons again explicitly.
                    clearSelectionState();

                    displayingAddLoadButtons = false;

                    isDragging = true;
                    button.beginDraggingState(args.location, args.velocity);
                    // The button's load becomes the provisional load and both the preselection and
                    // the selection; with isDragging set, touchesMoved forwards movement to it.
                    var newLoad = nonFinalizedLoad = button.loadController;
                    Preselection = lastSelected = newLoad;
                    invalidateParentControls();
                    invalidate();
                    triggerHapticResponse?.Invoke();
                }
                else if (hit is LoadButton btn && !interactiveReadOnlyMode && changeLoadTypeMode) {
                    Preselection = hit;
                    btn.beginDraggingState(args.location, args.velocity);
                    invalidate();
                    triggerHapticResponse?.Invoke();
                }
                else if (hit is AbstractLoadOrSupportInteractionController hitController) {
                    displayingAddLoadButtons = false;
                    Preselection = hit;
                    // Dragging needs a second touch: the first touch on a load only preselects it
                    // and selection happens on release; touching the already selected load again
                    // starts the drag.
                    if (!interactiveReadOnlyMode && lastSelected == hit) {
                        isDragging = true;
                        lastSelected = hitController;
                        hitController.beginDraggingState(args.location, args.velocity);
                    }
                    else {
                        // Preselection changed, so the rear layer is redrawn to show it.
                        rearViewDirty.raiseFlagMutex();
                        triggerHapticResponse?.Invoke();
                    }
                    invalidate();
                }
                else {
                    invokeInvalidates();
                }
            });
        }

        public void touchesMoved(touch_args args) {
            args = _transform(args);
            autoInvalidateSpriteLayers(delegate {
                if (isDragging) {
                    hasDragged = true;
                    // modelChanging fires only when UpdateDrag reports a change.
                    if (lastSelected.UpdateDrag(args.location, args.velocity)) {
                        modelChanging();
                    }
                    syncNumpadWithTouchUpdate();
                }
                else {
                    var hit = HitController.hitTest(view, args.location)?.Item1;
                    // Without a drag, this only tracks the hovered object; labels are not hovered
                    // in read-only mode.
                    Preselection = (interactiveReadOnlyMode && hit is IBeamObjectLabelController) ? null : hit;
                }

                invokeInvalidates();
            });
        }

        public void touchesEnded(touch_args args) {
            args = _transform(args);
            autoInvalidateSpriteLayers(delegate {
                // Clearing this here keeps a newly dragged load, since only touchesCancelled
                // removes a load still marked provisional.
                nonFinalizedLoad = null;
                isDragging = false;
                if (hasDragged) {
                    lastSelected?.endDraggingState();
                }

                var hit = HitController.hitTest(view, args.location)?.Item1;
                // A touch counts as a tap only if the release hits the same object as the
                // preselection; pressing a label and releasing over the beam gives null and goes
                // to the null case.
                var endedOnSamePreselection = Preselection == hit ? Preselection : null;
                var selectionController = lastSelected as AbstractLoadOrSupportInteractionController;
                // A load released off the beam starts the falling animation and returns before the
                // tap handling below.
                if (selectionController != null && triggerFallingLoadConditionally(selectionController)) {
                    clearGlobalAppFocus();
                    return; //We don't want the side effects below to occur.
                }

                switch (endedOnSamePreselection) {
                    // Only labels that implement IBeamViewLabelController with allowEditing set
                    // reach this branch; others fall through the switch.
                    case BindableLabelController label when (label as IBeamViewLabelController)?.allowEditing ?? false:
                        Preselection = null;
                        if (interactiveReadOnlyMode) {
                            break;
                        }
                        triggerHapticResponse?.Invoke();

                        selectedMarker = label;
                        // Selection moves to the label's model controller, or to null when the
                        // label is not an IBeamObjectLabelController.
                        lastSelected = (label as IBeamObjectLabelController)?.viewModelController;

                        // The numpad anchor is the label's hit region grown by 22 on each axis; a
                        // label with no hit region uses an empty rectangle at the origin.
                        var tappedScreenRect = (label.Label.maybeHitRegion ?? rectangle.emptyAtOrigin).Outset(22, 22);
                        triggerStartOrUpdateNumpadMode((label, tappedScreenRect));
                        break;
                    case ButtonController button:
                        Preselection = null;
                        button.endDraggingState();
                        break;
                    case LoadOrSupportInteractionController load:
                        // App focus is cleared only when the tap switches to a different load, not
                        // when the current one is tapped again.
                        var loadControllerChanged = load != lastSelected;
                        lastSelected = load;
                        Preselection = null;
                        if (loadControllerChanged) {
                            clearGlobalAppFocus(); //This cascades to Android FocusEvent in some levels of nesting
                        }

                        if (isLoadOrSupportSelected()) {
                            displayLeftRightButtons = true;
                            invalidateParentControls();
                            selectionChanged();
                        }
                        break;
                    // Released over empty space: with nothing preselected the whole selection is
                    // cleared; otherwise the preselection was abandoned and the touch is treated
                    // as cancelled.
                    case null:
                        if (Preselection == null) {
                            clearSelectionAndUnhook();
                        }
                        else {
                            touchesCancelled();
                        }

                        break;
                }

                invokeInvalidates();
            });
        }

        /// <summary>
        /// Drops the provisional load if one is being added, clears the hover and drag state, and
        /// redraws the rear layer; the committed selection is kept.
        /// </summary>
        public void touchesCancelled() {
            if (nonFinalizedLoad is { } load) {
                nonFinalizedLoad = null;
                removeLoadFromViewAndModel(load);
                modelChanged();
            }
            Preselection = null;
            isDragging = false;
            rearViewDirty.raiseFlagMutex();
            invokeInvalidates();
        }

        /// <summary>
        /// Computes whether anything differs from the reset state before resetting it. With
        /// hideLoadButtonsByDefault false and displayingAddLoadButtons true and nothing else set,
        /// it returns false; with displayingAddLoadButtons false, it returns true.
        /// </summary>
        bool clearSelectionState() {
            var value = isDragging ||
                displayingAddLoadButtons == hideLoadButtonsByDefault ||
                displayLeftRightButtons ||
                Preselection != null || lastSelected != null ||
                selectedMarker != null;

            isDragging = false;
            displayingAddLoadButtons = !hideLoadButtonsByDefault;
            displayLeftRightButtons = false;
            Preselection = null;
            lastSelected = null;
            selectedMarker = null;
            return value;
        }

        /// <summary>
        /// Returns true, after clearing selection and starting the fall animation, only for a load
        /// that is not on the beam; touchesEnded then skips its tap handling.
        /// </summary>
        bool triggerFallingLoadConditionally(AbstractLoadOrSupportInteractionController selectionController) {
            if (selectionController.isOnBeam()) {
                return false;
            }

            clearSelectionState();
            invalidateParentControls();
            fallingLoadController.beginLoadFallingAnimation(new[] { selectionController });
            rearViewDirty.raiseFlagMutex();
            invokeInvalidates();
            return true;
        }

        /// <summary>
        /// Returns false when the selection is not a load or support controller; handleKey passes
        /// this result on.
        /// </summary>
        public bool deleteSelection() {
            if (selectionAsLoadController is { } load) {
                removeLoadFromViewAndModel(load);
                modelChanged();
                return true;
            }
            return false;
        }

        public void deleteLoad(string id) {
            // SingleOrDefault throws if more than one controller has this id; no match returns
            // without effect.
            var load = view.loadControllers.filter(a => a.Model.id == id).SingleOrDefault();
            if (load == null) { return; }
            removeLoadFromViewAndModel(load);
            modelChanged();
        }

        /// <summary>
        /// Selection is cleared first so no stale controller stays selected; both layers are marked
        /// dirty. Callers call modelChanged themselves.
        /// </summary>
        private void removeLoadFromViewAndModel(AbstractLoadOrSupportInteractionController load) {
            clearSelectionState();
            invalidateParentControls();
            BeamModelController.removeLoad(view.designModel, load.Model);
            rearViewDirty.raiseFlagMutex();
            frontViewDirty.raiseFlagMutex();
            invokeInvalidates();
        }

        /// <summary>
        /// Adds a clone with a new id and clears the selection; the copy is not selected.
        /// </summary>
        public void copyLoad(IThingOnABeam src) {
            clearSelectionState();
            invalidateParentControls();
            var model = copy(src);
            addLoadToViewAndModel(model);
            rearViewDirty.raiseFlagMutex();
            frontViewDirty.raiseFlagMutex();
            invokeInvalidates();
            modelChanged();
        }

        public void clearSelectionAndUnhook() {
            // _maybeClearSelection always runs first; focus is then cleared if it changed
            // something or if clearFocusIfNothingIsTapped is set.
            if (_maybeClearSelection() || clearFocusIfNothingIsTapped) {
                clearGlobalAppFocus();
            }
        }

        /// <summary>
        /// Lets a shared focus handler clear every view except the one that took focus.
        /// </summary>
        public void triggerClearInteractionConditionally(FocusableView excludedView) {
            if (this == excludedView) { return; }
            _maybeClearSelection();
        }

        /// <summary>
        /// When nothing needed clearing, returns false without redraws or selectionChanged.
        /// </summary>
        private bool _maybeClearSelection() {
            if (!clearSelectionState()) {
                return false;
            }
            invalidateParentControls();
            invalidate();
            selectionChanged();
            return true;
        }

        /// <summary>
        /// Ignored during a drag; moves to the load to the left in position order, wrapping from
        /// first to last.
        /// </summary>
        public void selectPreviousModel() {
            if (isDragging) { return; }
            var value = findPreviousAndNext();
            if (value == null) { return; }
            selectLoad(value.Value.Prev, triggerEvents: true);
        }

        public void selectNextModel() {
            if (isDragging) { return; }
            var value = findPreviousAndNext();
            if (value == null) { return; }
            selectLoad(value.Value.Next, triggerEvents: true);
        }

        /// <summary>
        /// Commits a selection without a touch; selectionChanged runs before invokeInvalidates so
        /// the host callback can mark views dirty before the flags are consumed.
        /// </summary>
        private void selectLoad(AbstractLoadOrSupportInteractionController load, bool triggerEvents) {
            lastSelected = load;
            displayingAddLoadButtons = false;
            rearViewDirty.raiseFlagMutex();
            if (triggerEvents) {
                clearGlobalAppFocus();
                //Post before invalidations so views are dirtied correctly inside callback.
                selectionChanged();
            }
            invokeInvalidates();
        }

        /// <summary>
        /// Unlike deleteLoad, takes the first matching id. Also shows the left/right buttons.
        /// </summary>
        public void startSelectedLoadMode(string id, bool triggerEvents) {
            var load = view.loadControllers.filter(a => a.Model.id == id).FirstOrDefault();
            if (load == null) { return; }
            selectLoad(load, triggerEvents: triggerEvents);
            displayLeftRightButtons = true;
            invalidateParentControls();
            invalidate();
        }

        /** sorts and finds previous and next load or support associatedModel. */
        private (AbstractLoadOrSupportInteractionController Prev, AbstractLoadOrSupportInteractionController Next)? findPreviousAndNext() {
            // Uses selection, not lastSelected, so a controller no longer in the view yields null.
            var selection1 = selection as AbstractLoadOrSupportInteractionController;

            // Only interactive controllers take part, ordered by displayReferencePosition in
            // default units.
            var loadsByPos = view.loadControllers
                .Where(c => c.enableInteraction)
                .OrderBy(c => c.Model.displayReferencePosition.ValueInDefaultUnits)
                .ToList();

            if (loadsByPos.Count == 0 || selection1 == null) {
                return null;
            }

            var curri = loadsByPos.IndexOf(selection1);
            if (curri == -1) {
                return null;
            }

            var ii = loadsByPos.Count;
            // Neighbours wrap around: with 3 loads and the selection at index 0, previous is
            // (0-1+3)%3 = 2 and next is 1; at index 2, next is (2+1+3)%3 = 0. A single load is its
            // own neighbour.
            return (loadsByPos[(curri - 1 + ii) % ii], loadsByPos[(curri + 1 + ii) % ii]);
        }

        public bool isDraggingObject(ITouchableController o) => isDragging && o == lastSelected;

        /** All labels and beams are sprites: once a sprite is drawn on, it can't be erased. During
         * a selection state (label, beam, or other model), the selection is rebuilt each time
         * the value label changes, so it's cheapest to just re-draw the entire beam each time.
         */
        void autoInvalidateSpriteLayers(System.Action callback) {
            // Preselection is captured before the callback so a change of hovered object redraws
            // the rear layer.
            var previous = Preselection;
            callback();

            // A selected load on the beam dirties the rear layer; a selected load off the beam
            // dirties the front layer.
            var isOnBeam = selectionAsLoadController?.isOnBeam() ?? false;
            var isNotOnBeam = selectionAsLoadController is { } selectedLoad && !selectedLoad.isOnBeam();
            if (isOnBeam || wasSelectionDrawnOnRearView || previous != Preselection) {
                rearViewDirty.raiseFlagMutex();
            }
            if (isNotOnBeam || wasSelectionDrawnOnFrontView) {
                frontViewDirty.raiseFlagMutex();
            }
        }

        /// <summary>
        /// Always redraws the rear layer; the front layer only while the selected load is off the
        /// beam.
        /// </summary>
        public void invalidate() {
            if (selectionAsLoadController?.isOnBeam() == false) {
                frontViewDirty.raiseFlagMutex();
            }

            rearViewDirty.raiseFlagMutex();
            invokeInvalidates();
        }

        public void invokeInvalidates() {
            if (rearViewDirty.clearFlagMutex()) {
                invalidateBackLayer();
            }
            if (frontViewDirty.clearFlagMutex()) {
                invalidateFrontLayer();
            }
        }

        /// <summary>
        /// Resets view state and minimumBeamLength before rebuilding, unlike setModelAndSyncView.
        /// </summary>
        public void setViewModelAndFlushState(BeamAnalysisModel model, value_with_units beamLength, value_with_units? beamAngle) {
            view.state = new BeamViewState();
            minimumBeamLength = null;

            setModelAndSyncView(model, beamLength, beamAngle);
            invalidateParentControls();
        }

        public void setModelAndSyncView(BeamAnalysisModel model, value_with_units beamLength, value_with_units? beamAngle, LoadModel[] additionalLoads = null) {
            // While a drag is running, the dragged model is passed to the rebuild; otherwise null
            // is passed.
            beamViewModelController.constructViewFromModel(model, beamLength, beamAngle, additionalLoads, isDragging ? selection?.Model : null);
        }

        /// <summary>
        /// Backspace and delete return whether something was deleted; tab returns true even if
        /// nothing was selected; null and other keys return false.
        /// </summary>
        public bool handleKey(jalrofen.view.SpecialKey? key) {
            if (key != null) {
                switch (key.Value) {
                    case jalrofen.view.SpecialKey.backspace:
                    case jalrofen.view.SpecialKey.delete:
                        return deleteSelection();
                    case jalrofen.view.SpecialKey.tab:
                        selectNextModel();
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The controller type is chosen from the model's type, then the model is attached before
        /// registering both with the view and design model.
        /// </summary>
        public AbstractLoadOrSupportInteractionController addLoadToViewAndModel(IThingOnABeam newModel) {
            var d = LoadControllerFactory.createLoadViewController(view, newModel.type);
            d.Model = newModel;
            beamViewModelController.addLoadToViewAndModel(view.designModel, d);
            return d;
        }

        public void displayAddLoadButtons(bool value = true) {
            displayingAddLoadButtons = value;
            invalidate();
            invalidateParentControls();
        }

        /// <summary>
        /// Each branch clones the source and gives it a new random id so lookups by id, as in
        /// deleteLoad, do not hit both copies; any other type reaches the assertion.
        /// </summary>
        static IThingOnABeam copy(IThingOnABeam src) {
            if (src is LoadModelEx load1) {
                var value = load1.clone();
                value.id = UuidService.randomBase64Uuid();
                return value;
            }

            if (src is LoadModel load2) {
                var value = load2.clone();
                value.id = UuidService.randomBase64Uuid();
                return value;
            }

            if (src is ConstraintModel constraint) {
                var value = constraint.clone();
                value.id = UuidService.randomBase64Uuid();
                return value;
            }

            return jalrofen.system.Conditions.assert.thisNeverReturns<IThingOnABeam>("This never happens, seriously.");
        }

        /// <summary>
        /// Does nothing unless a support is selected. After rebuilding the view, lastSelected is
        /// looked up again by id among the rebuilt load controllers.
        /// </summary>
        public void changeSelectionConstraintType(string constraintType) {
            if (selectedLoadOrSupport is not ConstraintModel selectedConstraint) { return; }
            selectedConstraint.type = constraintType;
            beamViewModelController.constructViewFromModel(view.designModel, view.beamLength.Value, view.beamAngle, null, null);

            lastSelected = view.loadControllers.filter(a => a.Model.id == selectedConstraint.id).FirstOrDefault();
            modelChanged();
        }

        /// <summary>
        /// The override, when set, wins over value; only the first call sets
        /// displayingAddLoadButtons, later calls only change the reset default.
        /// </summary>
        public void setHideLoadButtonsByDefault(bool value) {
            hideLoadButtonsByDefault = enablePlusButtonOverride ?? value; //Any time we set this, the value could be the opposite of what we want for enabling plus button on switch
            if (addLoadModeInitialized) { return; }
            displayingAddLoadButtons = !hideLoadButtonsByDefault;
            addLoadModeInitialized = true;
        }

        /// <summary>
        /// Maps a touch into the beam's frame with the inverse of translate-to-center, rotate by
        /// the negated beam angle and translate to the target center. Velocity uses only the
        /// rotation, so it is not shifted; only location, velocity and isMouse are set on the
        /// result.
        /// </summary>
        private touch_args _transform(touch_args args) {
            var origin = view.frame;
            var target = view.maybeTargetCenter ?? origin.Center;
            var altInverse = Matrix.RotationZ(-view.beamAngleInDefaultUnits);
            var inverse = Matrix.Translation(-origin.Center) * Matrix.RotationZ(-view.beamAngleInDefaultUnits) * Matrix.Translation(target._3d);

            return new touch_args() {
                location = (args.location * inverse.Inverse)._2d,
                velocity = (args.velocity * altInverse.Inverse)._2d,
                isMouse = args.isMouse
            };
        }

        /// <summary>
        /// During a drag any non-null controller counts as attached, so the provisional load stays
        /// selected while being dragged.
        /// </summary>
        private bool isAttachedToView(LoadOrSupportInteractionController o) {
            return o != null && (view.loadControllers.Contains(o) || isDragging);
        }

    }
}

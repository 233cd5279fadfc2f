/*
 * Loads a beam design into the shared view model and saves edits back, acting through the owning
 * BeamDesignViewController. Loading resets the calculation state and resolves the cross-section
 * inside a model write. Outside palette mode, the same write also sizes the beam from its frame
 * and resets both rulers. Panel notifications run after the write has finished. Saving commits
 * through the edit client, and history, timestamp and persisted callbacks run only when a design
 * comes back.
 */
using frame.model.file;
using jalrofen.app;
using jalrofen.system;
using jalrofen.utils;
using jalrofen.view;
using ixtaro.numerics;
using Newtonsoft.Json;
using ixsavo.dao;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.equations;
using ixsavo.model.plots;
using ixsavo.model.solver;
using ixsavo.view.beam.controller;
using ixsavo.view.client;
using ixsavo.view.design.plot.ruler;
using ixsavo.view.min;
using ixsavo.view.min.plot;

namespace ixsavo.view.design.controller;

class DesignViewModelController {

    public BeamDesignViewController controller { get; set; }

    public void load(BeamAnalysisModel design) {
        // Precondition: the view model must already exist, because the write below assigns into
        // it.
        jalrofen.system.Conditions.assert.notNull(controller.model, "Expected not null", "dvc-sms-350");
        controller.modelReadWrite.write(() => {
            // A fresh, empty calculation state stops results from a previously loaded design from
            // surviving the reload.
            controller.state = new design_calculation_state();
            controller.model.design = design;

            // The cross-section is looked up under the collection/design-id/cross-section path,
            // and the result is stored as returned, which may be null.
            var maybeCrossSectionModel = CrossSectionLoadClient.maybeLoadCrossSection($"{controller.model.collection}/{design.id}/cross-section", controller.userContext, controller.model.design.crossSection);
            controller.model.maybeCrossSectionModel = maybeCrossSectionModel;

            controller.copyModelSettingsToControllers();

            // In palette mode the write ends here, so geometry and ruler setup are skipped; the
            // card update and relayout after the write still run.
            if (!controller.isNotPalette)
                return;

            // Length and angle computed from the frame take priority. Without a frame, or when
            // that computation returns null, the design's stored length and angle are used. The
            // stored length must then be present, since .Value on a null length throws.
            var beamLenAndAngle = controller.model.frame == null ? null : FrameBeamClient.computeBeamLengthAndAngle(controller.model.frame.frame, controller.model.design.id);
            var beamLength = (beamLenAndAngle?.Item1 ?? controller.model.design.beamLength).Value;
            var beamAngle = beamLenAndAngle?.Item2 ?? controller.model.design.beamAngle;
            controller.beamInteractionController.setViewModelAndFlushState(controller.model.design, beamLength, beamAngle);


            // Both rulers restart at zero, using the user's length units horizontally and
            // dimension units vertically.
            var lengthUnit = controller.userUnits["length"];
            controller.rulerModel = new RulerPseudoModel {
                position = new value_with_units(0, lengthUnit),
                rightSideDisplayUnits = lengthUnit
            };
            var yUnit = controller.userUnits["dimensions"];
            controller.verticalRulerModel = new RulerPseudoModel {
                position = new value_with_units(0, yUnit),
                rightSideDisplayUnits = yUnit,
            };
        });

        // Runs after the write in every mode, with a null sender.
        controller.onBeamCardsUpdate.invoke((null, controller.model.design));

        if (controller.isNotPalette) {
            controller.onFullResults?.Invoke(null);
            controller.rightPanelMaterialAndCrossSectionReceiveProps.invoke(false);
            controller.onDocumentReloaded.invoke(false);
            controller.refreshAnnotationViews();
            controller.onRevisionStateChanged();
        }

        controller.relayoutScrollView();
    }

    /// <summary>
    /// Saves design and cross-section together. A null result for either keeps the current
    /// in-memory value.
    /// </summary>
    public void persist() {
        controller.modelReadWrite.write(() => {
            var (maybeDesign, maybeCrossSectionModel) = DesignFileEditClient.mutateCommitAndSave(controller.model.collection, controller.model.design, controller.model.maybeCrossSectionModel, controller.userContext);
            controller.model.design = maybeDesign ?? controller.model.design;
            controller.model.maybeCrossSectionModel = maybeCrossSectionModel ?? controller.model.maybeCrossSectionModel;
            if (maybeDesign != null) {
                controller.undoHistoryController?.pushToHistory(maybeDesign);
                controller.onTimestampUpdated();
                controller.onPersisted?.Invoke(controller.model.design, controller.model.maybeCrossSectionModel);
                controller?.onRevisionStateChanged();
            }
        });
    }
}

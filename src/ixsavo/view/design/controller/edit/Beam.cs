/*
 * Handles beam-card edits of length, angle and the beam-weight toggle. Each edit writes to the
 * design model, starts a full recomputation and asks the card to refresh.
 */
using System;
using jalrofen.utils;
using ixtaro.numerics;
using ixsavo.model.design;
using ixsavo.view.design.cards;

namespace ixsavo.view.design.controller.edit;

static class Beam {
    public static void handleBeamLengthWrite(value_with_units value, BeamDesignViewController controller, BeamCard sender) {
        // Non-positive lengths are ignored silently, as are lengths below a known minimum beam
        // length. Both values are rounded for comparison in default units first.
        if (value.value <= 0) return;

        {
            var minimalLength = controller.beamInteractionController.minimumBeamLength;
            if (minimalLength != null) {
                var normalized = value.ValueInDefaultUnits.roundSigFigsForComparison();
                var minimalValue = minimalLength.Value.ValueInDefaultUnits.roundSigFigsForComparison();
                if (normalized < minimalValue) {
                    return;
                }
            }
        }

        controller.modelReadWrite.write(() => {
            controller.model.design.beamLength = value;
            // Material properties are re-evaluated inside the same write, so they match the new
            // length.
            DesignEditController.reevaluateMaterialProps(controller);
        });
        controller.calculationController.triggerFullComputation();
        sender?.receiveProps();
    }

    public static void handleBeamAngleWrite(value_with_units? value, BeamDesignViewController controller, BeamCard sender) {
        // The angle is clamped to ±π/2 and stored in radians; null clears it.
        if (value != null)
            value = MathUtils.clamp(value.Value, -Math.PI / 2, Math.PI / 2) * AngleUnits.Radian;
        controller.modelReadWrite.write(() => {
            controller.model.design.beamAngle = value;
        });
        controller.calculationController.triggerFullComputation();
        sender.receiveProps();
    }

    public static void applyEnableWeightToggle(BeamDesignViewController controller, BeamCard sender) {
        // Unlike length and angle edits, the toggle is persisted immediately before recomputation.
        controller.model.design.applyBeamWeight = !controller.model.design.applyBeamWeight;
        controller.viewModelController.persist();
        controller.calculationController.triggerFullComputation();
        sender.receiveProps();
    }
}

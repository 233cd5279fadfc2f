/*
 * Validates numbers typed into the limit cards and writes them into the design's limits record
 * through with copies that replace controller.model.design.limits. Invalid input returns at once:
 * nothing is stored, recomputed or refreshed. Safety factors must lie between 1 and 10 inclusive.
 * K factors must be positive and at most 2.5, and the effective net area factor must be above 0
 * and at most 1. Unbraced length and stiffener spacing need only be positive. Valid writes run a
 * full computation and then let the sending card re-read its props.
 */
using jalrofen.view;
using jalrofen.apps.view;
using ixtaro.numerics;
using jalrofen.app;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using ixsavo.common.dao;
using jalrofen.util.collections;
using beamer.model.material;
using ixsavo.view.client.dao;
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.model.design;
using ixsavo.view.design.cards;
using jalrofen.config;
using beamer.model.crosssection;
using beamer.model.shape;
using beamer.model.calculation;
using ixsavo.view.client;
using ixtaro.shafter.view;

namespace ixsavo.view.design.controller.edit
{
    internal static class Limits
    {
        /// <summary>
        /// Rejects non-positive values and anything outside 1 to 10. Example: 0.5 and 12 are
        /// rejected and 1.5 passes. Lifted comparisons are false for null, so only isNotPositive
        /// decides whether null is rejected.
        /// </summary>
        private static bool invalidSafetyFactor(value_with_units? value)
        {
            return SetterUtils.isNotPositive(value) || value?.value < 1 || value?.value > 10;
        }

        public static void setShearSafetyFactor(ShearCard sender, BeamDesignViewController controller, value_with_units? value)
        {
            if (invalidSafetyFactor(value))
            {
                return;
            }
            var model = controller.model.design;
            // The raw number is stored, not a value converted to default units.
            controller.model.design.limits = (controller.model.design.limits with { shearSafetyFactor = (decimal?)value?.value });
            controller.calculationController.triggerFullComputation();
            sender.receiveProps();
        }

        public static void setFlexureSafetyFactor(PropsReceiver sender, BeamDesignViewController controller, value_with_units? value)
        {
            if (invalidSafetyFactor(value))
            {
                return;
            }
            var model = controller.model.design;
            controller.model.design.limits = (controller.model.design.limits with { flexureSafetyFactor = (decimal?)value?.value });
            propagate(sender, controller);
        }

        public static void setTensionYieldingSafetyFactor(PropsReceiver sender, BeamDesignViewController controller, value_with_units? value)
        {
            if (invalidSafetyFactor(value))
            {
                return;
            }
            var model = controller.model.design;
            controller.model.design.limits = (controller.model.design.limits with { tensionYieldingSafetyFactor = (decimal?)value?.value });
            propagate(sender, controller);
        }

        public static void setTensionRuptureSafetyFactor(PropsReceiver sender, BeamDesignViewController controller, value_with_units? value)
        {
            if (invalidSafetyFactor(value))
            {
                return;
            }
            var model = controller.model.design;
            controller.model.design.limits = (controller.model.design.limits with { tensionRuptureSafetyFactor = (decimal?)value?.value });
            propagate(sender, controller);
        }

        public static void setCompressionSafetyFactor(PropsReceiver sender, BeamDesignViewController controller, value_with_units? value)
        {
            if (invalidSafetyFactor(value))
            {
                return;
            }
            var model = controller.model.design;
            controller.model.design.limits = (controller.model.design.limits with { compressionSafetyFactor = (decimal?)value?.value });
            propagate(sender, controller);
        }

        public static void setUnbracedLengthValueWrite(PropsReceiver sender, BeamDesignViewController controller, value_with_units? value)
        {
            if (SetterUtils.isNotPositive(value))
            {
                return;
            }
            // Stored as a value with units, unlike the factors, which become plain decimals.
            controller.model.design.limits = (controller.model.design.limits with { unbracedLength = value });
            propagate(sender, controller);
        }

        public static void setEffectiveNetAreaFactor(PropsReceiver sender, BeamDesignViewController controller, value_with_units? value)
        {
            // Example: 0.85 is stored and 1.2 or 0 is ignored; the stored number is in default
            // units.
            if (SetterUtils.isNotPositive(value) || value <= 0 || value > 1)
            {
                return;
            }
            var model = controller.model.design;
            controller.model.design.limits = (controller.model.design.limits with { effectiveNetAreaFactor = (decimal?)(value?.ValueInDefaultUnits) });
            propagate(sender, controller);
        }

        public static void setStiffenerClearDistance(ShearCard sender, BeamDesignViewController controller, value_with_units? value)
        {
            if (SetterUtils.isNotPositive(value))
            {
                return;
            }
            // The clear distance is stored in the transverseStiffenerSpacing field, keeping its
            // units.
            controller.model.design.limits = (controller.model.design.limits with { transverseStiffenerSpacing = value });
            controller.calculationController.triggerFullComputation();
            sender.receiveProps();
        }

        /// <summary>
        /// Builds a new dimensionless 2.5 on each access; for example a K of 2.0 passes and 3 is
        /// rejected.
        /// </summary>
        public static value_with_units maxKValue => 2.5.withUnitsOf(MeasurementType.Dimensionless);

        public static void setKx(PropsReceiver sender, BeamDesignViewController controller, value_with_units? value)
        {
            if (SetterUtils.isNotPositive(value) || value > maxKValue)
            {
                return;
            }
            var model = controller.model.design;
            controller.model.design.limits = (controller.model.design.limits with { kx = (decimal?)(value?.ValueInDefaultUnits) });
            propagate(sender, controller);
        }

        public static void setKy(PropsReceiver sender, BeamDesignViewController controller, value_with_units? value)
        {
            if (SetterUtils.isNotPositive(value) || value > maxKValue)
            {
                return;
            }
            var model = controller.model.design;
            controller.model.design.limits = (controller.model.design.limits with { ky = (decimal?)(value?.ValueInDefaultUnits) });
            propagate(sender, controller);
        }

        public static void setKz(PropsReceiver sender, BeamDesignViewController controller, value_with_units? value)
        {
            if (SetterUtils.isNotPositive(value) || value > maxKValue)
            {
                return;
            }
            var model = controller.model.design;
            controller.model.design.limits = (controller.model.design.limits with { kz = (decimal?)(value?.ValueInDefaultUnits) });
            propagate(sender, controller);
        }

        /// <summary>
        /// Recomputes first, then has the sender re-read its props.
        /// </summary>
        private static void propagate(PropsReceiver sender, BeamDesignViewController controller)
        {
            controller.calculationController.triggerFullComputation();
            sender.receiveProps();
        }
    }
}

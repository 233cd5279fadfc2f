/*
 * Applies edits from the material card to design.material through setters that return the updated
 * material_model. Each change then recomputes, refreshes the card with the design and refreshes
 * the right panel.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using jalrofen.apps.view;
using ixtaro.numerics;
using jalrofen.apps.persistence;
using jalrofen.util.collections;
using jalrofen.utils;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using beamer.model.shape;
using ixsavo.view.client.dao;
using ixsavo.view.design.controller.edit;
using ixsavo.view.client;
using ixsavo.model.design;
using ixsavo.view.design.materialcard;
using static ixtaro.shafter.view.EvaluateMaterialClient;
using ixsavo.common.dao;
using ixtaro.shafter.view;

namespace ixsavo.view.design.controller.edit
{
    internal static class Material
    {
        public static void applyElasticModulus(BeamDesignViewController controller, value_with_units value, MaterialCard materialCard)
        {
            controller.model.design.material = MaterialSetters.setElasticModulus(controller.model.design.material, value);
            propagate(controller.model.design, controller, materialCard);
        }

        public static void applyWeightDensity(BeamDesignViewController controller, value_with_units value, MaterialCard materialCard)
        {
            var model = controller.model.design;
            model.material = MaterialSetters.setWeightDensity(controller.model.design.material, value);
            // Weight density only matters with self-weight, so beam weight is switched on together
            // with it.
            model.applyBeamWeight = true;
            propagate(model, controller, materialCard);
        }

        /// <summary>
        /// One entry point for any optional material property: the caller supplies the setter, and
        /// a null value is passed to it unchanged.
        /// </summary>
        public static void applyOptionalValue(BeamDesignViewController controller, value_with_units? value, Func<material_model, value_with_units?, material_model> setter, MaterialCard sender)
        {
            controller.model.design.material = setter(controller.model.design.material, value);
            propagate(controller.model.design, controller, sender);
        }








        private static void propagate(BeamAnalysisModel model, BeamDesignViewController controller, MaterialCard? materialCard)
        {
            controller.calculationController.triggerFullComputation();
            // A null card skips only the card refresh; the computation and the right panel still
            // update.
            materialCard?.receiveProps(model);
            controller.rightPanelMaterialAndCrossSectionReceiveProps.invoke(false);
        }
    }
}

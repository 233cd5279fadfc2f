/*
 * Applies user edits to a beam design: loads, cross-section shape and rotation, material, display
 * settings, document text and the deflection limit. Most handlers follow one order. They change
 * the design inside controller.modelReadWrite.write, persist through viewModelController, rebuild
 * derived section data with setCrossSectionState, start a full computation and refresh the right
 * panel. Section data lives in two places: design.crossSection and the optional serialized
 * model.maybeCrossSectionModel, which handlers null out when values stop coming from a custom
 * shape. Every handler reads the shared controller field, so it must be assigned before any
 * handler is called.
 */
using System;
using System.Linq;
using jalrofen.view;
using jalrofen.apps.persistence;
using beamer.model.crosssection;
using beamer.model.material;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using jalrofen.utils;
using jalrofen.app;
using System.Diagnostics.CodeAnalysis;
using beamer.model.shape;
using beamer.model.render;
using beamer.crosssection;
using jalrofen.drawing;
using jalrofen.vectors;
using ixsavo.model.calculation;
using ixtaro.numerics;
using jalrofen.apps.view;
using jalrofen.config;
using jalrofen.util.collections;
using ixsavo.view.client;
using beamer.crosssection.controller;
using ixsavo.common.dao;
using ixtaro.shafter.view;
using ixsavo.view.client.dao;
using ixsavo.view.app;
using ixsavo.model.design;
using ixsavo.view.design.geometrycard;
using ixsavo.view.design.cards;
using static ixtaro.shafter.view.EvaluateMaterialClient;
using static ixsavo.view.client.CrossSectionClient;
using static ixsavo.view.client.dao.CrossSectionModelHelper;

namespace ixsavo.view.design.controller.edit
{
    internal class DesignEditController
    {

        private const int MINIMUM_BEAM_LENGTH_RATIO = 2;

        /// <summary>
        /// Shared owner of the model, state, persistence and calculation; every method here
        /// dereferences it, so a null value throws on first use.
        /// </summary>
        public BeamDesignViewController controller;




        /// <summary>
        /// Removes every distributed load, point load and support, then animates the load views
        /// that were removed from the beam.
        /// </summary>
        public void editClearLoads()
        {
            jalrofen.utils.UIFrameworkUtils.clearAllFocus(null);
            controller.modelReadWrite.write(() =>
            {
                controller.model.design.distributedLoads.Clear();
                controller.model.design.pointLoads.Clear();
                controller.model.design.supports.Clear();
                // Unlike the other handlers, persisting happens inside the write block here,
                // together with the clearing.
                controller.viewModelController.persist();
            });
            // The load controllers returned when the view drops its loads are what the falling
            // animation plays for.
            var missedLoadControllers = controller.beamInteractionController.beamViewModelController.blowUpAllLoadsFromView();
            controller.beamInteractionController.fallingLoadController.beginLoadFallingAnimation(missedLoadControllers);

            setCrossSectionState();
            controller.calculationController.triggerFullComputation(null, true);
        }




        /// <summary>
        /// Selecting a library shape drops any serialized custom model, so state rebuilds the
        /// section from the shape info alone. Reading state.input.Value throws when no input is
        /// set, because the beam length is required.
        /// </summary>
        public void handleShapeSelectedFromLibrary(ShapeInfo shapeInfo, int rotation)
        {
            controller.modelReadWrite.write(() =>
            {
                controller.model.maybeCrossSectionModel = null;
                MaterialClient.applyShapeInfo(controller.model.design, shapeInfo, rotation, controller.userUnits, controller.state.input!.Value.beamLength);
            });
            controller.viewModelController.persist();
            setCrossSectionState();
            controller.calculationController.triggerFullComputation();
            controller.rightPanelMaterialAndCrossSectionReceiveProps.invoke(false);
            UserStory.libraryCrossSectionSelected(shapeInfo);
        }

        /// <summary>
        /// Builds a new custom section from the template named by renderHint in the user's units,
        /// at rotation 0. Passing reuseFile false means no earlier serialized file is carried over.
        /// Material properties are re-evaluated in the same write, so they match the new section.
        /// </summary>
        public void handleCreateCustomShape(string renderHint)
        {
            controller.modelReadWrite.write(() =>
            {
                var highLevelModel = CrossSectionModelFactory.createModelFromTemplate(renderHint, controller.userUnits);
                setCustomShape(controller.model, highLevelModel, 0, controller.userUnits, false);
                reevaluateMaterialProps(controller);
            });
            controller.viewModelController.persist();
            setCrossSectionState();
            controller.calculationController.triggerFullComputation();
            controller.rightPanelMaterialAndCrossSectionReceiveProps.invoke(false);
            UserStory.customCrossSectionTemplateSelected(controller.userContext, renderHint);
        }

        /// <summary>
        /// Edits to an existing custom section pass reuseFile true so the earlier serialized file
        /// is reused. With persist false the model and results still update but nothing is saved.
        /// </summary>
        public void handleCustomCrossSectionDimensions(IPortableView sender, CrossSectionModel highLevelModel, int rotation, bool persist)
        {
            controller.modelReadWrite.write(() =>
            {
                setCustomShape(controller.model, highLevelModel, rotation, controller.userUnits, true);
                reevaluateMaterialProps(controller);
            });
            if (persist)
            {
                controller.viewModelController.persist();
            }
            setCrossSectionState();
            controller.calculationController.triggerFullComputation(sender);
            controller.rightPanelMaterialAndCrossSectionReceiveProps.invoke(false);
        }

        /// <summary>
        /// Turns the editable model into its serialized form and stores it. It then computes
        /// precise section properties for the given rotation and writes them into the design.
        /// Properties are computed from the high-level model, not from the serialized copy.
        /// </summary>
        private static void setCustomShape(DesignViewModel model, CrossSectionModel highLevelModel, int rotation, LightweightUserUnitsFacade userUnits, bool reuseFile)
        {
            var lowLevelModel = CrossSectionClient.serialize(highLevelModel);
            var maybeConvertedModel = model.maybeCrossSectionModel;
            if (reuseFile && maybeConvertedModel != null)
            {
                // Only when both reuse is requested and a serialized model already exists; the ref
                // argument lets the helper alter the freshly serialized model.
                PersistedModelUtils.reuseFile(ref lowLevelModel, maybeConvertedModel);
            }
            model.maybeCrossSectionModel = lowLevelModel;

            var properties = CrossSectionApi.computePropertiesPrecise(highLevelModel, rotation);
            CrossSectionModelHelper.setCrossSection(model.design, lowLevelModel, userUnits, rotation, properties);
        }


        /// <summary>
        /// Rebuilds the current section from state and reapplies it at the new rotation. Library
        /// shapes take the geometry path, and custom models go through the dimensions handler with
        /// no sender and persisting on. With no section nothing happens.
        /// </summary>
        public void handleCrossSectionModelRotated(int rotation)
        {
            var highLevelModel = createHighLevelModelFromState();
            if (highLevelModel == null)
            {
                return;
            }
            if (highLevelModel.Value.shape != null)
            {
                handleCrossSectionModelRotated(highLevelModel.Value.shape, rotation);
                return;
            }
            handleCustomCrossSectionDimensions(null, highLevelModel.Value.model, rotation, persist: true);
        }

        /// <summary>
        /// Library-shape rotation regenerates the geometry from the shape info and leaves
        /// maybeCrossSectionModel untouched.
        /// </summary>
        private void handleCrossSectionModelRotated(ShapeInfo info, int rotation)
        {
            controller.modelReadWrite.write(() =>
            {
                controller.model.design.crossSection = ApplyCrossSectionClient.createGeometry(info, rotation, controller.userUnits);
                reevaluateMaterialProps(controller);
            });
            controller.viewModelController.persist();
            setCrossSectionState();
            controller.calculationController.triggerFullComputation();
        }



        /// <summary>
        /// A typed moment of inertia no longer matches any drawn shape, so the serialized custom
        /// model is dropped. The sending card then re-reads the design so it shows the stored
        /// value.
        /// </summary>
        public void handleInertiaValueWrite(GeometryCardView sender, value_with_units value)
        {
            controller.modelReadWrite.write(() =>
            {
                setCustomMomentOfInertia(controller.model.design, value);
                controller.model.maybeCrossSectionModel = null;
            });
            setCrossSectionState();
            controller.calculationController.triggerFullComputation();
            controller.rightPanelMaterialAndCrossSectionReceiveProps.invoke(false);
            sender.receiveProps(controller.model.design);
        }

        public void handleAreaValueWrite(GeometryCardView sender, value_with_units value)
        {
            controller.modelReadWrite.write(() =>
            {
                setCustomArea(controller.model.design, value);
                // A new area changes the self-weight, so applying beam weight is switched on
                // together with it.
                controller.model.design.applyBeamWeight = true;
                controller.model.maybeCrossSectionModel = null;
            });
            setCrossSectionState();
            controller.calculationController.triggerFullComputation();
            controller.rightPanelMaterialAndCrossSectionReceiveProps.invoke(false);
            sender.receiveProps(controller.model.design);
        }

        public void onUnitSettingsChanged(LightweightUserUnitsFacade units)
        {
            _copySettingsToModelAndView(units: units, notation: null, flipMoment: null);

            controller.calculationController.triggerFullComputation();
            controller.rightPanelMaterialAndCrossSectionReceiveProps.invoke(false);
        }

        public void onNotationSettingsChanged(number_display_formatting notation)
        {
            _copySettingsToModelAndView(units: null, notation: notation, flipMoment: null);

            controller.calculationController.triggerFullComputation();
            controller.rightPanelMaterialAndCrossSectionReceiveProps.invoke(false);
        }

        public void onMomentSettingsChanged(bool flipMoment)
        {
            _copySettingsToModelAndView(units: null, notation: null, flipMoment: flipMoment);
            controller.calculationController.triggerFullComputation();
        }

        /// <summary>
        /// Each caller passes only the setting that changed and null for the others. The merged
        /// format is persisted before the controllers copy the settings, so they read the saved
        /// values.
        /// </summary>
        private void _copySettingsToModelAndView(LightweightUserUnitsFacade units, number_display_formatting? notation, bool? flipMoment)
        {
            controller.model.design.format = FormatModelController.writeFormatting(controller.model.design.format, units, notation, flipMoment);
            controller.viewModelController.persist();
            controller.copyModelSettingsToControllers();
        }




        public void editSetMaterial(material_db_record material)
        {
            // Only the first item of the returned tuple is kept. autoSelected false marks the
            // material as the user's choice, and state.input must be set because its beam length
            // is read with .Value.
            controller.model.design.material = recreateMaterialFromDb(material, controller.model.maybeCrossSectionModel, controller.model.design.crossSection,
                autoSelected: false, beamLength: controller.state.input!.Value.beamLength.ValueInDefaultUnits, controller.userUnits).Item1;
            controller.viewModelController.persist();
            controller.calculationController.triggerFullComputation();
            controller.rightPanelMaterialAndCrossSectionReceiveProps.invoke(false);
            UserStory.libraryMaterialSelected(controller.userContext, material);
        }


        /// <summary>
        /// Static so it can run inside write lambdas. A missing input passes a null beam length
        /// instead of throwing. The auto-selected flag is true only when a reference exists and
        /// says so. A null result keeps the previous material.
        /// </summary>
        public static void reevaluateMaterialProps(BeamDesignViewController controller)
        {
            var prevMaterial = controller.model.design.material;
            controller.model.design.material = maybeReevaluateMaterialProps(prevMaterial, controller.model.maybeCrossSectionModel, controller.model.design.crossSection,
                controller.state.input?.beamLength.ValueInDefaultUnits, controller.userUnits, prevMaterial.reference?.autoSelected == true) ?? prevMaterial;
        }






        /// <summary>
        /// Computes derived cross section state: the rasterized polygon, its wrapper dimensions and the minimum beam length.
        /// <br></br>
        /// Call this any time we update the cross section on the model.
        /// </summary>
        public void setCrossSectionState()
        {
            // Rasterizing runs only when a section model can be built from state; otherwise the
            // polygon stays empty and the values below fall back.
            var sectionPolygon = createHighLevelModelFromState().map(tuple =>
            {
                return CrossSectionApi.rasterizeForDrawing(tuple.model, tuple.rotation, RasterQuality.drawing_high);
            });

            // For drawing
            var sectionWrapperDimensions = sectionPolygon.map2(polygonData =>
            {
                // Uses the bounding rectangle of the first rasterized path only.
                return rectangle.WrapperFor(rasterized_path.unwrap(polygonData.pathsPreparedForDrawing)[0]).Dimensions;
            }).SingleOrDefault();

            // A null height makes the product null and the fallback applies. Example: wrapper
            // height Y = 0.3 gives a minimum beam length of 0.6, and no polygon gives 0.
            var minimumBeamLength = (2 * sectionWrapperDimensions?.Y ?? 0).withUnitsOf(MeasurementType.Length);


            // A new state object replaces the old one, so polygon, dimensions and minimum length
            // are always read together.
            controller.state.cross_section_calc_state = new cross_section_calc_state
            {
                lowPolygonCrossSection = sectionPolygon,
                sectionWrapperDimensions = sectionWrapperDimensions,
                minimumBeamLength = minimumBeamLength,
            };
        }



        // Document Properties Card

        public void handleTitleChanged(string value)
        {
            // Trimmed before the empty check, so a title of only spaces is stored as null.
            controller.model.design.title = nullIfEmpty(value.Trim());
            controller.viewModelController.persist();
        }

        public void handleDescriptionChanged(string value)
        {
            controller.model.design.description = nullIfEmpty(value.Trim());
            controller.viewModelController.persist();
        }

        public void handleNotesChanged(string value)
        {
            controller.model.design.notes = nullIfEmpty(value.Trim());
            controller.viewModelController.persist();
        }


        /// <summary>
        /// Combines the serialized model and the design's cross section through createModel;
        /// callers treat a null result as having no section to work with.
        /// </summary>
        public (CrossSectionModel model, ShapeInfo? shape, int rotation)? createHighLevelModelFromState()
        {
            var loaded_model = controller.model.maybeCrossSectionModel;
            var selectedShape = controller.model.design.crossSection;
            return createModel(loaded_model, selectedShape);
        }

        /// <summary>
        /// A null value clears the limit. Numbers below 10 or NaN are ignored without refreshing
        /// the card. Example: 360 is stored as 360, while 5 changes nothing.
        /// </summary>
        public void handleDeflectionLimitDenominatorWrite(double? value, DeflectionCard sender)
        {
            if (value != null)
            {
                // The NaN test is needed because a comparison with NaN is false, so NaN would pass
                // the < 10 check.
                if (value < 10 || MathUtils.isNotANumber(value.Value))
                {
                    // invalid, reject
                    return;
                }
            }
            // valid, clone
#pragma warning disable IDE0017 // Simplify object initialization
            var clonedModel = controller.model.design.limits with { };
            var value_ = value;
            var tmp = clonedModel;
            // The explicit double to decimal cast throws OverflowException for magnitudes outside
            // the decimal range.
            tmp.deflectionLimitDenominator = value_ is null ? null : (decimal)value_;
            controller.model.design.limits = clonedModel;
#pragma warning restore IDE0017 // Simplify object initialization
            controller.calculationController.triggerFullComputation();
            sender.receiveProps(controller.model.design);
        }


        private static string? nullIfEmpty(string value) => string.IsNullOrEmpty(value) ? null : value;
    }
}

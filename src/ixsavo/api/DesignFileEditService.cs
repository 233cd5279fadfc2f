/*
 * Edits a stored beam design: each operation loads the latest revision of the design named by the
 * collection/id pair, changes its cross section, material or formatting, commits a new revision
 * and saves it back to the same collection. The load, check, change, commit, save order matters
 * because the save stores the committed model. Template-based cross sections go through
 * mutateCommitAndSave instead, where DesignCommitHelper decides whether the design, the separate
 * cross-section record, or both must be written.
 */
using beamer.crosssection.controller;
using ixsavo.dao;
using beamer.model.material;
using ixsavo.model.design;
using beamer.model.shape;
using ixsavo.view.client.dao;
using beamer.crosssection;
using ixsavo.calculation;
using jalrofen.system;
using ixsavo.crosssection.serialization;
using ixsavo.view.app;
using jalrofen.apps.persistence;

namespace ixsavo.api {
    internal static class DesignFileEditService
    {
        public static void setCrossSection(jalrofen.app.user_context userContext, (string, string) designId, ShapeInfo shape, int degreesClockwise) 
	{
            // A null revision asks for the latest one, and the assert checks that a design was
            // found before anything is changed.
            var model = BeamDesignLoad.maybeLoadBeamDesign(userContext, designId, maybeRevision:null);
            Conditions.assert.notNull(model, "Expected not null");

            // The design's stored units and beam length are passed with the shape and its
            // clockwise rotation in degrees.
            ApplyCrossSectionService.applyShapeInfo(model, shape, degreesClockwise, model.format.Value.units, model.beamLength);

            // The committed model replaces the local one, so the save below stores the committed
            // revision.
            model = PersistedModelUtils.commit(model);
            BeamDesignStore.save(designId.Item1, model, userContext);
	}

        public static (string, string) setCrossSectionFromTemplate(jalrofen.app.user_context userContext, (string, string) designId, string renderHint) 
	{
            var model = BeamDesignLoad.maybeLoadBeamDesign(userContext, designId, maybeRevision:null);
            Conditions.assert.notNull(model, "Expected not null");

            // The template section is built and attached to the design before the commit helper
            // decides what must be stored.
            PersistedCrossSectionModel section = setCustomShape(model, renderHint, model.format.Value.units);
            BeamAnalysisModel processedModel = mutateCommitAndSave(designId.Item1, model, section, userContext).Item1;

            // Callers get back the id and revision of the committed design, not the revision they
            // loaded.
            return ( processedModel.id, processedModel.revision );
	}

        static PersistedCrossSectionModel setCustomShape(BeamAnalysisModel design, string renderHint, jalrofen.config.LightweightUserUnitsFacade userUnits) 
	{
            // The render hint selects the template, and the result is serialized once; that
            // serialized form is both attached to the design and returned.
            var crossSectionModel = CrossSectionModelFactory.createModelFromTemplate(renderHint, userUnits);
            var serializedModel = CrossSectionSerialization.serialize(crossSectionModel);
            var maybeMaterial = 0;
            // The same material value feeds the property computation and setCrossSection, so the
            // stored properties match the stored material.
            var maybeResults = CrossSectionUtils.computePropertiesPrecise(crossSectionModel, maybeMaterial);
            CrossSectionModelHelper.setCrossSection(design, serializedModel, userUnits, maybeMaterial, maybeResults);
            return serializedModel;
	}

        public static void setMaterial(jalrofen.app.user_context userContext, (string, string) designId, material_db_record material) 
	{
            // This loads the cross-section record along with the design, because the material is
            // applied to both.
            var record = BeamDesignLoad.maybeLoadBeamAndSection(designId, maybeRevision:null, userContext);
            Conditions.assert.notNull(record, "Expected not null", code:"dfes-sm-99");
            (BeamAnalysisFile model, PersistedCrossSectionModel section) = record.Value;

            ApplyMaterialService.applyMaterial(material, section, model, model.beamLength, model.format.Value.units);

            model = PersistedModelUtils.commit(model);
            BeamDesignStore.save(designId.Item1, model, userContext);
	}

        /// <param name="units">e.g. meter metric units</param>
        /// <returns>design; BeamAnalysisModel</returns>
        public static BeamAnalysisModel setFormatting(jalrofen.app.user_context userContext, (string, string) designId, jalrofen.config.LightweightUserUnitsFacade units, jalrofen.app.number_display_formatting? notation, bool? flipMoment) 
	{
            var design = BeamDesignLoad.maybeLoadBeamDesign(userContext, designId, maybeRevision:null);
            Conditions.assert.notNull(design, "Expected not null");

            // The existing format is passed in so writeFormatting can build the new one from it
            // and the given units, notation and moment setting.
            design.format = FormatModelController.writeFormatting(design.format, units, notation, flipMoment);

            design = PersistedModelUtils.commit(design);
            BeamDesignStore.save(designId.Item1, design, userContext);

            return design;
	}

        public static (BeamAnalysisModel, PersistedCrossSectionModel) mutateCommitAndSave(string collection, BeamAnalysisModel design, PersistedCrossSectionModel maybeCrossSectionModel, jalrofen.app.user_context userContext) 
	{
            // The helper returns the committed design, the possibly updated section, and two flags
            // saying whether each should be written.
            var result =
                DesignCommitHelper.commit(design, maybeCrossSectionModel);
	    
            var processedDesign = result.Item1;
            maybeCrossSectionModel = result.Item2;
	    bool shouldUpdateBeamFile = result.Item3;
	    bool shouldUpdateCrossSection = result.Item4;
	    
            // A section is stored only when it is flagged and present, under
            // collection/designId/cross-section, e.g. beam-analysis/abc/cross-section for design
            // abc.
            if (shouldUpdateCrossSection && maybeCrossSectionModel != null) 
	    {
                CrossSectionStore.save($"{collection}/{design.id}/cross-section", maybeCrossSectionModel, userContext);
	    }
	    
            if (shouldUpdateBeamFile) 
	    {
                BeamDesignStore.save(collection, processedDesign, userContext);
	    }
	    
            // Parts that were not flagged come back null, so the caller can tell what was written;
            // a flagged but null section also comes back null.
            return (shouldUpdateBeamFile ? processedDesign : null, shouldUpdateCrossSection ? maybeCrossSectionModel : null);
	}
    }
}

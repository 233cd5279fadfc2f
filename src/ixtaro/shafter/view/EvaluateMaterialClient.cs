/*
 * Passes material re-evaluation, and recreation from a stored record, straight to
 * EvaluateMaterialService with the arguments in the same order, returning its results unchanged.
 */
using beamer.model.material;
using ixsavo.calculation;
using ixsavo.model.design;

namespace ixtaro.shafter.view
{
	internal static class EvaluateMaterialClient
	{
		public static material_model? maybeReevaluateMaterialProps(material_model initial, PersistedCrossSectionModel? maybeCrossSection, global::ixsavo.model.design.geometry_model designCrossSection, double? beamLength, jalrofen.config.LightweightUserUnitsFacade userUnits, bool autoSelected)
		{
			return EvaluateMaterialService.maybeReevaluateMaterialProps(initial, maybeCrossSection, designCrossSection, beamLength, userUnits, autoSelected);
		}

		/// <summary>
		/// Unlike maybeReevaluateMaterialProps, beamLength is required here and autoSelected comes
		/// before it.
		/// </summary>
		public static (material_model, global::ixsavo.model.material.material_strength_lookup) recreateMaterialFromDb(material_db_record dbMaterial, PersistedCrossSectionModel? maybeCrossSection, global::ixsavo.model.design.geometry_model designCrossSection, bool autoSelected, double beamLength, jalrofen.config.LightweightUserUnitsFacade userUnits)
		{
			return EvaluateMaterialService.recreateMaterialFromDb(dbMaterial, maybeCrossSection, designCrossSection, autoSelected, beamLength, userUnits);
		}
	}
}

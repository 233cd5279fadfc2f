/*
 * Sets up section lookup and turns a design's cross section into a model ready for calculation.
 * loadSync creates and wires the shared SectionSearchService instance, then loads every database
 * file found in its directory. createModel later reads that instance when a design has no custom
 * section, so loadSync must run first. A custom section is always preferred over the database.
 */
using beamer.db;
using beamer.model.crosssection;
using beamer.model.shape;
using ixsavo.crosssection.serialization;
using ixsavo.model.design;
using ixsavo.view.client.dao;

namespace ixsavo.api;

internal static class CrossSectionService
{
	public static void loadSync()
	{
		SectionSearchService.instance = new SectionSearchService().wireUp();
		// Replacing the shared instance before loading means later lookups see only the sections
		// loaded here.
		SectionSearchService.instance.loadSync(SectionSearchService.instance.dataServices.DataLoadingService
			.listDbFilesInDirectory());
	}

	/// <summary>
	/// Returns null when neither source yields a model. The ShapeInfo is set only when the model
	/// came from the database, so callers can tell a custom section from a catalogue one.
	/// </summary>
	public static (CrossSectionModel, ShapeInfo?, int)? createModel(PersistedCrossSectionModel? maybeCustomCrossSection,
		geometry_model designCrossSection)
	{
		var maybeModel = maybeCustomCrossSection is not null
			? CrossSectionSerialization.deserialize(maybeCustomCrossSection)
			: null;

		var maybeShape = maybeModel is null
			? maybeLoadSectionFromDb(designCrossSection)
			: null;

		maybeModel ??= maybeShape?.createModel();

		if (maybeModel is null)
			return null;

		// Rotation comes from the design reference whichever source supplied the model.
		var rotation = CrossSectionModelHelper.getDegreesClockwise(designCrossSection.reference);
		return (maybeModel, maybeShape, rotation);
	}

	private static ShapeInfo? maybeLoadSectionFromDb(geometry_model designCrossSection)
	{
		// A design with no reference or no designation id skips the lookup and returns null.
		var csuuid = designCrossSection.reference?.designationId;
		if (csuuid is null) return null;

		return SectionSearchService.instance.findByBase64Uuid(csuuid);
	}
}

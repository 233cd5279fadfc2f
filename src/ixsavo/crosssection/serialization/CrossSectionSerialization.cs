/*
 * Converts cross-section models to and from their persisted form. Saving picks a per-shape
 * serializer and raster by the model's render hint. It stores the raster's outline paths as nested
 * [x, y] arrays and keeps only the display units the serializer reports. Loading builds an empty
 * model for the same hint and lets the serializer set its dimensions from those paths and units.
 * Flange slope, root radius and toe radius travel as separate fields, for models that implement
 * the matching interfaces.
 */
using beamer.crosssection.controller;
using beamer.model.crosssection;
using beamer.model.crosssection.raster;
using jalrofen.drawing;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.crosssection.serialization.serializers;
using ixsavo.model.design;

namespace ixsavo.crosssection.serialization
{
	internal static class CrossSectionSerialization
	{
		public static CrossSectionModel deserialize(PersistedCrossSectionModel lowLevel)
		{
			CrossSectionModel model = CrossSectionModelFactory.createModel(lowLevel.renderHint);
			var serializer = CrossSectionSerializer.create(lowLevel.renderHint);
			// The serializer has to hold the model before setValues runs, because setValues writes
			// straight into that model.
			serializer.setModel(model);
			// The persisted form stores no dimension values, so setValues has only the paths and
			// the unit hints keyed by dimension name to work from.
			serializer.setValues(new serialized_section
			{
				paths = arrayToVector(lowLevel.paths),
				units = lowLevel.unitHints
			});

			// Each of these values is applied only when the rebuilt model implements the matching
			// interface; otherwise the persisted value is ignored.
			if (model is HasTaperedFlange taperedFlange)
			{
				taperedFlange.flangeSlope = lowLevel.flangeSlope;
			}
			if (model is HasRootRadius rootsRadius)
			{
				rootsRadius.root_radius = lowLevel.rootRadius;
			}
			if (model is HasToeRadius toesRadius)
			{
				toesRadius.toe_radius = lowLevel.toeRadius;
			}

			return model;
		}

		public static PersistedCrossSectionModel serialize(CrossSectionModel model)
		{
			var serializer = CrossSectionSerializer.create(model.renderHint);
			serializer.setModel(model);

			// Only dimensions with display units set are kept. The keys are the names that
			// readValues returns, and setValues looks up the same names on load.
			var unitHints = serializer.readValues()
				.filter(a => a.Item2.displayUnits.HasValue)
				.map(a => (a.Item1, a.Item2.displayUnits.Value))
				.toDictionary();

			var raster = CrossSectionRaster.create(model.renderHint);

			// The version is a fixed string that deserialize never reads. Flange slope and the
			// radii become null for models without the matching interface.
			return new PersistedCrossSectionModel()
			{
				version = "1.2",

				paths = vectorToArray(raster.getDescriptionPath(model)),
				renderHint = model.renderHint,
				unitHints = unitHints,
				flangeSlope = (model as HasTaperedFlange)?.flangeSlope,
				rootRadius = (model as HasRootRadius)?.root_radius,
				toeRadius = (model as HasToeRadius)?.toe_radius,
			};
		}

		#region Conversions

		/// <summary>
		/// Each point becomes a two-element array, so point (3, 4) is stored as [3, 4].
		/// </summary>
		private static double[][][] vectorToArray(point[][] highLevelPaths)
		{
			return highLevelPaths.map(path => path.map(pt => new[] { pt.X, pt.Y }).toArray()).toArray();
		}

		private static point[][] arrayToVector(double[][][] lowLevelPaths)
		{
			// The first two numbers of each entry are taken as X and Y. Any further numbers are
			// ignored, and an entry with fewer than two throws.
			return lowLevelPaths.map(path => path.map(a => new point(a[0], a[1])).toArray()).toArray();
		}

		#endregion Conversions
	}
}

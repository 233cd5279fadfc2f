/*
 * Turns a cross-section model into rasterized paths at a chosen RasterQuality, and into point
 * paths for its description.
 */
using jalrofen.drawing;
using beamer.crosssection;
using beamer.model.render;
using jalrofen.util;
namespace beamer.model.crosssection.raster {
	internal interface ICrossSectionRaster {
		rasterized_path[] getPath(CrossSectionModel model, RasterQuality quality);
		point[][] getDescriptionPath(CrossSectionModel model);
	}
}

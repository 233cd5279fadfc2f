/*
 * Holds drawing state for one beam cross-section: an optional rasterized outline with edge
 * segments, label and style settings, centroid, bound model columns, an optional reference outline
 * with width and depth ranges, overlay flags and a rotation.
 */
using beamer.model.crosssection;
using beamer.model.crosssection.binding;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;

namespace beamer.common.render {
internal class BeamSprite {
	public (rasterized_path[] shape,(point start,point end)[] edges)? rasterized;
	public label_settings labelSettings { get; set; }
	public SectionStylesheet stylesheet;
	public Vector centroid = Vector.dim2;
	public (CrossSectionModel props,Binding[] columns) binding;
	public rasterized_path[]? referenceRasterizedPath;
	public ((double min,double max) width, (double min,double max) depth)? referenceDimensions;
	public bool drawCenterline;
	public bool drawAxes;
	public int degreesClockwise;
}
}

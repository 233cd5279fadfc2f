/*
 * Groups a light color, a dark color and an outline pen for a material.
 */
using jalrofen.core;
using jalrofen.drawing;
namespace beamer.model.material {
	internal struct material_style {
		public color light;
		public color dark;
		public Pen outline;
	}
}

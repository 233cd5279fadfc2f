/*
 * Names the four sides, left, right, top and bottom, where a label can be placed.
 */
using jalrofen.system;
namespace beamer.model.crosssection.binding {
	internal enum LabelSide {
		Left,
		Right,
		Top,
		Bottom,
	}
}

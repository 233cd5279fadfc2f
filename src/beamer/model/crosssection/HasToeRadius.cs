/*
 * Marks a cross section with an optional toe radius value that carries units.
 */
namespace beamer.model.crosssection {
	using ixtaro.numerics;
	internal interface HasToeRadius {
		value_with_units? toe_radius { get; set; }
	}
}

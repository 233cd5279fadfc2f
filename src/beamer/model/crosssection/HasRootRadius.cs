/*
 * Marks a cross section with an optional root radius value that carries units.
 */
namespace beamer.model.crosssection {
	using ixtaro.numerics;
	internal interface HasRootRadius {
		value_with_units? root_radius { get; set; }
	}
}

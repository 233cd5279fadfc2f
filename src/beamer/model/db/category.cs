/*
 * Classifies shape database entries as a designation, a dimension or secondary dimension, a
 * general or axis-specific property, torsion, or extra.
 */
using jalrofen.system;
using jalrofen.util.collections;
using ixtaro.numerics;

namespace beamer.model.db {
	using jalrofen.localization;
	internal enum category {
		designation,
		dimension,
		secondary_dimension,
		property,
		property_xx,
		property_yy,
		property_zz,
		property_ww,
		property_torsion,
		extra,
	}
}

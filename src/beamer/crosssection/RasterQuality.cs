/*
 * Raster quality levels, rising from unsafe_minimal at 4 to calculation at 1 << 10, which is 1024.
 */
using jalrofen.system;

namespace beamer.crosssection {
	public enum RasterQuality {
		unsafe_minimal = 4,
		drawing_low = 16,
		drawing_high = 32,
		fast_calculation = 64,
		calculation = 1 << 10,
	}
}

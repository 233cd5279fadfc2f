/*
 * Marks a cross section whose flange slope may be set or left null.
 */
namespace beamer.model.crosssection {
	internal interface HasTaperedFlange {
		double? flangeSlope { get; set; }
	}
}

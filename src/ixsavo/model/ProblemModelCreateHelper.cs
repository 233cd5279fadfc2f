/*
 * Builds load and support models for a beam problem, each with a freshly generated random base64
 * id and with display units taken from the units of its first position.
 */
using jalrofen.util;
using ixtaro.numerics;
using ixsavo.model.design.loads;

namespace ixsavo.model {
    internal static class ProblemModelCreateHelper {
	/// <summary>
	/// The angle is optional and stays null when omitted; a moment, below, has none.
	/// </summary>
	public static LoadModel createForce(value_with_units location, value_with_units magnitude, value_with_units? angle = null) {
	    return new LoadModel {
		id = UuidService.randomBase64Uuid(),
		type = "force", rightSideDisplayUnits=location.units, position=location, magnitude=magnitude, angle=angle};
	}

	internal static LoadModel createMoment(value_with_units location, value_with_units magnitude) {
	    return new LoadModel {
		id = UuidService.randomBase64Uuid(),
		type = "moment", position=location, magnitude=magnitude, rightSideDisplayUnits=location.units};
	}

        /// <summary>
        /// A distributed load spans two positions with a magnitude at each, but its display units
        /// come from the first position only.
        /// </summary>
        public static LoadModelEx createDistributed(value_with_units location, value_with_units magnitude, value_with_units location2, value_with_units magnitude2) {
	    return new LoadModelEx {
		id = UuidService.randomBase64Uuid(),
		type = "distributed", rightSideDisplayUnits=location.units,
		position1=location, magnitude1=magnitude,
		position2=location2, magnitude2=magnitude2};
	}

	/// <summary>
	/// constraintType is stored as given, and springConstantY stays null unless supplied.
	/// </summary>
	public static ConstraintModel createSupport(value_with_units location, string constraintType, value_with_units? springConstantY = null) {
	    return new ConstraintModel {
		id = UuidService.randomBase64Uuid(),
		type = constraintType, rightSideDisplayUnits=location.units,
		position=location, springConstantY=springConstantY};
	}
    }
}

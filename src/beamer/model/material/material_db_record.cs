using ixtaro.numerics;

namespace beamer.model.material {
	/// <summary>
	/// A material of the library: its identity, its standard and grade, and its mechanical properties.
	/// </summary>
	internal class material_db_record {
		/// <summary>
		/// The lookup key of MaterialService.maybeGetById, where more than one record with the same
		/// id throws.
		/// </summary>
		public string id;
		public string? country;
		public string category;
		public string nameKey;
		public string? standardCode;
		public string? gradeCode;
		public string? reference;
		public bool legacy;

		public string? speciesKey;
		public string? speciesCombination;
		public string? gradingType;
		public string? gradeKey;

		/// <summary>
		/// Not nullable, unlike the other properties, so every record carries an elastic modulus
		/// and a weight density.
		/// </summary>
		public value_with_units elasticModulus;
		public value_with_units? elasticModulusYY;
		public value_with_units? shearModulus;
		public value_with_units weightDensity;

		public value_with_units? yieldStrength;
		/// <summary> (shape, largest thickness, yield strength) rows, by increasing thickness. </summary>
		public (ShapeSelector shape, value_with_units thickness, value_with_units value)[]? yieldStrengths;
		public value_with_units? yieldStrengthShear;

		public value_with_units? ultimateStrengthTension;
		/// <summary>
		/// Minimum first, maximum second; the whole pair is null when the material gives no range.
		/// </summary>
		public (value_with_units minimum, value_with_units maximum)? ultimateStrengthTensionRange;
		/// <summary> (shape, largest thickness, ultimate tensile strength) rows, by increasing thickness. </summary>
		public (ShapeSelector shape, value_with_units thickness, value_with_units value)[]? ultimateStrengths;
		public value_with_units? ultimateStrengthCompression;
		public value_with_units? ultimateStrengthShear;
		public value_with_units? ultimateStrengthShearYY;

		public value_with_units? extremeFiberStress;
		public value_with_units? extremeFiberStressNegative;
		public value_with_units? extremeFiberStressYY;
		/// <summary> Extreme fiber stress by section depth, then by section width. </summary>
		public (value_with_units depth, (value_with_units width, value_with_units stress)[] widths)[]? extremeFiberStresses;
	}
}

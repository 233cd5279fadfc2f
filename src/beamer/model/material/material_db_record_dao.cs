using ixtaro.numerics;

namespace beamer.model.material {
	/// <summary>
	/// A material record as the material files store it (see <c>MaterialFileDbLoader</c>).
	/// </summary>
	internal class material_db_record_dao {
		/// <summary>
		/// Same fields as material_db_record, but without shearModulus or legacy.
		/// </summary>
		public string id { get; set; }
		public string? country { get; set; }
		public string category { get; set; }
		public string nameKey { get; set; }
		public string? standardCode { get; set; }
		public string? gradeCode { get; set; }
		public string? reference { get; set; }

		public string? speciesKey { get; set; }
		public string? speciesCombination { get; set; }
		public string? gradingType { get; set; }
		public string? gradeKey { get; set; }

		/// <summary>
		/// Not nullable, like the matching record fields, so a material file is expected to give
		/// both.
		/// </summary>
		public value_with_units_dao elasticModulus { get; set; }
		public value_with_units_dao? elasticModulusYY { get; set; }
		public value_with_units_dao weightDensity { get; set; }

		public value_with_units_dao? yieldStrength { get; set; }
		/// <summary>
		/// Unnamed tuple elements in this order: shape, largest thickness, yield strength, as in
		/// material_db_record.yieldStrengths.
		/// </summary>
		public (ShapeSelector, value_with_units_dao, value_with_units_dao)[]? yieldStrengths { get; set; }
		public value_with_units_dao? yieldStrengthShear { get; set; }

		public value_with_units_dao? ultimateStrengthTension { get; set; }
		/// <summary>
		/// Minimum first, maximum second, as in material_db_record.ultimateStrengthTensionRange.
		/// </summary>
		public (value_with_units_dao, value_with_units_dao)? ultimateStrengthTensionRange { get; set; }
		/// <summary>
		/// Same element order as yieldStrengths: shape, largest thickness, strength.
		/// </summary>
		public (ShapeSelector, value_with_units_dao, value_with_units_dao)[]? ultimateStrengths { get; set; }
		public value_with_units_dao? ultimateStrengthCompression { get; set; }
		public value_with_units_dao? ultimateStrengthShear { get; set; }
		public value_with_units_dao? ultimateStrengthShearYY { get; set; }

		public value_with_units_dao? extremeFiberStress { get; set; }
		public value_with_units_dao? extremeFiberStressNegative { get; set; }
		public value_with_units_dao? extremeFiberStressYY { get; set; }
		/// <summary> Extreme fiber stresses in psi, as CSV: the header holds sizes in inches, row i the stresses for depth = size i, column j for width = size j. </summary>
		public string? extremeFiberStressesPsi { get; set; }
	}
}

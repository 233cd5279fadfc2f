/*
 * Plain settable data holder pairing point paths with unit_info entries keyed by string.
 */
using jalrofen.drawing;
using ixtaro.numerics;
using System.Collections.Generic;

namespace ixsavo.crosssection.serialization
{
	internal class serialized_section
	{
		/// <summary>
		/// Jagged array: each inner array holds one path's points, and lengths may differ.
		/// </summary>
		public point[][] paths { get; set; }
		public Dictionary<string, unit_info> units { get; set; }
	}
}

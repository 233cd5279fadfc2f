using System;
using System.Text.RegularExpressions;

namespace jalrofen.util
{
	static class VersionUtils
	{
		/// <summary>
		/// Only the first three segments count, each by its first digit run: "1.2" equals "1.2.0".
		/// </summary>
		public static int compareVersions(string a, string b)
		{
			// add .0 .0 suffix in case any parts are missing
			// split off the first 3 segments to get the x.y.z from a-id-vyz.x.this.part.might.not.exist

			var aSplit = (a + ".0.0").Split('.');
			var bSplit = (b + ".0.0").Split('.');

			var majorCompare = compare(parse(aSplit[0]), parse(bSplit[0]));
			if(majorCompare != 0) { return majorCompare; }
			var minorCompare = compare(parse(aSplit[1]), parse(bSplit[1]));
			if(minorCompare != 0) { return minorCompare; }
			return compare(parse(aSplit[2]), parse(bSplit[2]));
		}

		/// <summary>
		/// A segment without digits, even an empty one, makes int.Parse throw.
		/// </summary>
		static int parse(string number) { var m = Regex.Match(number, @"\d+"); return int.Parse(m.Success ? m.Value : number); }
		static int compare(int a, int b) { return a > b ? 1 : (a < b ? -1 : 0); }
	}
}

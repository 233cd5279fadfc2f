/*
 * Groups per-platform font names with the font file name that Presentation.createCustomFont copies
 * onto the Font.
 */
namespace jalrofen.app {
	internal struct font_handle {
		public string iosName { get; set; }
		public string windowsName { get; set; }
		public string fileName { get; set; }
	}
}

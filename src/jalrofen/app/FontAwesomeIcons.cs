namespace jalrofen.app {
	/// <summary> Glyphs of the icon font (Configuration.fontAwesomeFont, Font Awesome 6), as the captions of icon buttons. </summary>
	internal static class FontAwesomeIcons {
		/// <summary>
		/// These code points show as icons only when drawn in the icon font.
		/// </summary>
		public const string ArrowsUpDown = "\uF07D";
		public const string ArrowsLeftRight = "\uF07E";
		public const string ChevronDown = "\uF078";
	}
}

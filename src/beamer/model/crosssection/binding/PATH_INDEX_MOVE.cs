namespace beamer.model.crosssection.binding {
	/// <summary>
	/// The label level a binding's ruler takes on its side: dimensions running to an outer corner sit
	/// on the first level, dimensions across a web on the next one out so the two rulers do not overlap.
	/// </summary>
	internal static class PATH_INDEX_MOVE {
		/// <summary>
		/// Levels count outward from the side, so HORIZONTAL lies one beyond TO.
		/// </summary>
		public const int TO = 0;
		public const int HORIZONTAL = 1;
	}
}

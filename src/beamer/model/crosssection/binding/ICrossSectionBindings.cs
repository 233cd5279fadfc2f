namespace beamer.model.crosssection.binding {
	/// <summary>
	/// Defines bindings for cross sections.
	/// </summary>
	internal interface ICrossSectionBindings {
		/// <summary>
		/// Returns every binding of the cross section together as one array.
		/// </summary>
		Binding[] getBindings();
	}
}

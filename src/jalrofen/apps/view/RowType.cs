namespace jalrofen.apps.view {
    /// <summary>The kind of a row of a list with section headers and footers.</summary>
    enum RowType {
        /// <summary>
        /// Underlying values are Header 0, Cell 1, Footer 2.
        /// </summary>
        Header,
        Cell,
        Footer
    }
}

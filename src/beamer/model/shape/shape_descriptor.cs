namespace beamer.model.shape
{
    /// <summary>
    /// What picks a library section's default material: its family, tag, databases and material category.
    /// </summary>
    struct shape_descriptor
    {
        public string type;
        /// <summary>
        /// May be null when the section carries no tag.
        /// </summary>
        public string? tag;
        public string[] standards;
        public string material;
    }
}

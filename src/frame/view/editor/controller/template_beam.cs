using ixsavo.model.design;

namespace frame.view.editor.controller
{
    /// <summary>
    /// What a new beam of a frame starts from: the section, material and self-weight setting of the frame's
    /// template beam, and its custom cross-section (null when the section comes from the library).
    /// </summary>
    internal struct template_beam
    {
        public geometry_model geometry { get; set; }
        public material_model material { get; set; }
        /// <summary>
        /// When not null, addConnection gives this section a new id and revision before the new
        /// beam uses it.
        /// </summary>
        public PersistedCrossSectionModel? section { get; set; }
        public bool enableWeight { get; set; }
    }
}

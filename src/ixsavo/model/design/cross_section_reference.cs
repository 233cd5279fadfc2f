namespace ixsavo.model.design;

/// <summary>
/// The section a design's cross-section was taken from: the database shape (designationId and its
/// designations in each standard) or a stored custom section (id and revision), and its rotation.
/// </summary>
internal struct cross_section_reference {
    public string? id { get; set; }
    public string? revision { get; set; }
    public string? designationId { get; set; }
    public string? designationSI { get; set; }
    public string? designationUS { get; set; }
    public string? designationEU { get; set; }
    /// <summary>
    /// A plain double with no units attached; a new reference starts at zero, the unrotated
    /// section.
    /// </summary>
    public double rotation { get; set; }
}

using beamer.model.render;
using jalrofen.vectors;
using ixtaro.numerics;

namespace ixsavo.view.design;

using point = jalrofen.drawing.point;

/// <summary>
/// beamDesign is the only non-nullable pair, so every context carries a design file; externalFile
/// and frame may be absent.
/// </summary>
public struct edit_design_context {
    public (string, string, string)? externalFile { get; set; }  // mime type, external file path, beam design file path
    public (string, string)? frame { get; set; }                 // mime type, external file path
    public (string, string) beamDesign { get; set; }             // mime type, file path
}

struct cross_section_calc_state {
    /// <summary>
    /// One nullable tuple, so the rasterized paths and their point pairs are present or absent
    /// together.
    /// </summary>
    public (rasterized_path[], (point, point)[])? lowPolygonCrossSection { get; set; }
    public Vector sectionWrapperDimensions { get; set; }
    public value_with_units minimumBeamLength { get; set; }
}

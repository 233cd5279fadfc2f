/*
 * Holds pens, fills and light directions for drawing a section. outlined and usingFinestPens
 * change the instance and return it, so they can be chained. The highlighted pens are built from
 * the ruler pens on each read.
 */
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.vectors;

namespace beamer.common.render {
internal class SectionStylesheet {
	public bool drawRulers;
	public color? FrontFaceFill;
	public Pen? FrontFacePen;
	public double RulerInset;
	public double ShapeInset;
	public Pen? RulerPen;
	public Pen? DashedRulerPen;
	public Pen? SideFacePen;
	public Pen? axesPen { get; set; }
	public color LightedTopColor;
	public color LightedSideDarkColor;
	public readonly Vector topLightDirection = (new Vector(0,1,0)).Unit;
	public readonly Vector leftLightDirection = new Vector(0,0,-1).Unit;
	/// <summary>
	/// Needs RulerPen to be set. It copies that pen in the selection color with flat caps and
	/// triples the width, so a 2-unit pen becomes 6.
	/// </summary>
	public Pen HighlightedRulerPen {
		get {
			var pen = new Pen(RulerPen!){
				Color = Presentation.Current.SelectedBackground,
				EndCap = LineCap.Flat,
			};
			pen.Width = pen.Width * 3;
			return pen;
		}
	}
	/// <summary>
	/// Unlike the solid variant, only the color is overridden on this copy.
	/// </summary>
	public Pen HighlightedDashedRulerPen => new Pen(DashedRulerPen!){
		Color = Presentation.Current.SelectedBackground,
	};
	public Pen? crossSectionlessBeamLine { get; set; }

	public Pen? crossSectionlessDeflectionLine { get; set; }

	public SectionStylesheet outlined() {
		var blue = LandaraPalette.LandaraBlue;
		var basePen = new Pen(Presentation.Current.foreground25,Presentation.Current.twoScaled);
		FrontFaceFill = blue;
		FrontFacePen = basePen;
		SideFacePen = basePen;

		// These replace the basePen set just above for both face pens, so FrontFaceFill is the
		// only value that keeps its first assignment.
		SideFacePen = new Pen(color.FromArgb(200, colors.White.Blend(0.6,LandaraPalette.LandaraBlue)));
		FrontFacePen = new Pen(color.FromArgb(220, colors.White), Presentation.Current.twoScaled);
		RulerPen = new Pen(Presentation.Current.foreground25, Presentation.Current.twoScaled);
		DashedRulerPen = new Pen(Presentation.Current.foreground25, Presentation.Current.oneScaled);

		return this;
	}

	public SectionStylesheet usingFinestPens() {
		// Pens that are null are left unset rather than created.
		if (SideFacePen is not null) SideFacePen.Width = (double)0.5f;
		if (FrontFacePen is not null) FrontFacePen.Width = (double)0.5f;
		if (RulerPen is not null) RulerPen.Width = (double)0.5f;
		if (DashedRulerPen is not null) DashedRulerPen.Width = (double)0.5f;
		return this;
	}
}
}

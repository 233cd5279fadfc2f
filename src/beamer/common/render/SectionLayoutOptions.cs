/*
 * Collects the parameters for laying out a section drawing: target rectangle, label and inset
 * options, optional screen placement of the beam, world transform, beam length and three view axes
 * set by one of two presets.
 */
using jalrofen.vectors;
using jalrofen.drawing;
using beamer.model.crosssection;

namespace beamer.common.render {
internal class SectionLayoutOptions {
	public double insetScale = 1;
	public rectangle clientRectangle;
	public bool drawLabelPrefixes { get; set; } = true;
	public bool drawCentroidAxisLabels { get; set; }
	public double centroidLabelInset { get; set; }
	public bool EnableScaleAlphaModulation = true;
	public double? screenBeamLeft;
	public double? screenBeamCenterY;
	public double? screenBeamWidth;
	public Matrix worldTransform;
	public Vector maybeBendingCurve;
	public double beamLengthWorld;
	public Vector xaxis;
	public Vector yaxis;
	public Vector zaxis;

	public void flat2dView() {
		this.xaxis = new Vector(1,0,0);
		this.yaxis = new Vector(0,1,0);
		this.zaxis = new Vector(0,0,1);
	}

	/// <summary>
	/// Oblique view: x normalizes to about (0.707,-0.707,0), so it tilts 45 degrees downward in y,
	/// while z points along -x.
	/// </summary>
	public void sideOrthoView() {
		this.xaxis = new Vector(1,-1,0).Unit;
		this.yaxis = new Vector(0,1,0);
		this.zaxis = new Vector(-1,0,0).Unit;
	}
}
}

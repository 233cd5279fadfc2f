/*
 * Packs three axis vectors and a fixed zero offset into a homogeneous matrix, built once in the
 * constructor.
 */
using jalrofen.vectors;

namespace beamer.common.render {
internal class OrthoTransform {
	public Matrix Transform;
	private readonly Vector offset = new Vector(0,0,0);
	private readonly Vector yaxis;
	private readonly Vector xaxis;
	private readonly Vector zaxis;

	public OrthoTransform(Vector xaxis,Vector yaxis,Vector zaxis) {
		this.xaxis = xaxis;
		this.yaxis = yaxis;
		this.zaxis = zaxis;
		Recompute();
	}

	private void Recompute() {
		var mat = new Matrix();
		mat.setRow(0,this.xaxis);
		mat.setRow(1,this.yaxis);
		mat.setRow(2,this.zaxis);
		mat.setRow(3,this.offset);
		// Set after the offset row so that the homogeneous corner entry is 1.
		mat.M44 = 1;
		this.Transform = mat;
	}
}
}

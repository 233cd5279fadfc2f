/*
 * Stacks one structured text over another as a fraction, centring each horizontally and drawing a
 * rule between them. measure must run first, since draw reads the child sizes it caches.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using System;

namespace ixtaro.drawing.structuredtext
{
	class SubscriptedTextRatio : StructuredText
	{
		public StructuredText Numerator { get; set; }

		public StructuredText Denominator { get; set; }

		public Vector size { get; private set; } = Vector.dim2;

		private Vector size1 { get; set; }

		private Vector size2 { get; set; }

		/// <summary>
		/// pt is the bottom-left of the denominator, and the numerator sits one denominator height
		/// higher. Each part is shifted right by half the width difference, e.g. widths 10 and 6
		/// put the narrower one 2 in.
		/// </summary>
		public void draw(IGraphics g, Font font, SolidBrush brush, point pt)
		{
			var dims = verticallyStacked(size1, size2);
			Numerator.draw(g, font, brush, (point)((Vector)pt + (0.5 * (dims.X - size1.X), -size2.Y)));
			Denominator.draw(g, font, brush, (point)((Vector)pt + (0.5 * (dims.X - size2.X), 0)));
			var pen = brush.Color.asPen();
			g.DrawLine(pen, (point)((Vector)pt + (0, -size2.Y)), (point)((Vector)pt + (dims.X, -size2.Y)));
		}

		public Vector measure(IGraphics g, Font font)
		{
			size1 = Numerator.measure(g, font);
			size2 = Denominator.measure(g, font);

			var mainLoc = verticallyStacked(size1, size2);
			size = mainLoc.Clone();
			return mainLoc;
		}

		/// <summary>
		/// Width is the wider of the two, and height is their sum.
		/// </summary>
		private static Vector verticallyStacked(Vector a, Vector b)
		{
			return new Vector(Math.Max(a.X, b.X), a.Y + b.Y);
		}

		public override string ToString()
		{
			return Numerator?.ToString() + '/' + Denominator?.ToString();
		}
	}
}

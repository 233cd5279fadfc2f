/*
 * Lays out a row of elements left to right with a font-scaled gap between them. Measure sums the
 * element widths plus the gaps and takes the tallest height. Draw relies on that stored height to
 * centre each element vertically, so measure must run first.
 */
namespace ixtaro.drawing.structuredtext;

using System;

using jalrofen;
using jalrofen.drawing;
using jalrofen.vectors;
using numerics;

internal class TextRun : StructuredText
{
	public StructuredText[] elements = [];

	// values
	public Vector size { get; protected set; } = Vector.dim2;

	// layout
	double spacing (Font font) => font.Size / 12 * 4.5;

	public void draw (IGraphics g, Font font, SolidBrush brush, point pt)
	{
		Vector currentPosition = Vector.dim2;

		// The gap scales with the font size: a size 12 font gives 12 / 12 * 4.5 = 4.5, and size 24
		// gives 9.
		double spacing = this.spacing(font);
		bool first = true;

		foreach (StructuredText element in elements)
		{
			if (!first)
				currentPosition.X += spacing;

			Vector actualSize = element.measure(g, font);
			// Centres shorter elements in the row: with a row height of 20 and an element height
			// of 12, the point moves by 0.5 * 8 = 4.
			element.draw(g, font, brush, ( pt.X + currentPosition.X, pt.Y - 0.5*(size.Y - actualSize.Y ) ) );

			currentPosition.X += actualSize.X;

			first = false;
		}
	}

	public Vector measure (IGraphics g, Font font)
	{
		Vector  currentPosition = Vector.dim2;
		double height = 0;

		double spacing = this.spacing(font);
		bool first = true;

		foreach (StructuredText element in elements)
		{
			if (!first)
				currentPosition.X += spacing;

			Vector s = element.measure(g, font);
			currentPosition.X += s.X;
			height = Math.Max(height, s.Y);

			first = false;
		}

		// No gap is added after the last element, and an empty run measures zero by zero.
		size = (currentPosition.X, height);
		return size.Clone();
	}
}

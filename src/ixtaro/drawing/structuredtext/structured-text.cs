/*
 * Lays out a sum of terms on one or more rows, with a plus or minus sign between terms, and wraps
 * to an indented new row when a row would pass maxWidth. Measure computes the sign box size, the
 * row height and the total size. It stores these in fields, and draw reads them back, so measure
 * must run with the same font before draw. SumElement wraps one term, carries its sign and passes
 * drawing and measuring on to the inner value. Symbols holds the two sign strings.
 */
namespace ixtaro.drawing.structuredtext;

using jalrofen.drawing;
using jalrofen.vectors;
using numerics;
using System;
using System.Collections.Generic;

internal class SumArray : StructuredText
{
	public List<StructuredText> elements = [];

	// values
	public Vector size { get; protected set; } = Vector.dim2;
	public double? maxWidth { get; set; }

	// layout params
	readonly double paddingBetweenSigns = 4.5;
	readonly double indent = 10;

	/// <summary>
	/// Both are written only by measure and read by draw; until measure runs they are zero.
	/// </summary>
	Vector signSpacing = Vector.dim2;
	double lineHeight;

	public void draw (IGraphics g, Font font, SolidBrush brush, point bottomLeft)
	{
		Vector currentPosition = Vector.dim2;
		bool first = true;

		// Shifts the origin by the measured total height so that rows stack from there by adding
		// lineHeight.
		Vector bottomLeftVec = bottomLeft + (0, -size.Y);

		foreach (StructuredText element in elements)
		{
			double elementWidth = element.size.X + ((first) ? 0 : signSpacing.X);
			// The width test counts the sign box for every element except the first, so a term and
			// its sign wrap together.
			if (maxWidth is not null && (currentPosition.X + elementWidth) > maxWidth)
			{
				// The continuation mark is drawn at the break point, vertically centred in the row
				// being left.
				Vector pt = (bottomLeftVec + currentPosition + (0, lineHeight * 0.5)).Rounded;
				g.DrawCenterLeftAlignedString("↵", font, brush, pt.X, pt.Y);
				// newline
				currentPosition.X = indent;
				currentPosition.Y += lineHeight;
				// A wrapped row starts at indent plus one padding, so the first sign on it gets
				// the same gap as within a row.
				currentPosition.X += paddingBetweenSigns;
			}

			if (element is SumElement sumElement)
			{
				bool isPositive = sumElement.isPositive;

				// A leading positive term gets no plus sign, but a leading negative term still
				// shows its minus.
				if (!(first && isPositive))
				{
					string sign = isPositive ? Symbols.PlusSymbol : Symbols.MinusSymbol;
					g.DrawString(sign, font, brush, rectangle.atLocationWithSize(bottomLeftVec + (currentPosition), signSpacing));

					currentPosition.X += signSpacing.X + paddingBetweenSigns;
				}
			}

			// Elements are drawn with a point on the row's lower edge, lineHeight below the row
			// top.
			element.draw(g, font, brush, bottomLeftVec + currentPosition + (0, lineHeight));
			Vector elementSize = element.measure(g, font);
			currentPosition.X += elementSize.X + paddingBetweenSigns;

			first = false;
		}
	}

	public Vector measure (IGraphics g, Font font)
	{
		Vector currentPosition = Vector.dim2;

		signSpacing = Vector.max(g.MeasureString(Symbols.PlusSymbol, font), g.MeasureString(Symbols.MinusSymbol, font));

		lineHeight = 0;
		int n_lines = 1;
		bool newline = false;
		bool first = true;

		foreach (StructuredText element in elements)
		{
			Vector elementSize = element.measure(g, font);
			double elementWidth = element.size.X + ((first) ? 0 : signSpacing.X);

			// With a sign width of 8, padding of 4.5, term widths of 30 and 40 and maxWidth 80,
			// the second term's test gives 34.5 + 40 + 8 = 82.5 > 80. X then resets to 10, the
			// sign adds 12.5 and the term 44.5, ending at 67.
			if (maxWidth is not null && (currentPosition.X + elementWidth) > maxWidth)
			{
				//newline
				currentPosition.X = indent;
				n_lines++;
				newline = true;
			}

			if (!first)
			{
				// sign width + left and right padding
				currentPosition.X += signSpacing.X + paddingBetweenSigns;
			}

			currentPosition = (currentPosition.X + elementSize.X + paddingBetweenSigns, 0);
			lineHeight = Math.Max(lineHeight, elementSize.Y);
			first = false;
		}

		// When any row wraps, the width is maxWidth itself, not the last row's extent, and the
		// height is the row count times the tallest element.
		size = (newline ? maxWidth!.Value : currentPosition.X, n_lines * lineHeight);
		return size.Clone();
	}
}

internal class SumElement : StructuredText
{
	public bool isPositive { get; set; } = true;
	public StructuredText innerValue { get; set; }

	// values
	public Vector size { get; protected set; } = Vector.dim2;

	public void draw (IGraphics g, Font font, SolidBrush brush, point pt)
	{
		innerValue.draw(g, font, brush, pt);
	}

	public Vector measure (IGraphics g, Font font)
	{
		Vector s = innerValue.measure(g, font);
		size = s.Clone();
		return s;
	}
}

public class Symbols
{
	public const string MinusSymbol = "−";
	public const string PlusSymbol = "+";
}

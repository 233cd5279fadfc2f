/*
 * Lays out a string with an optional subscript and superscript, drawn to its right in a font
 * scaled by 0.7. measure must run before draw, because it stores the sizes, the offsets of the
 * scripts relative to the main text, and the overall size that draw relies on. The reported height
 * is 1.2 times the main text height, and the width ends at the right edge of whichever script
 * reaches furthest.
 */
using jalrofen.drawing;
using jalrofen.vectors;
using System;

namespace ixtaro.drawing.structuredtext
{
	class SubscriptedText : StructuredText
	{
		public string Text { get; set; } = "";

		public string Subscript { get; set; } = "";

		public string Superscript { get; set; } = "";

		/// <summary>
		/// raise subscript to slightly overlap text above baseline
		/// y loc as percentage of text letter height
		/// </summary>
		private const double subscript_offset_y = 0.9;

		/// <summary>
		/// what factor multiple of font height should be considered full
		/// height of string including sub- and superscripts
		/// </summary>
		private const double subscript_scaling = 0.7;

		/// <summary>
		/// what multiple of the letter's height should be included
		/// </summary>
		private const double lineMultiplier = 1.2;

		public Vector size { get; protected set; } = Vector.dim2;

		private Vector relativeSubscriptLocation { get; set; }

		private Vector relativeSuperscriptLocation { get; set; }

		private Vector textSize = Vector.dim2;
		private Vector subscriptSize = Vector.dim2;
		private Vector superscriptSize = Vector.dim2;

		public SubscriptedText()
		{
		}

		public SubscriptedText(string text)
		{
			Text = text;
		}

		/// <summary>
		/// Centres the visible text within the padded line height: with size.Y 12, the visible
		/// height is 12 / 1.2 = 10, and bottomLeft is shifted by (12 - 10) / 2 = 1 along Y.
		/// </summary>
		public void draw(IGraphics g, Font font, SolidBrush brush, point bottomLeft)
		{
			var height = size.Y;
			var visibleHeight = height / lineMultiplier;
			var diff = (height - visibleHeight) / 2;
			var normBottomLeft = (Vector)bottomLeft - (0, diff);

			var mainLoc = normBottomLeft;

			if (!string.IsNullOrEmpty(Text.Trim()))
			{
				g.DrawString(Text, font, brush, mainLoc);
			}

			if (!string.IsNullOrWhiteSpace(Subscript))
			{
				// Script positions are rounded after being added to the main location.
				var loc = (mainLoc + relativeSubscriptLocation).Rounded;
				g.DrawString(Subscript, fontForSubscript(font), brush, loc);
			}

			if (!string.IsNullOrWhiteSpace(Superscript))
			{
				var loc = (mainLoc + relativeSuperscriptLocation).Rounded;
				g.DrawString(Superscript, fontForSubscript(font), brush, loc);
			}
		}

		public Vector measure(IGraphics g, Font font)
		{
			textSize = g.MeasureString(Text, font);
			subscriptSize = string.IsNullOrWhiteSpace(Subscript) ? Vector.dim2 : g.MeasureString(Subscript, fontForSubscript(font));
			superscriptSize = string.IsNullOrWhiteSpace(Superscript) ? Vector.dim2 : g.MeasureString(Superscript, fontForSubscript(font));

			// The gap shrinks as the font grows: size 12 gives 1, and size 24 gives 0.5.
			double kerning = 12D / font.Size; // 12 points worth of kerning

			// The subscript's Y offset works out to 0.1 of its own height, while the superscript
			// sits the text's height up, lowered by 0.9 of its own height.
			relativeSubscriptLocation = new Vector(textSize.X + kerning, -subscript_offset_y * subscriptSize.Y + subscriptSize.Y);
			relativeSuperscriptLocation = new Vector(textSize.X + kerning, -textSize.Y + subscript_offset_y * superscriptSize.Y);

			var topLeft = new Vector(0, -textSize.Y);

			var textRec = rectangle.atLocationWithSize(topLeft, textSize);
			var subRec = rectangle.atLocationWithSize(relativeSubscriptLocation, subscriptSize);
			var superRec = rectangle.atLocationWithSize(relativeSuperscriptLocation, superscriptSize);

			var suggestedHeight = lineMultiplier * textRec.Height;
			// Width is taken from the script rectangles only, and each of them starts at
			// textSize.X plus kerning.
			var suggestedWidth = Math.Max(subRec.Right, superRec.Right);

			size = (suggestedWidth, suggestedHeight);

			return size.Clone();
		}

		private Font fontForSubscript(Font font)
		{
			return font.Scaled(subscript_scaling);
		}

		/// <summary>
		/// The superscript is left out of the text form.
		/// </summary>
		public override string ToString()
		{
			return Text + Subscript;
		}
	}
}

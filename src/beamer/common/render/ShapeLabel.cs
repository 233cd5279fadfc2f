/*
 * Defines label styling and placement data as structs. label_settings can be overlaid with a
 * stylesheet and has write-only flags that pick alignments.
 */
using ixtaro.drawing.structuredtext;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.vectors;
using beamer.model.db;
using beamer.common;
using jalrofen.util.collections;

namespace beamer.common.render {
internal struct label_render_info {
	public StructuredText text { get; set; }
	public Vector location { get; set; }
	public label_settings labelSettings { get; set; }
	public Vector totalSize { get; set; }
}

internal struct label_settings {
	public const double LabelPaddingX = 8.0;
	public const double LabelPaddingY = 1.0;
	public SolidBrush Background;
	public color Foreground;
	public Font Font;
	public horizontal_alignment horizontalAlign;
	public vertical_alignment verticalAlign;
	public Pen? Border;
	public double PaddingX;
	public double PaddingY;
	public double cornerRadius;
	public Vector? textLine;

	public bool disableIcon;
	/// <summary>
	/// Each stylesheet value replaces the current one only when it is non-null, so unset entries
	/// keep their earlier values. Because this is a struct, the instance it is called on is changed
	/// and a copy is also returned.
	/// </summary>
	public label_settings apply(stylesheet stylesheet) {
		this.Background = stylesheet.BackgroundColor?.asBrush()
				?? this.Background;
		this.Foreground = stylesheet.ForegroundColor
				?? this.Foreground;
		this.Border = stylesheet.Border
				?? this.Border;
		this.Font = stylesheet.Font
				?? this.Font;
		this.cornerRadius = stylesheet.cornerRadius
				?? this.cornerRadius;
		return this;
	}

	/// <summary>
	/// Write-only: true selects center and false falls back to left (top in centeredY). Right and
	/// bottom can only be reached by setting the alignment fields directly.
	/// </summary>
	public bool centeredX {
		set {
			this.horizontalAlign = (value) ? horizontal_alignment.center : horizontal_alignment.left;
		}
	}

	public bool centeredY {
		set {
			this.verticalAlign = (value) ? vertical_alignment.center : vertical_alignment.top;
		}
	}

	public enum horizontal_alignment {
		left,center,right
	}
	public enum vertical_alignment {
		top,center,bottom
	}
}
}

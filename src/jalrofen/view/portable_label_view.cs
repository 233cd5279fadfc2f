/*
 * Label view that forwards text, colour, font, alignment and shrink-to-fit settings to the native
 * label through `nativeInit`.
 */
using jalrofen.drawing;
using jalrofen.vectors;

namespace jalrofen.view
{
    internal class PortableLabelView : APortableView<INativeLabel>, LabelView
    {
        /// <summary>
        /// Reads null until the native view exists.
        /// </summary>
        public string Text { get => nativeView?.text; set => nativeInit(()=> nativeView.text = value); }

        public color TextColor { set => nativeInit(() => nativeView.foreground = value); }

        public Font Font { set => nativeInit(() => nativeView.font = value); }

        public PTextAlignment TextAlignment { set => nativeInit(() => nativeView.textAlignment = value); }

        public bool AdjustsFontSizeToFitWidth { set => nativeInit(() => nativeView.adjustsFontSizeToFitWidth = value); }

        public override Vector getMinimumSize()
        {
            // Without a desired size: zero width and half a row height.
            return desiredSize ?? (0, 0.5 * app.Presentation.Current.RowHeight);
        }
    }
}

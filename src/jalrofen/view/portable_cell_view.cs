/*
 * Cell view whose setters forward text, colours and fonts to the native cell, each by passing
 * `nativeInit` a closure that assigns the value; none of these properties has a getter.
 */
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.vectors;
using static jalrofen.app.Presentation;

namespace jalrofen.view
{
    internal class PortableCellView : PortableStrongReferenceView<INativeCellView>
    {
        public string Text { set => nativeInit(() => nativeView.text = value); }
        public string DetailText { set => nativeInit(() => nativeView.detailText = value); }
        public color TextColor { set => nativeInit(() => nativeView.textColor = value); }
        public color DetailTextColor { set => nativeInit(() => nativeView.detailTextColor = value); }
        public Font Font { set => nativeInit(() => nativeView.font = value); }
        public Font DetailFont { set => nativeInit(() => nativeView.detailFont = value); }
        public bool AdjustsFontSizeToFitWidth { set => nativeInit(() => nativeView.adjustsFontSizeToFitWidth = value); }

        /// <summary>
        /// Sets the default fonts: medium for the main text and small for the detail text.
        /// </summary>
        public override void create()
        {
            Font = Current.MediumFont;
            DetailFont = Current.SmallFont;
        }
    }
}

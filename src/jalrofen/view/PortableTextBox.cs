using System;
using jalrofen.drawing;
using jalrofen.vectors;

namespace jalrofen.view
{
    /// <summary>A line of text the user edits; it shows its placeholder while empty and reports each change.</summary>
    internal class PortableTextBox : APortableView<INativeTextBox>, LabelView
    {
        /// <summary>
        /// Reads null while there is no native view. Writes are queued until creation.
        /// </summary>
        public string Text { get => nativeView?.text; set => nativeInit(() => nativeView.text = value); }

        public color TextColor { set => nativeInit(() => nativeView.foreground = value); }

        public Font Font { set => nativeInit(() => nativeView.font = value); }

        public string placeholder { set => nativeInit(() => nativeView.placeholder = value); }

        public color placeholderColor { set => nativeInit(() => nativeView.placeholderColor = value); }

        /// <summary> Called with the text after the user changed it. </summary>
        public Action<string> onValueChanged { get; set; }

        public override void create()
        {
            base.create();
            // The handler reads the property on each change, so onValueChanged can be replaced
            // after creation.
            nativeView.onTextChanged = text => onValueChanged?.Invoke(text);
        }

        public override Vector getMinimumSize()
        {
            // By default it has no minimum width and is one row tall.
            return desiredSize ?? (0, app.Presentation.Current.RowHeight);
        }
    }
}

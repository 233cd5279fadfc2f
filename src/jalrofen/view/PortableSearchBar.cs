using System;
using jalrofen.drawing;
using jalrofen.vectors;

namespace jalrofen.view
{
    /// <summary>A search field: a line of text with a placeholder, reporting each change of the query.</summary>
    internal class PortableSearchBar : APortableView<INativeSearchBar>
    {
        /// <summary>
        /// Reads null while there is no native view. Writes are queued until creation.
        /// </summary>
        public string text { get => nativeView?.text; set => nativeInit(() => nativeView.text = value); }

        public color foregroundColor { set => nativeInit(() => nativeView.foreground = value); }

        public color placeholderColor { set => nativeInit(() => nativeView.placeholderColor = value); }

        public string placeholderText { set => nativeInit(() => nativeView.placeholder = value); }

        /// <summary> Called with the query after the user changed it. </summary>
        public Action<string> searchTextChanged { get; set; }

        public override void create()
        {
            base.create();
            // Wired after the base create. The handler reads the property on each change, so
            // searchTextChanged can be reassigned later.
            nativeView.onTextChanged = text => searchTextChanged?.Invoke(text);
        }

        public override Vector getMinimumSize()
        {
            // By default it has no minimum width and is one row tall.
            return desiredSize ?? (0, app.Presentation.Current.RowHeight);
        }
    }
}

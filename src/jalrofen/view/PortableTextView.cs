namespace jalrofen.view
{
    /// <summary>A text box of several lines (notes, a description, a disclaimer), editable or read-only.</summary>
    internal class PortableTextView : PortableTextBox
    {
        /// <summary>
        /// The cast relies on the native view made by the override below.
        /// </summary>
        public bool editable { set => nativeInit(() => ((INativeTextView)nativeView).editable = value); }

        /// <summary>
        /// Makes a native text view in place of the text box that the base type would make.
        /// </summary>
        public override INativeView createNativeViewFromGenericType(INativeViewFactoryArguments viewFactoryArgs)
            => UIFramework.Current.createNativeView<INativeTextView>(viewFactoryArgs);
    }
}

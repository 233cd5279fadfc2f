namespace jalrofen.apps.nls
{
    /// <summary>Keys of the app's interface strings (strings/app-ui.json).</summary>
    enum NLAppUI
    {
        /// <summary>
        /// Member names serve as keys in strings/app-ui.json.
        /// </summary>
        ok,
        cancel,
        yes,
        no,
        copy,
        delete,
        app_settings,
        document_options,
        export_pdf,
        open_file,
        share_link
    }
}

namespace jalrofen.apps.nls
{
    /// <summary> The keys of strings/app-settings.json. </summary>
    enum NLAppSettings
    {
        /// <summary>
        /// Member names serve as keys in strings/app-settings.json.
        /// </summary>
        units,
        notation,
        engineering,
        scientific,
        significant_figures,
        sign_convention
    }
}

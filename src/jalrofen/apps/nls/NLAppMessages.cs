namespace jalrofen.apps.nls
{
    /// <summary>Keys of the app's message strings (strings/app-messages.json).</summary>
    enum NLAppMessages
    {
        /// <summary>
        /// Member names serve as keys in strings/app-messages.json.
        /// </summary>
        internal_error,
        network_error_title,
        network_error_message
    }
}

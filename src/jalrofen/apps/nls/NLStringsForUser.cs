namespace jalrofen.apps.nls
{
    /// <summary>The app's strings together with the user whose language they are looked up in.</summary>
    class NLStringsForUser
    {
        /// <summary>
        /// Both properties are settable and stay null until assigned.
        /// </summary>
        public NLStrings nl { get; set; }
        public app.user_context user { get; set; }
    }
}

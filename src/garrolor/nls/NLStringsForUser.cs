namespace jalrofen.apps.nls
{
    /// <summary>
    /// The app's strings together with the user they are localized for.
    /// </summary>
    class NLStringsForUser
    {
        public NLStrings nl;
        public app.user_context user;
    }
}

namespace jalrofen.localization
{
    /// <summary> The languages that strings are translated into (ISO 639-1 codes; zt: traditional Chinese). </summary>
    internal enum L
    {
        /// <summary>
        /// Declared first, so en is the default value of L.
        /// </summary>
        en,
        zh,
        zt,
    }
}

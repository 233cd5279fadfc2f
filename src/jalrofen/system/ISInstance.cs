namespace jalrofen.system
{
    /// <summary>
    /// Holds key systems instances
    /// </summary>
    static class ISInstance
    {
        /// <summary>
        /// This is a settable global, and members that read it, such as ResourceUtils, fail until
        /// it is assigned.
        /// </summary>
        public static IS current { get; set; }
    }
}

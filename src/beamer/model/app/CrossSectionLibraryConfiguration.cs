/*
 * Holds the cross-section library settings as one shared instance reached through a static
 * property; two array properties start as null placeholders and must be set before use.
 */
using beamer.model.db;

namespace beamer.model.app
{
    class CrossSectionLibraryConfiguration
    {
        /// <summary>
        /// Set to null at startup, and readers use it without a check, so it must be assigned
        /// before any access.
        /// </summary>
        public static CrossSectionLibraryConfiguration current { get; set; } = null!;

        internal string[] AvailableSectionDBCategories { get; set; } = null!;

        internal string[] availableDatabases { get; set; } =
            { "us", "eu", "ca", "mx", "gb", "jp", "cn", "au", "ru", "za", "in" };

        internal bool AllowCrossSectionRotation { get; set; }

        internal shape_property_key[] libraryProperties { get; set; } = null!;

        internal shape_property_key[] AdditionalInteractiveProperties { get; set; } = new shape_property_key[0];
    }
}

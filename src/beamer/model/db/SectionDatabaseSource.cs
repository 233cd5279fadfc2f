/*
 * Holds the category name of a section database source.
 */
namespace beamer.model.db
{
    class SectionDatabaseSource
    {
        public string Category;
    }
}

/*
 * Holds the library screen's search filter and selected shape, loading the filter from and storing
 * it to the instance store under a namespaced key.
 */
using beamer.model.shape;
using jalrofen.app;
using jalrofen.system;

namespace ixsavo.view.crosssections.library
{
    internal class LibraryModelContext
    {
        private string persistenceKey => Configuration.namespacedKey("cross-sections-library");
        public library_search_filter filter { get; set; }
        public ShapeInfo? selectedShapeInfo { get; set; }

        public void loadFromStore()
        {
            filter = ISInstance.current.LoadObject<library_search_filter>(persistenceKey)!;
            var current = filter;
            // A stored filter without a display column falls back to inertia_xx.
            current.displayColumn = filter.displayColumn ?? "inertia_xx";
            filter = current;
        }

        public void persist()
        {
            ISInstance.current.StoreObject(persistenceKey, filter);
        }
    }
}

/*
 * Loads the material library synchronously through MaterialService.
 */
using beamer.material;

namespace ixsavo.view.client;

internal static class MaterialApi
{
    public static void loadSync()
    {
        MaterialService.loadSync();
    }
}

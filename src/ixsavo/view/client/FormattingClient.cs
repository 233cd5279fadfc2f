/*
 * Fetches a design's report formatting through FormattingService; the result may be null.
 */
using jalrofen.app;
using ixsavo.api;
using ixsavo.model.design;

namespace ixsavo.view.client;

internal static class FormattingClient
{
    public static report_formatting? getFormatting(user_context userContext, (string, string) designId)
    {
        return FormattingService.getFormatting(userContext, designId);
    }
}

using System.Threading.Tasks;
using frame.service.api;
using jalrofen.app;

namespace ixsavo.view.client;

/// <summary> The screens' door to uploading a frame design revision (its beams and sections with it) and to its PDF report. </summary>
internal static class FrameRevisionUploadClient
{
    public static Task<string> upload((string, string) handle, string? revision, user_context user)
    {
        return FrameRevisionUpload.upload(handle, revision, user);
    }

    public static Task<byte[]> exportToPdf((string, string) handle, string? revision, user_context user)
    {
        return FrameRevisionUpload.exportToPdf(handle, revision, user);
    }
}

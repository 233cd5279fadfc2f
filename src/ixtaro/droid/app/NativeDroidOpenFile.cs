// Stand-in: the system "open" document picker. The stand-in host has no picker: the file named by
// DEFLECTION_OPEN_FILE is opened, and with none set the user is taken to have cancelled.
using System;
using System.IO;
using System.Threading.Tasks;

namespace ixtaro.droid.app;

static class NativeDroidOpenFile
{
    public static async Task<(string, string, byte[])?> openFileDialog(string title, string[] fileTypes)
    {
        var path = Environment.GetEnvironmentVariable("DEFLECTION_OPEN_FILE");
        // An unset, empty or missing path is treated as a cancel, so callers get null instead of
        // an exception.
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return null;
        // As the picker does: the file's URI (where "save" writes back), its display name, its bytes.
        return (Path.GetFullPath(path), Path.GetFileName(path), await File.ReadAllBytesAsync(path));
    }
}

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
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return null;
        return (Path.GetFileName(path), Path.GetExtension(path).TrimStart('.'), await File.ReadAllBytesAsync(path));
    }
}

// Stand-in: the system "save as" document picker. The stand-in host has no picker: a file is saved under the
// folder named by DEFLECTION_EXPORTS (default: an "exports" folder in the app's data folder).
using System;
using System.IO;
using System.Threading.Tasks;

namespace ixtaro.droid.app;

static class NativeDroidSaveFile
{
    /// <summary>
    /// Read on every use, so a changed variable takes effect on the next save.
    /// </summary>
    static string exportsDirectory => Environment.GetEnvironmentVariable("DEFLECTION_EXPORTS")
        ?? Path.Combine(Environment.GetEnvironmentVariable("DEFLECTION_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".deflection"), "exports");

    public static async Task<bool> saveFileDialog(string title, string subtitle, byte[] data, string fileName, string fileType)
    {
        Directory.CreateDirectory(exportsDirectory);
        // GetFileName keeps only the last segment of fileName, e.g. "a/b/report" with "pdf" gives
        // "report.pdf" in the exports folder.
        await writeToFile(Path.Combine(exportsDirectory, Path.GetFileName(fileName) + "." + fileType), data);
        // Always true; a failed write throws instead of returning false.
        return true;
    }

    public static Task writeToFile(string url, byte[] data)
        => File.WriteAllBytesAsync(url, data);
}

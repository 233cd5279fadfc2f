// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
// Shared preferences kept as a JSON file of strings in the data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;

namespace Android.Content;

internal sealed class FileSharedPreferences : ISharedPreferences
{
    static readonly Dictionary<string, FileSharedPreferences> open = new();

    readonly string file;
    readonly Dictionary<string, string?> values;

    FileSharedPreferences(string file)
    {
        this.file = file;
        values = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string?>>(File.ReadAllText(file)) ?? new()
            : new();
    }

    public static FileSharedPreferences For(string name)
    {
        var file = Path.Combine(Host.DataPath, name + ".json");
        lock (open)
        {
            if (!open.TryGetValue(file, out var prefs))
            {
                open[file] = prefs = new FileSharedPreferences(file);
            }
            return prefs;
        }
    }

    public IDictionary<string, object?>? All
    {
        get
        {
            lock (values)
            {
                return values.ToDictionary(p => p.Key, p => (object?)p.Value);
            }
        }
    }

    public string? GetString(string? key, string? defValue)
    {
        lock (values)
        {
            return key != null && values.TryGetValue(key, out var v) ? v : defValue;
        }
    }

    public ISharedPreferencesEditor? Edit() => new Editor(this);

    sealed class Editor : ISharedPreferencesEditor
    {
        readonly FileSharedPreferences prefs;
        readonly Dictionary<string, string?> pending = new();

        public Editor(FileSharedPreferences prefs)
        {
            this.prefs = prefs;
        }

        public ISharedPreferencesEditor? PutString(string? key, string? value)
        {
            if (key != null)
            {
                // A null value is kept as null, so GetString then gives null, not defValue;
                // Android's putString with null removes the key.
                pending[key] = value;
            }
            return this;
        }

        /// <summary>
        /// Returns true every time; a failed write throws from File.WriteAllText, where Android's
        /// commit returns false.
        /// </summary>
        public bool Commit()
        {
            lock (prefs.values)
            {
                foreach (var p in pending)
                {
                    prefs.values[p.Key] = p.Value;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(prefs.file)!);
                File.WriteAllText(prefs.file, JsonSerializer.Serialize(prefs.values, new JsonSerializerOptions { WriteIndented = true }));
            }
            return true;
        }
    }
}

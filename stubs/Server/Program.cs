// Stand-in: the servers the app talks to (SHEndpoints' repository, PDF report and web app, the persistence
// service, analytics), on this machine. It listens at DEFLECTION_SERVER (default http://127.0.0.1:8480), the
// setting the app reads, and keeps what it is sent in the folder named by DEFLECTION_SERVER_FOLDER (default
// ~/.deflection/server):
//   POST /repo/<kind>/rev/<rev>           the revision's JSON, kept as repo/<kind>/rev/<rev>; GET gives it back
//   GET  /pdf/deflection.app/rev/<rev>    a one-page PDF naming the uploaded beam design (rev/f/<rev>: frame design)
//   POST /api/<key>                       persistence: the object's JSON, kept as api/<key>
//   POST /analytics/<path>                analytics: each body appended to analytics/<path>.jsonl
// Nothing else is answered (404). It renders no report: the PDF only names the design's title and kind.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Deflection.Server;

public static class StandInServer
{
    public static async Task Main()
    {
        var address = Environment.GetEnvironmentVariable("DEFLECTION_SERVER") ?? "http://127.0.0.1:8480";
        var folder = Environment.GetEnvironmentVariable("DEFLECTION_SERVER_FOLDER")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".deflection", "server");
        var listener = start(address, folder);
        Console.WriteLine($"server stand-in: {address}, folder {Path.GetFullPath(folder)}");
        await serve(listener, folder);
    }

    public static HttpListener start(string address, string folder)
    {
        Directory.CreateDirectory(folder);
        var listener = new HttpListener();
        listener.Prefixes.Add(address.TrimEnd('/') + "/");
        listener.Start();
        return listener;
    }

    // Answers one request at a time until the listener is stopped.
    public static async Task serve(HttpListener listener, string folder)
    {
        while (listener.IsListening) {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) when (!listener.IsListening) { return; }
            var (status, body, type) = answer(context.Request, Path.GetFullPath(folder));
            Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url!.AbsolutePath} {status}");
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }

    static (int, byte[], string) answer(HttpListenerRequest request, string folder)
    {
        var path = request.Url!.AbsolutePath.Trim('/');
        var file = Path.GetFullPath(Path.Combine(folder, path));
        var parts = path.Split('/');
        var notFound = (404, Array.Empty<byte>(), "text/plain");
        if (!file.StartsWith(folder + Path.DirectorySeparatorChar))
            return notFound;
        if (request.HttpMethod == "POST" && (parts is ["repo", _, "rev", _] || parts is ["api", _, ..] || parts is ["analytics", _, ..])) {
            using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
            var data = reader.ReadToEnd();
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            if (parts[0] == "analytics")
                File.AppendAllText(file + ".jsonl", data + "\n");
            else
                File.WriteAllText(file, data);
            return (200, Encoding.UTF8.GetBytes("{}"), "application/json");
        }
        if (request.HttpMethod == "GET" && parts is ["repo", _, "rev", _] && File.Exists(file))
            return (200, File.ReadAllBytes(file), "application/json");
        if (request.HttpMethod == "GET" && parts is ["pdf", "deflection.app", "rev", .. var rest] && rest.Length is 1 or 2) {
            var kind = rest.Length == 2 && rest[0] == "f" ? "frame-design" : rest.Length == 1 ? "beam-analysis" : null;
            var design = Path.Combine(folder, "repo", kind ?? "-", "rev", rest[^1]);
            if (kind == null || !File.Exists(design))
                return notFound;
            using var json = JsonDocument.Parse(File.ReadAllText(design));
            var title = json.RootElement.TryGetProperty("title", out var t) && t.ValueKind == JsonValueKind.String ? t.GetString() : null;
            return (200, pdf(string.IsNullOrWhiteSpace(title) ? "Untitled" : title, kind), "application/pdf");
        }
        return notFound;
    }

    // A plain one-page PDF (A4, Helvetica) with two lines: the design's title and its kind.
    static byte[] pdf(string title, string kind)
    {
        static string text(string s) => s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        var content = $"BT /F1 20 Tf 72 760 Td ({text(title)}) Tj 0 -28 Td /F1 12 Tf (Beam Deflection: {kind}) Tj ET";
        var objects = new[] {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(content)} >>\nstream\n{content}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new int[objects.Length];
        for (int i = 0; i < objects.Length; i++) {
            offsets[i] = Encoding.Latin1.GetByteCount(pdf.ToString());
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
            pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}

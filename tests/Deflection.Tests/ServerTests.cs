using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Deflection.Tests;

// The share link of a design, through the app's export controller, against the server stand-in (stubs/Server)
// started here at a free loopback port that DEFLECTION_SERVER, the setting the app reads, points to.
public class ServerTests
{
    [Fact]
    public void SharingADesignUploadsItAndHandsOnItsWebAppLink()
    {
        TestPlatform.startApp();
        jalrofen.apps.persistence.PersistenceServiceInstance.current = new jalrofen.apps.persistence.AppPersistenceService();
        var user = jalrofen.app.App.Current.mobileApp.userContext;
        var design = ixsavo.view.client.DesignFileClient.createBlankDesign();
        design.title = "Lintel over door";
        design = ixsavo.view.client.DesignFileClient.saveNewBeamAnalyisisFile(design, user);

        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
        probe.Stop();
        var folder = Path.Combine(Path.GetTempPath(), "deflection-server-" + Guid.NewGuid().ToString("N"));
        var server = Deflection.Server.StandInServer.start(address, folder);
        // serve runs on a pool thread until server.Stop(). The finally block waits for it to end.
        var serving = Task.Run(() => Deflection.Server.StandInServer.serve(server, folder));
        string? shared = null;
        // The share link is only observable through the log line tagged "[share]".
        jalrofen.util.logging.Logger.systemLogger = line => { if (line.Contains("[share]")) shared = line; };
        // Set before the export starts, since the app reads this setting when it builds the upload
        // address.
        Environment.SetEnvironmentVariable("DEFLECTION_SERVER", address);
        try {
            // As the share button runs it: on the main thread, its awaits coming back through the main queue.
            var sharing = ixsavo.view.design.controller.ExportController.generateExportLink(("beam-analysis", design.id), design.revision, design.title, null!, user);
            // The awaits resume on the main queue, so the task finishes only once Settle has run
            // that queued work.
            TestPlatform.callHost("Settle");
            Assert.True(sharing.IsCompleted);
            sharing.GetAwaiter().GetResult();
        } finally {
            // Environment and logger are process-wide and tests run in sequence, so they are
            // restored even when the export fails.
            Environment.SetEnvironmentVariable("DEFLECTION_SERVER", null);
            jalrofen.util.logging.Logger.systemLogger = null!;
            server.Stop();
            serving.Wait();
        }

        // The server keeps each upload under repo/<kind>/rev/<revision> in its folder.
        var kept = File.ReadAllText(Path.Combine(folder, "repo", "beam-analysis", "rev", design.revision));
        Assert.Contains("\"Lintel over door\"", kept);
        Assert.Contains($"{address}/webapp/rev/{design.revision}", shared);
    }
}

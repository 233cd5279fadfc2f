/*
 * Runs a blank frame design through the frame services from start to finish. It is created, copied
 * once before its template beam exists, and copied again after loadTemplateBeam has made that
 * beam. The second copy is then loaded, checked against its own revision, the source's template
 * section and the design list, and handed to the solver. The template is asked for between the two
 * copies, so the designation comparison shows that the later copy carries it.
 */
using Xunit;

namespace Deflection.Tests;

public class FrameFileTests
{
    [Fact]
    public void AFrameDesignCreatedThroughTheFrameServicesIsSavedCopiedReadBackAndSolved()
    {
        TestPlatform.startApp();
        // The persistence service is set before any design exists, so every store, copy and load
        // call below goes through this AppPersistenceService.
        jalrofen.apps.persistence.PersistenceServiceInstance.current = new jalrofen.apps.persistence.AppPersistenceService();
        var user = new jalrofen.app.user_context { installIdBase64 = "frame-file-tests" };

        var design = global::frame.service.api.FrameDesignStoreService.createNewFile(global::frame.service.api.FrameDesignFileService.createBlankModel(), user)!;
        // A frame whose template beam was never asked for is copied as well.
        Assert.NotNull(global::frame.service.api.FrameDesignFileService.copyFile("frame-design", design.id, user));
        // The editor makes the frame's template beam (IPE 200 in A36) when it first asks for it.
        var template = global::frame.service.api.FrameDesignLoadService.loadTemplateBeam("frame-design", design.id, user).Item1;
        var copy = global::frame.service.api.FrameDesignFileService.copyFile("frame-design", design.id, user)!;
        Assert.NotEqual(design.id, copy.id);

        var loaded = global::frame.service.api.FrameDesignLoadService.maybeLoadFrameAndBeams("frame-design", copy.id, null, user)!;
        Assert.Equal(copy.revision, loaded.frame.revision);
        Assert.Empty(loaded.beams);
        Assert.Equal(template.crossSection.reference!.Value.designationSI, global::frame.service.api.FrameDesignLoadService.loadTemplateBeam("frame-design", copy.id, user).Item1.crossSection.reference!.Value.designationSI);
        Assert.Contains(global::frame.service.api.FrameDesignLoadService.maybeLoadAllDesigns(user), a => a.id == copy.id);

        // A blank frame has no beams, so the solver is expected to return no results without
        // raising a fatal error.
        var (results, flags) = global::frame.view.client.FrameSolverClient.solve(loaded.frame, loaded.beams);
        Assert.Null(results);
        Assert.False(flags.fatalError);
    }
}

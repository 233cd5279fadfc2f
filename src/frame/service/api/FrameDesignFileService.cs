/*
 * Creates, copies and deletes frame design files. A copy gets a fresh id and creation timestamp.
 * Each beam design it connects to is copied under the new frame's own frame-beam path, at the
 * revision the frame pins, so the two frames do not share beam files; the frame's beam template is
 * copied the same way. The new frame is saved last, after its connections are rewritten to point
 * at the copied beams.
 */
using jalrofen.apps.persistence;
using jalrofen.app;
using System;
using jalrofen.util;
using ixsavo.model.design.loads;
using frame.model.file;
using System.Collections.Concurrent;
using jalrofen.system;
using jalrofen.util.collections;
using ixsavo.api;
using jalrofen.config;
using ixtaro.frame;
using ixtaro.numerics;
using ixsavo.view.design.controller;
using beamer.model.material;

namespace frame.service.api {
internal static class FrameDesignFileService {

    /// <summary>
    /// Read from PersistenceServiceInstance.current on every access rather than stored.
    /// </summary>
    private static PersistenceService persistence => PersistenceServiceInstance.current;

    public static FrameDesignFile createBlankModel() {
        return new FrameDesignFile() {
            version = "1.0",
            format = MigrateDesign.migrateFormat(new(), App.Current.UserSettings)
        };
    }

    public static (string, Func<FrameDesignFile>)[] createTemplates() {
        return new (string, Func<FrameDesignFile>)[] {
            ("empty",
                () => createBlankModel()),
        };
    }

    public static FrameDesignFile copyFile(string collection, string id, user_context userContext) {
        var desc = FrameDesignLoadService.load(collection, id, null, userContext);
        Conditions.assert.notNull(desc, "Expected not null", null);

        var newFrameId = UuidService.randomBase64Uuid();

        // Example: for a frame with id f in collection c and a beam b at revision r, b is copied
        // from c/f/frame-beam to c/<new id>/frame-beam, and the connection takes the copy's id and
        // revision.
        var connections = desc!.connections.map(beam => {
            var copy = DesignFileService
                .copyFile(userContext,
                    (collection + "/" + id + "/frame-beam", beam.id),
                    collection + "/" + newFrameId + "/frame-beam",
                    maybeRevision: beam.revision
                );

            return beam with {
                id = copy.Item1.id,
                revision = copy.Item1.revision
            };
        }).toArray();

        // The template is stored under the frame's own id and is copied to the new frame's id.
        DesignFileService
            .copyFile(userContext,
                (collection + "/" + id + "/beam-template", id),
                collection + "/" + newFrameId + "/beam-template",
                newId: newFrameId
            );

        desc = desc with { 
            id = newFrameId,
            createdOn = TimestampService.currentJavaTimestamp(),
            connections = connections
        };

        return FrameDesignStoreService.tryCommitAndSave(collection, desc, userContext);
    }

    public static void deleteFile(string collection, string id, user_context userContext) {
        persistence.deleteObject(userContext, collection, id);
    }
}

} // namespace

/*
 * Provides undo and redo over a persisted model's chain of revisions, where each revision names
 * the one before it. initHistory has to run first: it loads the head and latest revisions and
 * rebuilds the redo stack from the revisions between them. Undo moves current to the previous
 * revision and pushes the old position for redo; redo pops it again. Both move the stored head
 * through the persistence service and return the revision to load. pushToHistory records a new
 * edit and drops all redo entries.
 */
using jalrofen.app;
using jalrofen.apps.persistence;
using jalrofen.system;
using ixsavo.model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using jalrofen.util;
using jalrofen.utils;
using jalrofen.view;

namespace ixsavo.view.controllers
{
    abstract class UndoHistoryController
    {
        /// <summary>
        /// Caps how far reconstructRedoStack walks back from the latest revision.
        /// </summary>
        internal int maxRedoLookback = 100;
        /// <summary>
        /// Revision headers keyed by revision id; a null value records a revision that failed to
        /// load. initHistory clears it.
        /// </summary>
        readonly Dictionary<string, (string rev, string previous)?> handleCache = new();
        readonly ConcurrentStack<(string rev, string previous)> redoStack = new();

        protected (string collection, string id)? id = null;
        (string rev, string previous) current;
        protected user_context userContext;

        static PersistenceService persistenceService => PersistenceServiceInstance.current;

        // Call to start
        public PersistedModel initHistory(user_context _userContext, string collection, string _id, PersistedModel? headOverride = null)
        {
            userContext = _userContext;
            handleCache.Clear();

            // There is no null check here, so a missing result throws on .Value.
            var (head, latest) = persistenceService.loadHeadAndLatest<PersistedModelHeaders>(_userContext, collection, _id).Value;

            // headOverride replaces only the starting point; redo is still rebuilt from the stored
            // latest revision back to the override's revision.
            var mh = headOverride ?? head; 

            id = (collection, mh.id);
            current = (mh.revision, mh.previous);
            reconstructRedoStack(mh.revision, (latest.revision, latest.previous));
            return mh;
        }

        public void pushToHistory(PersistedModel model)
        {
            current = (model.revision, model.previous);
            redoStack.Clear();
        }

        public virtual string? editUndo()
        {
            UIFrameworkUtils.clearAllFocus();
            // Despite its name, the second element is current's previous revision, which is the
            // undo target.
            var (stackCurrent, stackFuture) = current;

            var maybeUndo = this.tryGetLoadableHandle(stackFuture);
            // Nothing changes when there is no previous revision or when it cannot be loaded.
            if (maybeUndo == null) return null;

            redoStack.Push((stackCurrent, stackFuture));

            var undo = maybeUndo!.Value;
            current = undo;

            // The persisted head moves as well, so reopening the model starts at the undone
            // revision.
            persistenceService.setHead(userContext, id!.Value.collection, id!.Value.id, undo.rev);

            return undo.rev;
        }

        public virtual string? editRedo()
        {
            UIFrameworkUtils.clearAllFocus();
            // Returns null when the redo stack is empty.
            if (!redoStack.TryPop(out var redo)) return null;
            current = redo;

            persistenceService.setHead(userContext, id!.Value.collection, id!.Value.id, redo.rev);
            return redo.rev;
        }

        public (bool, bool) getEnabledState()
        {
            // Returns (canUndo, canRedo). Undo needs a loadable previous revision; the first check
            // may load headers, and later checks hit the cache.
            return (tryGetLoadableHandle(current.previous) != null, redoStack.Count > 0);
        }

        (string rev, string previous)? tryGetLoadableHandle(string maybeRevision) {
            if (maybeRevision == null) return null;
            if (handleCache.TryGetValue(maybeRevision, out var found)) {
                return found;
            }
            // Missing revisions are cached too, to avoid reloads
            (string rev, string previous)? result = persistenceService.loadObject<PersistedModelHeaders>(userContext, id.Value.collection, id.Value.id, maybeRevision) is {} y ? (y.revision, y.previous) : null;
            handleCache[maybeRevision] = result;
            return result;
        }

        void reconstructRedoStack(string headRevision, (string rev, string previous) latest)
        {
            redoStack.Clear();
            var currentPoint = latest;
            // Walks back from latest through the previous links, pushing each revision above the
            // head, so the revision just above the head ends up on top. E.g. latest r3 → r2 → r1
            // with head r1 pushes r3 and then r2, and redo pops r2 first. The walk also stops at a
            // null revision, at an unloadable previous revision, or once the stack holds more than
            // maxRedoLookback entries.
            while (currentPoint.rev != headRevision && currentPoint.rev != null) {
                redoStack.Push(currentPoint);
                if (tryGetLoadableHandle(currentPoint.previous) is { } previous && redoStack.Count <= maxRedoLookback) currentPoint = previous;
                else break;
            }
        }

        public bool handleKeypress(string? chars, SpecialKey? code)
        {
            // Command-and-shift with z, and command-or-control with y, both redo;
            // command-or-control with z undoes. These return true even when there is nothing to
            // undo or redo.
            if (code is { } specialKey) {
                switch (specialKey)
                {
                    case jalrofen.view.SpecialKey.command_and_shift:
                        switch (chars)
                        {
                            case "z":
                                editRedo();
                                return true;
                        }
                        break;
                    case jalrofen.view.SpecialKey.command_or_control:
                        switch (chars)
                            {
                            case "y":
                                editRedo();
                                return true;
                            case "z":
                                editUndo();
                                return true;
                        }
                        break;
                }
            }

            return false;
        }
    }
}

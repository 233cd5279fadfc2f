/*
 * Undo and redo step through the base class's string history and reload the design view with the
 * string they reach, using the two parts of id; both require id to hold a value and
 * designViewController to be set.
 */
using Android.Views;
using Java.Lang;
using ixtaro.numerics;
using ixsavo.model;
using ixsavo.view.beam.controller;
using ixsavo.view.controllers;
using YamlDotNet.RepresentationModel;
using frame.view.editor.controller;

namespace frame.view.editor.controller
{
    class FrameUndoHistoryController : UndoHistoryController
    {
        public FrameDesignViewController designViewController { get; set; }

        public override string editUndo()
        {
            var previous = base.editUndo();
            this.designViewController.load(this.id.Value.Item1, this.id.Value.Item2, previous);
            return previous;
        }

        public override string editRedo()
        {
            var next = base.editRedo();
            this.designViewController.load(this.id.Value.Item1, this.id.Value.Item2, next);
            return next;
        }
    }
}

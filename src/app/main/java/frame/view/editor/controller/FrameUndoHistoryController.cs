using Android.Views;
using Java.Lang;
using jalrofen.view.AndroidViews;
using ixtaro.numerics;
using ixsavo.model;
using ixsavo.model.design.assemblies;
using ixsavo.model.settings;
using ixsavo.view.beam.controller;
using ixsavo.view.controllers;
using ixsavo.view.math;
using YamlDotNet.RepresentationModel;
using ixsavo.model.units;
using ixsavo.model.boundaries;
using ixsavo.model.design.boundaries;
using ixsavo.model.design.sections;
using ixsavo.model.warping.diagram;
using ixsavo.model.math;
using ixsavo.model.persistence.conversion;
using ixsavo.model.design.diagramWrapper;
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

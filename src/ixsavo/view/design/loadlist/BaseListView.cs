/*
 * Shows a vertical stack of cells, one per item from the subclass's createList, with the stack
 * pushed to the bottom of the view. updateViewModels rebuilds the item list, reuses a cell when
 * its id is already present, and then, on the main thread, replaces the subviews, wires events,
 * applies models and the selection, and relays out when the cell sequence changed. LayoutSubviews
 * stacks the cells and scrolls to the selected cell when rows moved while that cell has focus.
 */
using System;
using jalrofen.core;
using jalrofen.view;
using ixsavo.view.design.controller;
using ixsavo.model.design.loads;
using jalrofen.vectors;
using jalrofen.util.collections;
using System.Linq;

using sm = ixsavo.model;
using jalrofen.drawing;
using gl = jalrofen;
using jalrofen.app;
using jalrofen.system;
using ixsavo.model.design;

namespace ixsavo.view.design.loadlist
{
    abstract class BaseListView : PortableGroupView
    {
        /// <summary>
        /// The second tuple item is the id used to match cells across updates, and the third is the
        /// model given to the cell; the first is not used here.
        /// </summary>
        protected abstract (string, string, IThingOnABeam)[] createList(BeamAnalysisModel model);

        protected abstract BaseCellView createCell();

        (string id, BaseCellView view)[] cells = Array.Empty<(string id, BaseCellView view)>();

        public BeamDesignViewController designViewController { get; set; }

        /// <summary>
        /// Reads through designViewController, so that property must be set before layout or
        /// update.
        /// </summary>
        string selectedId => designViewController.beamInteractionController.selectedLoadOrSupport?.id;

        public bool isReadOnly { get; set; }

        public bool initialized { get; set; }

        public bool isMultiColumn { get; set; }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            var _frame = frame.OfSameSize();

            bool change = false;
            // Extra height goes above the stack: in a view 500 high with three cells 80 high each,
            // the first cell starts at 260 and the last ends at 500.
            double availHeight = (_frame.Height - getMinimumSize().Y);
            var currY = availHeight;
            cells.forEach((a,index) =>
            {
                var r0 = a.view.frame;
                var height = a.view.getMinimumSize().Y;
                a.view.frame = new rectangle(0, currY, _frame.Width, height);
                a.view.isMultiColumn = this.isMultiColumn;
                // In multi-column mode the first cell draws no top separator.
                a.view.disableTopSeparator = isMultiColumn && index == 0;
                currY += height;

                // Any vertical move of more than 0.1 counts as a change that may need a scroll.
                if (Math.Abs(a.view.frame.Y - r0.Y) > 0.1)
                {
                    change = true;
                }
            });

            // Responsive UI: if the selected row changes position, scroll to the position of the selected row so
            // the user knows where they are on the screen.
            var selectedCell = cells.filter(a => selectedId == a.id).first();
            if (change && !isHidden && selectedCell != null && selectedCell.Value.view.hasFocus)
            {
                UIFramework.Current.runOnMainThreadAsync(() =>
                {
                    designViewController.inputFocusController.scrollToView(this, selectedCell.Value.view.frame);
                });
            }
        }

        public override Vector getMinimumSize()
        {
            return Vector.ofValues(0, cells.map(a => a.view.getMinimumSize().Y).Sum());
        }

        public override void unwireEvents()
        {
            base.unwireEvents();
            cells.forEach(a => a.view.onEditStarted = null);
        }

        public void updateViewModels(Action<bool> then)
        {
            // Load/beam/etc. value changes
            var model = designViewController.model.design;
            var _newList = createList(model);
            var newIds = _newList.map(a => a.Item2).ToHashSet();

            // Don't _delete_ views yet, we'll do that after we lay out.
            var oldCellsLookup = cells.toLookup();
            // Cells that are about to drop out stop pointing at this list as their scroll target.
            cells.filter(a => !newIds.Contains(a.id)).forEach(a => a.view.scrollTargetView = null);
            var _cells = _newList.map(a =>
            {
                // A cell whose id was in the previous list is reused, so its view state carries
                // over; other ids get a new cell.
                var b = oldCellsLookup[a.Item2].SingleOrDefault() ?? createCell();
                b.controller = designViewController;
                b.isReadOnly = isReadOnly;
                return (id: a.Item2, b, a.Item3);
            })
            .toArray();

            _cells
            .forEach(a =>
            {
                a.b.scrollTargetView = this;
            });

            var oldCells = cells;
            var newCells = _cells.map(a => (a.id, a.b)).toArray();

            // The cells field still holds the old cells until this block runs, so a layout in
            // between uses the old rows.
            UIFramework.Current.runOnMainThreadAsync(() =>
            {
                // Replace the subviews and...
                setSubviews(_cells.map(a => (IPortableView) a.b).toArray());
                cells = newCells;
                initialized = true;

                _cells.forEach(a =>
                {
                    PortableViewHelper.wireEvents(a.b);
                    a.b.applyModel(a.Item3);
                    a.b.setSelected(selectedId != null && selectedId == a.Item3?.id);
                });

                // If we're not laying out, we have to do that.
                bool willLayout = oldCells.Length != newCells.Length;
                if (!(oldCells.SequenceEqual(newCells)))
                {
                    relayout();
                }

                then(willLayout);
            });
        }
    }
}

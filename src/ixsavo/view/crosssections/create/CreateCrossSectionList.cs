/*
 * A list of the cross-section categories available in the section library configuration, with one
 * CreateCrossSectionCard per category. initializeSource fills the rows. receiveProps stores the
 * current render hint, and UpdateCell returns true for the cell whose category matches it.
 */
using jalrofen.view;

using jalrofen.util.collections;

using beamer.common.render;
using jalrofen.drawing;
using beamer.view.render;
using beamer.model.db;
using beamer.model.app;
using ixsavo.view.components;
using jalrofen.apps.nls;
using jalrofen.app;
using jalrofen.core.config;
using beamer.model.crosssection.binding;

namespace ixsavo.view.crosssections.create {
    class CreateCrossSectionList : PortableListView<string, string> {

        public string currentRenderHint { get; set; }

        public override void create() {
            base.create();

            // Native rows are fixed at the card's minimum height, with no space for section
            // headers or footers.
            nativeInit(() => {
                nativeView.rowHeight = CreateCrossSectionCard.minHeight;
                nativeView.sectionHeaderHeight = 0;
                nativeView.sectionFooterHeight = 0;
                nativeView.stickyCells = true;
            });
        }
    
        public override void wireEvents() {
            base.wireEvents();
            // Cells can only be created or updated between wireEvents and unwireEvents, because
            // the factories are set here and cleared there.
            CreateCell = (listView, rowData) => new CreateCrossSectionCard();
            UpdateCell = (cellView, model, index) => {
                ((CreateCrossSectionCard)cellView).setSectiontype(model);
                // True only for the cell whose category equals currentRenderHint.
                return currentRenderHint == model;
            };
        }
        public override void unwireEvents() {
            base.unwireEvents();
            CreateCell = null;
            UpdateCell = null;
        }

        public void initializeSource() {
            // Each category becomes a tuple with an empty first element and the category name in
            // both other places.
            this.setSource(CrossSectionLibraryConfiguration.current
                .AvailableSectionDBCategories
                .map((a) => ("", a, a))
            .toArray());
        }

        public void receiveProps(string currentRenderHint) {
            // Only stores the value; cells pick it up the next time UpdateCell runs for them.
            this.currentRenderHint = currentRenderHint;
        }
    }
}

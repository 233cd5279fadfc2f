/*
 * A panel with a SimpleNavigationTopToolbar at the top and a CreateCrossSectionList filling the
 * rest. The toolbar's back button shows the close icon, and its title is the create-shape string.
 * A tap on that button calls onClose, which has to be assigned before then.
 */
using System;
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
    class CreateCrossSectionPanel : APortableView {

        public CreateCrossSectionList list { get; private set; }

        SimpleNavigationTopToolbar toolbar { get; set; }

        public Action onClose { get; set; }

        public override void create() {
            base.create();

            // Both properties are set in the initializer, ahead of the toolbar's own create, which
            // reads the caption override only once.
            toolbar = new SimpleNavigationTopToolbar {
                backButtonCaptionOverride = AppIcons.close,
                title = nl.strings / ixtaro.strings.deflection_ctas.create_shape,
            };

            list = new CreateCrossSectionList();
            
            addSubviews(
                toolbar,
                list
            );
        }

        public override void wireEvents() {
            base.wireEvents();
            // onClose is invoked without a null check.
            toolbar.onGoBack = () => {
                onClose();
            };
        }

        public override void unwireEvents() {
            base.unwireEvents();
            toolbar.onGoBack = null;
        }

        public override void LayoutSubviews() {
            base.LayoutSubviews();

            var bounds = this.frame.OfSameSize();
            var margin = Presentation.Current.ButtonScreenMargin;

            // The toolbar's height is its minimum size: the safe-area inset plus one large-button
            // height.
            var toolbarHeight = toolbar.getMinimumSize().Y;
            toolbar.frame = new rectangle(
                0,
                0,
                bounds.Width,
                toolbarHeight
            );

            var contentTop = toolbarHeight;
            // The list starts below the toolbar and takes the remaining height; e.g. bounds 800
            // high with a 100-high toolbar give a list 700 high at y 100.
            list.frame = new rectangle(
                bounds.Left + margin,
                contentTop,
                bounds.Width,
                bounds.Height - contentTop
            );
        }
    }
}

/*
 * The properties list is added first, so the diagram, toolbar and button are added over it. Layout
 * gives the list the whole area under the toolbar and pads its top by 40% of its height, and the
 * diagram fills that padded band. As the list scrolls, its content offset is passed to the
 * diagram's shrink controller. receiveProps only stores a section, and nothing is shown until
 * receivePropsAndRefreshView pushes it into the diagram and then into the list. The list is given
 * the diagram's rotation, so both show the section the same way round.
 */
using beamer.model.shape;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.view;
using ixsavo.view.app;
using ixsavo.view.components;

namespace ixsavo.view.crosssections.summary
{
    /// <summary>
    /// The summary of one library section: the toolbar, the section's drawing above its scrolling list of
    /// properties (the drawing shrinks as the list scrolls over it; a tap on it turns the section a quarter
    /// turn; a tap on a property highlights it in the drawing), and the button that selects the section.
    /// </summary>
    class ShapeSummaryView : APortableView
    {
        public SimpleNavigationTopToolbar toolbar;
        public ShapeSummaryDiagramView shapeSummaryDiagramView;
        private ShapeSummaryPropertiesView propertiesView;
        public MenuButton selectButton;

        public user_context userContext { get; set; }
        public theme theme { get; set; } = Presentation.Current.lightThemeAlpha;
        public bool enableSafeArea { get; set; }
        public ShapeInfo latestModel { get; private set; }

        /// <summary>
        /// The select button always uses the blue theme, whatever theme the view itself is given.
        /// </summary>
        private theme selectButtonTheme => IxsavoPresentation.Current.blueTheme;

        public override void create()
        {
            base.create();

            toolbar = new SimpleNavigationTopToolbar
            {
                theme = theme,
            };

            // userContext and enableSafeArea are copied into the list here, so they must be set
            // before create runs; later changes do not reach the list.
            propertiesView = new ShapeSummaryPropertiesView
            {
                userContext = userContext,
                enableSafeArea = enableSafeArea,
            };

            shapeSummaryDiagramView = new ShapeSummaryDiagramView();

            selectButton = new MenuButton
            {
                Caption = nl.strings / ixtaro.strings.app_ctas.select_cta,
                paddingH = 0,
                centered = true,
            };

            addSubviews(propertiesView, shapeSummaryDiagramView, toolbar, selectButton);
        }

        public override void style()
        {
            base.style();

            var s = new stylesheet
            {
                cornerRadius = 1.0 * Presentation.Current.LargeRowHeight / 2,
            };

            selectButton.style(selectButtonTheme, s.coallesce(selectButtonTheme.baseStyle), selectButtonTheme.solidBackground);
        }

        public override void wireEvents()
        {
            base.wireEvents();

            propertiesView.Scrolled = _ => layoutDiagram();
            propertiesView.ButtonSelectionHandler = key => shapeSummaryDiagramView.highlightSelectedColumn(key);
            shapeSummaryDiagramView.viewTappedAction = () =>
            {
                shapeSummaryDiagramView.rotateShape();
                // After a quarter turn, the list is told the new rotation so that its selected
                // inertia button matches the drawing.
                propertiesView.checkSelectedInertiaButton(shapeSummaryDiagramView.getRotation());
                return true;
            };
        }

        public override void unwireEvents()
        {
            base.unwireEvents();

            propertiesView.Scrolled = null;
            propertiesView.ButtonSelectionHandler = null;
            shapeSummaryDiagramView.viewTappedAction = null;
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            var r = this.frame.OfSameSize();

            // The bottom safe-area inset is added under the button only when the safe area is
            // enabled.
            var bottomInset = enableSafeArea ? UIFramework.Current.screenSafeAreaInsets.bottom : 0;
            var buttonBottomMargin = Presentation.Current.Margin + bottomInset;
            var toolbarHeight = toolbar.getMinimumSize().Y;

            toolbar.frame = new rectangle(0, 0, r.Width, toolbarHeight);
            propertiesView.frame = new rectangle(0, toolbar.frame.Bottom, r.Width, r.Height - toolbar.frame.Bottom);
            // Worked example: a list 500 high gets 200 of top padding, and the diagram is 200 high
            // directly under the toolbar, so the first properties start below it.
            propertiesView.paddingTop = 0.4 * propertiesView.frame.Height;
            shapeSummaryDiagramView.frame = new rectangle(0, toolbar.frame.Bottom, r.Width, propertiesView.paddingTop);

            // The button is one large row high, sits a margin plus any safe-area inset above the
            // bottom, and is inset by a margin on each side.
            selectButton.frame = new rectangle(0, r.Bottom - Presentation.Current.LargeRowHeight - buttonBottomMargin, r.Width,
                Presentation.Current.LargeRowHeight).Inset(Presentation.Current.Margin, 0);

            // Run after every layout so that the diagram matches the current scroll position
            // within its new frame.
            layoutDiagram();
        }

        private void layoutDiagram()
        {
            // Before the native list exists there is no offset, and the diagram is laid out as if
            // unscrolled.
            var scrolled = propertiesView.nativeView?.contentOffset.Y ?? 0;
            shapeSummaryDiagramView.shrinkableViewController.update(shapeSummaryDiagramView.frame.OfSameSize(), scrolled);
            shapeSummaryDiagramView.relayout();
        }

        public void receiveProps(ShapeInfo model)
        {
            latestModel = model;
        }

        public void receivePropsAndRefreshView(number_display_formatting notation, LightweightUserUnitsFacade units, bool resetRotation)
        {
            // Nothing is drawn until a section has been stored through receiveProps.
            if (latestModel == null) return;

            shapeSummaryDiagramView.updateViewWithModel(latestModel.createModel(), resetRotation ? 0 : null, latestModel.material, notation, units);
            // The rotation is read after the diagram update, so a reset to 0 reaches the list as
            // well.
            propertiesView.receiveProps(latestModel, shapeSummaryDiagramView.getRotation(), notation, units);
        }
    }
}

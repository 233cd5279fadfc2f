/*
 * Shows a design's content without editing, plus two round buttons that step to the previous and
 * next model. `create` builds the child views and switches the shared controller to read-only
 * mode. `wireEvents` connects the controller's callbacks to the scroll view, the buttons and the
 * error alert. `unwireEvents` swaps those callbacks for empty lambdas or null. `controller` and
 * `userContext` must be assigned before `create`, and `create` must run before `wireEvents`,
 * because `wireEvents` uses the children that `create` makes.
 */
namespace ixsavo.view.home
{
    using System;
    using System.Linq;
    using jalrofen.app;
    using jalrofen.apps.nls;
    using jalrofen.config;
    using jalrofen.core.config;
    using jalrofen.drawing;
    using jalrofen.util.collections;
    using jalrofen.utils;
    using jalrofen.view;
    using ixsavo.model;
    using ixsavo.model.calculation;
    using ixsavo.model.design;
    using ixsavo.view.app;
    using ixsavo.view.design.controller;
    using ixsavo.view.design.editor;
    using ixsavo.view.min.plot;

    internal class ReadOnlyDesignView : PortableGroupView
    {
        public user_context userContext { get; set; }
        /// <summary>
        /// Holds every design card and diagram; most controller callbacks wired below are forwarded
        /// to it.
        /// </summary>
        public DesignContentScrollView contentScrollView;
        public BeamDesignViewController controller { get; set; }

        /// <summary>
        /// Both start hidden and become visible only through the controller's
        /// `showHideLeftRightButtons` callback.
        /// </summary>
        private LabelButtonUIViewEx leftButton, rightButton;
        private ErrorAlert errorAlert;

        /// <summary>
        /// Read again from the current presentation on every access, so a theme change applies on
        /// the next `style` pass.
        /// </summary>
        private theme theme => Presentation.Current.lightThemeAlpha;

        public override void create()
        {
            base.create();

            // Enable focus to receive key events from an external keyboard.
            this.nativeInit(() => this.nativeView.acceptKeyboardEvents = true);

            // The controller gets the user context and read-only mode before the scroll view is
            // built around it.
            this.controller.userContext = this.userContext;
            this.controller.setReadOnlyMode(true);

            // The scroll view shares this view's focus context and controller, so both take part
            // in the same focus handling.
            this.contentScrollView = new DesignContentScrollView
            {
                focusContext = focusContext,
                controller = controller,
                isReadOnly = true,
            };
            this.leftButton = new RoundButtonUIViewEx
            {
                Caption = "\uf053",
                hidden = true,
                hapticStrength = HapticFeedback.soft,
            };
            this.styleLeftRightButton(this.leftButton);
            this.rightButton = new RoundButtonUIViewEx
            {
                Caption = "\uf054",
                hidden = true,
                hapticStrength = HapticFeedback.soft,
            };
            this.styleLeftRightButton(this.rightButton);

            // Built once with the localized internal-error text; the controller shows it through
            // `showErrorAlert`.
            this.errorAlert = new((string)nl.strings[NLAppMessages.internal_error]);

            this.addSubviews(new IPortableView[] { this.contentScrollView, this.leftButton, this.rightButton }.notNull().toArray());
        }
        public override void style()
        {
            base.style();

            var theme = this.theme;
            var style = theme;
            this.backgroundColor = style.solidBackground;

            // Runs after the background is set, so the controller's styling is applied on top of
            // the base styling.
            this.controller.applyStyles();
        }

        public override void wireEvents()
        {
            base.wireEvents();

            // From here on, the controller's update hooks are routed into the scroll view, which
            // redraws the matching cards.
            this.controller.invalidateScrollViewAndMessageViewCallback = this.contentScrollView.maybeUpdateMessageView;
            this.controller.onFullResults = this.contentScrollView.receiveFullResults;
            this.controller.inputFocusController.requestViewsToClearInteraction = this.requestViewsToClearInteraction;
            this.controller.relayoutScrollView = this.contentScrollView.relayout;

            this.controller.refreshAnnotationViews = () =>
            {
                this.contentScrollView.maybeAnnotationsView?.onUpdateViewModel();
                this.contentScrollView.maybeNotesView?.onUpdateViewModel();
            };

            // Both buttons share one visibility flag, so they are always shown or hidden together.
            this.controller.showHideLeftRightButtons = () =>
            {
                leftButton.hidden = !controller.beamInteractionController.displayLeftRightButtons;
                rightButton.hidden = !controller.beamInteractionController.displayLeftRightButtons;
            };

            this.controller.propagateToLoadsPanel.callback = _ =>
            {
                this.contentScrollView.updateInlineLoadList();
            };

            this.controller.onBeamCardsUpdate.callback = d =>
            {
                // The pair is taken apart and rebuilt before being passed on to
                // `receiveCardProps`.
                var (source, model) = d;
                this.contentScrollView.receiveCardProps((source, model));
            };

            this.controller.onDiagramsUpdate.callback = this.contentScrollView.receiveProps;
            this.controller.onHorizontalRulerUpdate.callback = this.contentScrollView.receiveProps;
            this.controller.updateVerticalDiagramsInGeometryCard.callback = d =>
            {
                // If no tuple arrives, the `?.` accesses pass three nulls instead of throwing.
                this.contentScrollView.receiveProps(d?.Item1, d?.Item2, d?.Item3);
            };

            this.controller.showErrorAlert = this.errorAlert.show;

            // A tap on the background or on the scroll view clears focus across all views.
            this.Action = _ =>
            {
                UIFrameworkUtils.clearAllFocus(null);
            };
            this.contentScrollView.Action = _ =>
            {
                UIFrameworkUtils.clearAllFocus(null);
            };
            this.leftButton.Action = _ =>
            {
                this.controller.beamInteractionController.selectPreviousModel();
            };
            this.rightButton.Action = _ =>
            {
                this.controller.beamInteractionController.selectNextModel();
            };

            this.errorAlert.wireEvents();
        }
        public override void unwireEvents()
        {
            base.unwireEvents();
            // Empty lambdas and nulls are stored, so the controller no longer calls back into this
            // view after it is torn down.
            this.controller.invalidateScrollViewAndMessageViewCallback = () => { };
            this.controller.onFullResults = null;
            this.controller.inputFocusController.requestViewsToClearInteraction = _ => { };
            this.controller.relayoutScrollView = () => { };
            this.controller.refreshAnnotationViews = () => { };
            this.controller.showHideLeftRightButtons = () => { };
            this.controller.onBeamCardsUpdate.callback = null;
            this.controller.onDiagramsUpdate.callback = null;
            this.controller.onHorizontalRulerUpdate.callback = null;
            this.controller.updateVerticalDiagramsInGeometryCard.callback = null;
            this.controller.showErrorAlert = null;

            this.Action = null;
            this.contentScrollView.Action = null;
            this.leftButton.Action = null;
            this.rightButton.Action = null;

            this.errorAlert.unwireEvents();
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            rectangle frame = this.frame.OfSameSize();

            double width = frame.Width;
            // The content fills the whole view, from the top edge to the bottom.
            rectangle contentFrame = new rectangle(frame.Left, 0, width, frame.Height);

            this.contentScrollView.frame = contentFrame;

            double widthPx = Presentation.Current.Margin;
            double heightPx = Presentation.Current.RowHeight;

            double sizePx = 1.5 * Presentation.Current.RowHeight;
            double bottomRightSizePx = 1.5 * Presentation.Current.RowHeight;

            // The buttons sit one row above the bottom edge and are 1.5 rows square; with height
            // 800 and row height 40 they are 60 units wide and y is 800 - 40 - 60 = 700.
            var y = frame.Height - heightPx - sizePx;
            this.leftButton.frame = new rectangle(widthPx, y, bottomRightSizePx, sizePx);

            // Mirrors the left button: the same margin is measured from the right edge.
            var x = frame.Width - widthPx - bottomRightSizePx;
            this.rightButton.frame = new rectangle(x, y, bottomRightSizePx, sizePx);
        }

        /// <summary>
        /// Interactions in other views are cleared, except in the sender, before the focus
        /// controller clears focus.
        /// </summary>
        public override void onClearPortableFocus(FocusableView sender)
        {
            base.onClearPortableFocus(sender);
            this.requestViewsToClearInteraction(sender);
            this.controller.inputFocusController.clearPortableFocus(sender);
        }

        /// <summary>
        /// Buttons use the dark theme's icon style with a light-theme border, and the font is
        /// scaled 1.5 times in both states.
        /// </summary>
        private void styleLeftRightButton(LabelButtonUIViewEx btn)
        {
            var d = IxsavoPresentation.Current.darkThemeAlpha;
            var t = IxsavoPresentation.Current.lightThemeAlpha;

            btn.NormalStyle = d.iconStyle.with(d.none, d.solidBackground);
            btn.HighlightedStyle = d.iconStyle.with(d.highlighted, d.solidBackground);
            btn.NormalStyle.Font = btn.NormalStyle.Font.Scaled(1.5);
            btn.NormalStyle.Border = t.solidBackground.asPen();
            btn.HighlightedStyle.Font = btn.HighlightedStyle.Font.Scaled(1.5);
            btn.HighlightedStyle.Border = t.solidBackground.asPen();
            btn.delayUnhighlight = true;
        }

        /// <summary>
        /// The cross-section edit card exists only sometimes, so it is reached with `?.`.
        /// </summary>
        private void requestViewsToClearInteraction(FocusableView excludedView)
        {
            this.controller.beamInteractionController.triggerClearInteractionConditionally(excludedView);
            this.contentScrollView.crossSectionEditCard?.triggerClearInteractionConditionally(excludedView);
        }
    }
}

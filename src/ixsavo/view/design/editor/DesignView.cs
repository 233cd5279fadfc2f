/*
 * Hosts the beam design editor screen: a scrolling content view under a top toolbar, a see-through
 * overlay that paints the beam view's front layer, previous/next buttons, an optional own numpad
 * and, on non-phone layouts, a tool panel and a results panel that share one right-hand column.
 * create builds the subviews, and wireEvents then points the shared BeamDesignViewController's
 * callbacks at them. unwireEvents resets those same callbacks, so the two methods must stay
 * paired. Each LayoutSubviews pass decides whether the right column is available and picks the
 * desktop or mobile layout. Requests for materials, sections, results or settings open an in-place
 * panel when the column is available and otherwise leave to a separate activity.
 */
using System;
using System.Threading.Tasks;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.view.crosssections;
using ixsavo.view.design.controller;
using ixsavo.view.design.numpad;
using ixsavo.view.design.resultspanel;
using ixsavo.view.material;
using ixsavo.view.app;
using ixsavo.view.min.plot;
using ixsavo.view.results;
using ixsavo.view.settings;

namespace ixsavo.view.design.editor
{
    class DesignView : PortableGroupView
    {
        public user_context userContext { get; set; }
        protected bool allowResponsive { get; set; } = true;
        protected DesignContentScrollView contentScrollView;
        public DesignViewTopToolbar topToolbar { get; set; }
        protected bool enableTopToolbar { get; set; } = true;
        protected bool enableSelfNumpad { get; set; } = true;

        APortableView transparentOverlay;
        public bool exportEnabled { get; set; } = true;

        HookableNumpadView numpad;
        ToolPanel? maybeToolPanel;
        ResultsPanel? maybeResultsPanel;

        LabelButtonUIViewEx leftButton;
        LabelButtonUIViewEx rightButton;
        ErrorAlert errorAlert;

        public BeamDesignViewController controller { get; set; }
        ShakeController shakeController;

        /// <summary>
        /// True when responsive layout is turned off or the device is a phone; in that case create
        /// builds no side panels and LayoutSubviews never picks the desktop layout.
        /// </summary>
        bool phoneInit => allowResponsive == false || Platform.Current.Device.IsPhone;
        /// <summary>
        /// These two flags only record which right-column panel should show; the desktop layout
        /// reads them to narrow the content and to set each panel's hidden state.
        /// </summary>
        bool displayingRightPanel { get; set; }
        bool displayingResultsPanel { get; set; }
        /// <summary>
        /// Recomputed on every LayoutSubviews pass from phoneInit and the frame width, so it can
        /// flip as the view is resized.
        /// </summary>
        bool rightPanelAvailable { get; set; }

        theme theme => Presentation.Current.lightThemeAlpha;

        public bool isFrameBeam { get; set; }
        protected bool isEmbeddedFrameBeam { get; set; }

        public override void create()
        {
            base.create();

            nativeInit(()=> { nativeView.acceptKeyboardEvents = true; });

            // The controller gets the user context before the toolbar and content views are built
            // with a reference to it.
            controller.userContext = userContext;

            controller.setReadOnlyMode(false);

            topToolbar = new DesignViewTopToolbar
            {
                controller = controller,
                user = userContext,
                focusContext = focusContext,
                enableSettingsButton = true,
                exportEnabled = exportEnabled
            };

            contentScrollView = new DesignContentScrollView
            {
                focusContext = focusContext,
                controller = controller,
                isFrameBeam = isFrameBeam,
                isEmbeddedFrameBeam = isEmbeddedFrameBeam,
                allowResponsive = allowResponsive,
            };

            shakeController = new ShakeController(){appController = controller, focusContext = focusContext}.create();

            transparentOverlay = new APortableView(){clickThroughBackground = true};

            // The side panels exist only off the phone path, which is why they stay nullable and
            // are reached with ?. or a null check elsewhere.
            if(!phoneInit)
            {
                maybeToolPanel = new ToolPanel { userContext = userContext, focusContext = focusContext, designViewController = controller };
                maybeResultsPanel = new ResultsPanel { controller = controller, isEmbedded = true };       
            }

            if (enableSelfNumpad)
                numpad = new HookableNumpadView{hidden=true};

            leftButton = new RoundButtonUIViewEx { Caption = "\uF053", hidden = true, hapticStrength = HapticFeedback.soft};
            rightButton = new RoundButtonUIViewEx { Caption = "\uF054", hidden = true, hapticStrength = HapticFeedback.soft};
            errorAlert = new ErrorAlert(NLStrings.Current[NLAppMessages.internal_error].toLocalized());

            // Panels that were not built and a disabled numpad leave nulls in the array; notNull
            // drops them so only real views are added, in the listed order.
            addSubviews(SystemCollectionsExtensions.toArray(SystemCollectionsExtensions.notNull(new IPortableView?[]
            {
                contentScrollView, topToolbar, transparentOverlay, maybeResultsPanel, maybeToolPanel, leftButton, rightButton, numpad
            })));
        }

        public override void style()
        {
            base.style();
            var theme = this.theme;
            backgroundColor = theme.solidBackground;
            topToolbar.theme = theme;
            // The toolbar uses the solid background at half alpha, so content scrolling under it
            // stays faintly visible.
            topToolbar.backgroundColor = theme.solidBackground.withAlpha(0.5);

            controller.applyStyles();

            var darkThemeAlpha = ShafterPresentation.Current.darkThemeAlpha;

            IconButtonUtils.styleJumboButton(leftButton, theme, darkThemeAlpha);
            IconButtonUtils.styleJumboButton(rightButton, theme, darkThemeAlpha);
        }

        public override void wireEvents()
        {
            base.wireEvents();

            // Only a view that owns its numpad hands it and the layout and scroll hooks to the
            // input focus controller; otherwise those hooks are left alone.
            if (enableSelfNumpad)
            {
                controller.inputFocusController.numpad = numpad;
                controller.inputFocusController.updateNumpadLayout = handleNumpadLayoutRequest;
                controller.inputFocusController.scrollFrameIntoView = scrollFrameIntoView;
            }

            controller.inputFocusController.requestViewsToClearInteraction = requestViewsToClearInteraction;

            controller.invalidateScrollViewAndMessageViewCallback = contentScrollView.maybeUpdateMessageView;

            controller.onFullResults = contentScrollView.receiveFullResults;
            // These callbacks use ?. because the tool panel is null on the phone path, where the
            // controller may still fire them.
            controller.rightPanelMaterialAndCrossSectionReceiveProps.callback = _ => maybeToolPanel?.materialAndCrossSectionReceiveProps();
            controller.onDocumentReloaded.callback = _ => maybeToolPanel?.onDocumentReloaded();
            controller.onDatabaseListsNeedRefresh.callback = _ => maybeToolPanel?.onDatabaseListsNeedRefresh();
            controller.propagateToLoadsPanel.callback = _ => contentScrollView.updateInlineLoadList();

            controller.onBeamCardsUpdate.callback = contentScrollView.receiveCardProps;
            controller.onDiagramsUpdate.callback = contentScrollView.receiveProps;
            controller.onHorizontalRulerUpdate.callback = contentScrollView.receiveProps;
            // The tuple may be null, in which case all three values passed to receiveProps are
            // null.
            controller.updateVerticalDiagramsInGeometryCard.callback = vals => contentScrollView.receiveProps(vals?.Item1, vals?.Item2, vals?.Item3);

            controller.onRevisionStateChanged = topToolbar.onRevisionStateUpdated;
            controller.relayoutScrollView = contentScrollView.relayout;

            controller.refreshAnnotationViews = ()=> {
                contentScrollView.maybeAnnotationsView?.onUpdateViewModel();
                contentScrollView.maybeNotesView?.onUpdateViewModel();
            };

            controller.showHideLeftRightButtons = ()=> { leftButton.hidden = !controller.beamInteractionController.displayLeftRightButtons;
                                                        rightButton.hidden = !controller.beamInteractionController.displayLeftRightButtons; };

            // On a wide layout the page opens in the embedded results panel. Otherwise, while
            // numpad input is active, the call only clears focus and opens nothing, so a later
            // call is needed to reach ResultsActivity.
            controller.displayResultsPage = resultsPageName =>
            {
                if (rightPanelAvailable)
                {
                    maybeResultsPanel!.displayPage(resultsPageName);
                    displayResultsPanel();
                }
                else
                {
                    if (controller.inputFocusController.isNumpadMode)
                    {
                        UIFrameworkUtils.clearAllFocus();
                    }
                    else
                    {
                        // The activity context carries the collection, design id, revision and
                        // frame handle so the separate results screen can find the same design
                        // state.
                        var context = new results_activity_context
                        {
                            viewName = resultsPageName,
                            collection = controller.model.collection,
                            designId = controller.model.design.id,
                            revisionId = controller.model.design.revision,
                            frameHandle = controller.model.frameHandle
                        };
                        UIFrameworkUtils.leaveToController<ResultsActivity>(context, focusContext);
                    }
                }
            };

            controller.showErrorAlert = errorAlert.show;

            // The overlay lies over the whole content frame; shifting the drawing by the beam
            // view's frame origin minus the current vertical scroll keeps the front layer aligned
            // with the beam view as the content scrolls. For example, a beam view at top 200 with
            // the scroll at 150 is drawn from y 50.
            transparentOverlay.Paint = g =>
            {
                var contentPosition = contentScrollView.nativeView.contentOffset.Y;
                var frame = contentScrollView.designBeamView.frame;
                g.TranslateTransform(frame.Left, frame.Top - contentPosition);
                contentScrollView.designBeamView?.drawFrontLayer(g);
            };

            contentScrollView.designBeamView.maybeFrontLayerView = transparentOverlay;

            // Material and section selection follow the same split as results: a tool panel page
            // when the right column is available, otherwise focus is cleared and the app leaves to
            // a library activity seeded with the current frame, design and selection.
            contentScrollView.materialCard.onOpenMaterialLibrary = ()=> {
                if (rightPanelAvailable)
                {
                    // No null check is needed here: rightPanelAvailable implies the same non-phone
                    // condition under which create built the tool panel.
                    maybeToolPanel.displayMaterialSelectPanel();
                    displayRightPanel();
                }
                else
                {
                    UIFrameworkUtils.clearAllFocus();
                    var design = controller.model.design;

                    UIFrameworkUtils.leaveToController<MaterialActivity>(
                        new material_activity_context
                        {
                            frameId = controller.model.frameHandle,
                            designId = (controller.model.collection, design.id),
                            materialId = design.material.reference?.id
                        }, focusContext);
                }
            };
            contentScrollView.geometryCardView.onOpenSectionLibrary = ()=> {
                if (rightPanelAvailable)
                {
                    maybeToolPanel.displayCrossSectionSelectPanel();
                    displayRightPanel();
                }
                else
                {
                    UIFrameworkUtils.clearAllFocus();
                    var design = controller.model.design;
                    
                    UIFrameworkUtils.leaveToController<CrossSectionsActivity>(
                        new cross_sections_library_context
                        {
                            frameId = controller.model.frameHandle,
                            designId = (controller.model.collection, design.id),
                            revisionId = design.revision,
                            designationId = design.crossSection.reference?.designationId
                        }, focusContext);
                }
            };

            // Taps on this view or on the scroll view's background drop any input focus.
            Action = _ => UIFrameworkUtils.clearAllFocus();
            contentScrollView.Action = _ => UIFrameworkUtils.clearAllFocus();
            leftButton.Action = _ => { controller.beamInteractionController.selectPreviousModel(); };
            rightButton.Action = _ => { controller.beamInteractionController.selectNextModel(); };

            topToolbar.onSettingsClicked = onSettingsClicked;

            // The panels call back here when they close themselves, so the display flags and
            // layout stay in step with what is on screen.
            if(maybeToolPanel != null)
                maybeToolPanel.closeToolPanel = closeRightPanel;
            if(maybeResultsPanel != null)
                maybeResultsPanel.onResultsPanelClosed = closeResultsPanel;
        
            shakeController.wireEvents();
            errorAlert.wireEvents();
        }
        

        /// <summary>
        /// Undoes wireEvents entry by entry. Some controller hooks are reset to empty lambdas
        /// rather than null, so they can still be invoked after teardown without doing anything.
        /// </summary>
        public override void unwireEvents()
        {
            base.unwireEvents();

            if (enableSelfNumpad)
            {
                controller.inputFocusController.numpad = null;
                controller.inputFocusController.updateNumpadLayout = () => { };
                controller.inputFocusController.scrollFrameIntoView = _ => { };
            }

            controller.inputFocusController.requestViewsToClearInteraction = _ => { };

            controller.invalidateScrollViewAndMessageViewCallback = () => { };

            controller.onFullResults = null;
            controller.rightPanelMaterialAndCrossSectionReceiveProps.callback = null;
            controller.onDocumentReloaded.callback = null;
            controller.onDatabaseListsNeedRefresh.callback = null;
            controller.propagateToLoadsPanel.callback = null;
            controller.onBeamCardsUpdate.callback = null;
            controller.onDiagramsUpdate.callback = null;
            controller.onHorizontalRulerUpdate.callback = null;
            controller.updateVerticalDiagramsInGeometryCard.callback = null;

            controller.onRevisionStateChanged = ()=> { };
            controller.relayoutScrollView = ()=> { };

            controller.refreshAnnotationViews = ()=> { };

            controller.showHideLeftRightButtons = () => { };

            controller.displayResultsPage = null;
            controller.showErrorAlert = null;

            transparentOverlay.Paint = null;

            contentScrollView.designBeamView.maybeFrontLayerView = null;
            contentScrollView.materialCard.onOpenMaterialLibrary = null;
            contentScrollView.geometryCardView.onOpenSectionLibrary = null;
            Action = null;
            contentScrollView.Action = null;
            leftButton.Action = null;
            rightButton.Action = null;

            topToolbar.onSettingsClicked = null;

            if(maybeToolPanel != null)
            maybeToolPanel.closeToolPanel = null;
            if(maybeResultsPanel != null)
            maybeResultsPanel.onResultsPanelClosed = null;
        
            shakeController.unwireEvents();
            errorAlert.unwireEvents();
        }

        public override void LayoutSubviews()
        {
            // The right column needs both a non-phone setup and a frame at least as wide as the
            // wide breakpoint; the controller is told the result before any child is laid out.
            rightPanelAvailable = !phoneInit && frame.Width >= Presentation.Current.wideFrameBreakpoint;
            controller.desktopLayout = rightPanelAvailable;

            topToolbar.hidden = !enableTopToolbar;

            base.LayoutSubviews();

            // Only the left and right safe-area insets shrink the frame here; the top is handled
            // by the toolbar-height padding and the bottom inset by the content padding.
            var safeArea = UIFramework.Current.screenSafeAreaInsets;
            var _frame = frame.OfSameSize();
            _frame = _frame.Inset(new Padding(){left = safeArea.left, right = safeArea.right});

            if (rightPanelAvailable)
                layoutDesktopView(_frame);
            else
                layoutMobileView(_frame);
        }

        /// <summary>
        /// Lays out the wide form: content and toolbar take the width left beside the right column,
        /// while the tool panel, numpad and results panel share that column.
        /// </summary>
        void layoutDesktopView(rectangle _frame)
        {
            var rightPanelWidth = ShafterPresentation.Current.panelWidthXSmall;

            // The content narrows only while one of the panels is showing. For example, with a
            // 1200 wide frame and a 320 panel width, the content is 880 wide and the column starts
            // at x 880.
            var width = _frame.Width - (displayingRightPanel || displayingResultsPanel? rightPanelWidth : 0);

            var toolbarFrame = new rectangle(_frame.Left, _frame.Top, width, topToolbar.getMinimumSize().Y);
            topToolbar.frame = toolbarFrame;

            var mainFrame = new rectangle(_frame.Left, 0, width, _frame.Height);
            contentScrollView.frame = mainFrame;

            if(Platform.Current.Device.platform == DevicePlatform.d)
            contentScrollView.relayout();
            // Content starts under the toolbar through top padding rather than a shifted frame, so
            // it scrolls beneath the half-transparent toolbar; without the toolbar the top padding
            // is 0.
            contentScrollView.padding = new Padding() {top = enableTopToolbar? toolbarFrame.Bottom : 0, bottom = UIFramework.Current.screenSafeAreaInsets.bottom};

            transparentOverlay.frame = mainFrame;

            var rightPanelFrame = new rectangle(_frame.Width-rightPanelWidth, 0, rightPanelWidth, _frame.Height);

            maybeToolPanel.hidden = !displayingRightPanel;

            // In the desktop workflow the numpad is laid out inside the right column and returns
            // its height, which is then taken off the tool panel's height so the two stack without
            // overlap.
            var numpadHeight = enableSelfNumpad ? NumpadLayout.layoutNumpad(numpad, rightPanelFrame, controller.inputFocusController.isNumpadMode, BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad, true) : 0;

            var toolPanelFrame = rightPanelFrame.Clone();
            toolPanelFrame.Height -= numpadHeight;
            maybeToolPanel.frame = toolPanelFrame;

            // The results panel always takes the full column height and does not shrink for the
            // numpad.
            maybeResultsPanel.frame = new rectangle(_frame.Width-rightPanelWidth, 0, rightPanelWidth, _frame.Height);
            maybeResultsPanel.hidden = !displayingResultsPanel;

            var pad = Presentation.Current.Margin;
            var height = Presentation.Current.RowHeight;
            // The buttons are 1.5 rows square and sit one row above the bottom edge. With a row
            // height of 40, each is 60 by 60 with its top at height minus 100.
            var span = 1.5 * height;
            var width2 = 1.5 * Presentation.Current.RowHeight;

            leftButton.frame = new rectangle(mainFrame.Left + pad, _frame.Height - height - span, width2, span);
            rightButton.frame = new rectangle(mainFrame.Right-width2 - pad, _frame.Height - height - span, width2, span);
        }

        /// <summary>
        /// Lays out the narrow form: everything spans the full width, both side panels are hidden,
        /// and the content shrinks from below for a bottom numpad.
        /// </summary>
        void layoutMobileView(rectangle _frame)
        {
            if (enableSelfNumpad)
            {
                // The numpad is laid out first because its resulting frame height is read below to
                // shrink the content.
                NumpadLayout.layoutNumpad(numpad, _frame, controller.inputFocusController.isNumpadMode, BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad, false);
            }

            var width = _frame.Width;

            var toolbarFrame = new rectangle(_frame.Left, _frame.Top, _frame.Width, topToolbar.getMinimumSize().Y);
            topToolbar.frame = toolbarFrame;

            double numpadHeight;
            // The content keeps its full height when the numpad sits on the right edge of a
            // horizontal phone, when numpad input is not active, or when this view has no numpad
            // of its own.
            if(BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad || !controller.inputFocusController.isNumpadMode || !enableSelfNumpad)
                numpadHeight = 0;
            else
                numpadHeight = numpad.frame.Height;

            var mainFrame = new rectangle(_frame.Left, 0, width, _frame.Height - numpadHeight);
            contentScrollView.frame = mainFrame;
            contentScrollView.padding = new Padding() {top = enableTopToolbar? toolbarFrame.Bottom : 0, bottom = UIFramework.Current.screenSafeAreaInsets.bottom};

            if(maybeToolPanel != null)
            maybeToolPanel.hidden = true;
            if(maybeResultsPanel != null)
            maybeResultsPanel.hidden = true;

            transparentOverlay.frame = mainFrame;

            var pad = Presentation.Current.Margin;
            var height = Presentation.Current.RowHeight;
            var span = 1.5 * Presentation.Current.RowHeight;
            var width2 = 1.5 * Presentation.Current.RowHeight;

            leftButton.frame = new rectangle(pad, _frame.Height - height - span, width2, span);
            rightButton.frame = new rectangle(_frame.Width-pad-width2, _frame.Height - height - span, width2, span);
        }

        public void shake()
        {
            shakeController.shake();
        }

        /// <summary>
        /// Clears any held focus first, then returns whatever the external file handler decides for
        /// the back press, passing it the save button's native view.
        /// </summary>
        public async Task<bool> handleBackButton()
        {
            if (focusContext.isInFocus())
                UIFrameworkUtils.clearAllFocus();

            return await controller.externalFile.handleBackButton(topToolbar.saveButton.nativeView);
        }

        /// <summary>
        /// Works out a vertical scroll offset that brings targetFrame into view above the bottom
        /// numpad, changing the current offset as little as possible. No numpad height is reserved
        /// on a horizontal phone with a right-edge numpad or when the right column is available.
        /// </summary>
        void scrollFrameIntoView(rectangle targetFrame)
        {
            var yOffset = contentScrollView.nativeView.contentOffset.Y;
            
            var contentViewportBottomOffset = BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad || rightPanelAvailable? 0 : 
                NumpadLayout.numpadHeightInVerticalMode(double.MaxValue, numpad.useDesktopWorkflow);

            var bottomOffset = contentViewportBottomOffset + targetFrame.Height;

            var max = Math.Max(contentScrollView.frame.Height - bottomOffset, 0);
            var min = targetFrame.A.Y;

            // The offset is clamped between topOffset, the least scroll that shows the target
            // above the reserved bottom space, and targetFrame.A.Y itself. For example, with a
            // visible height of 800, 300 reserved, a target 50 high at y 900 and the scroll at 0:
            // max is 450, topOffset is 450, and the result is clamp(0, 450, 900) = 450. A scroll
            // of 500 would stay at 500.
            var topOffset = Math.Max(min - max, 0);
            var bottom = min;
            var offset = MathUtils.clamp(yOffset, topOffset, Math.Max(topOffset, bottom));

            delayedScrollToPosition(Vector.ofValues(0, offset));
        }

        /// <summary>
        /// Waits 1.2 transition lengths, for example 300 for a length of 250, so the scroll starts
        /// after a transition of that length is over. The scroll itself runs on the main thread
        /// because it touches the native view.
        /// </summary>
        void delayedScrollToPosition(Vector offset)
        {
            Action scroll = ()=> { contentScrollView.nativeView.SetContentOffset(offset, true, false); };
            var delay = (int)(1.2 * Configuration.Current.TransitionLength);
            TaskUtils.separateTask(delay, ()=>{ UIFramework.Current.runOnMainThreadAsync(scroll); });
        }

        /// <summary>
        /// After the base handling, other views are asked to drop their interaction, then the input
        /// focus controller clears its own state, but only when this view owns the numpad.
        /// </summary>
        public override void onClearPortableFocus(FocusableView sender)
        {
            base.onClearPortableFocus(sender);
            requestViewsToClearInteraction(sender);
            if (enableSelfNumpad)
                controller.inputFocusController.clearPortableFocus(sender);
        }

        /// <summary>
        /// On platforms u and d, the tool panel and this view relayout directly. Elsewhere
        /// LayoutSubviews runs inside a UI animation, so numpad changes animate.
        /// </summary>
        void handleNumpadLayoutRequest()
        {
            if (Platform.Current.Device.platform == DevicePlatform.u || Platform.Current.Device.platform == DevicePlatform.d)
            {
                maybeToolPanel?.relayout();
                relayout();
            }
            else
                Promise.Nothing.animateUIView(()=> { LayoutSubviews(); }).executeAsync();
        }

        public bool onKeyInput(string? characters, SpecialKey? specialKey)
        {
            return controller.handleKeypress(characters, specialKey);
        }

        /// <summary>
        /// Each receiver decides for itself whether to clear; the view passed in is the one
        /// excluded, so it keeps its interaction.
        /// </summary>
        void requestViewsToClearInteraction(FocusableView excludedView)
        {
            controller.beamInteractionController.triggerClearInteractionConditionally(excludedView);
            contentScrollView.crossSectionEditCard?.triggerClearInteractionConditionally(excludedView);
            maybeResultsPanel?.triggerClearInteractionConditionally(excludedView);
        }

        void displayRightPanel()
        {
            displayingRightPanel = true;
            relayout();
        }
        
        void closeRightPanel()
        {
            displayingRightPanel = false;
            relayout();
        }

        /// <summary>
        /// Opening results also drops the tool panel flag, so that panel is hidden on the next
        /// layout.
        /// </summary>
        void displayResultsPanel()
        {
            displayingResultsPanel = true;
            displayingRightPanel = false;
            relayout();
        }

        void closeResultsPanel()
        {
            displayingResultsPanel = false;
            relayout();
        }
        /// <summary>
        /// On a wide layout the right column shows the settings page. Otherwise the app leaves to
        /// the deflection settings activity for this document, passing a callback that asks the
        /// framework to request a review.
        /// </summary>
        void onSettingsClicked()
        {
            if (rightPanelAvailable)
            {
                displayRightPanel();
                maybeToolPanel.displaySettingsPanel();
            }
            else
            {
                var args = new settings.document_settings_context
                {
                    documentHandle = (controller.model.collection, controller.model.design.id)
                };

                UIFrameworkUtils.leaveToController<DeflectionSettingsActivity>(args, focusContext, _=> UIFramework.Current.requestReview());
            }
        }
    }
}

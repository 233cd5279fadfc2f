/*
 * Hosts a template beam editor: a top toolbar, a scrolling column of design cards and an optional
 * on-screen numpad, all driven by one BeamDesignViewController built in the constructor.
 * wireEvents points the focus controller's callbacks (numpad layout, scrolling, clearing
 * interaction) back into this view and routes card updates to the scroll view; unwireEvents
 * replaces them with no-ops or nulls. receiveProps only stores the frame, design and cross-section
 * ids; applyProps later loads the template beam and frame on the main thread and resumes the
 * controller with them.
 */
using System;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.client;
using frame.view.client;
using ixsavo.view.components;
using ixsavo.view.crosssections;
using ixsavo.view.design.controller;
using ixsavo.view.design.numpad;
using ixsavo.view.material;
using ixsavo.view.controllers;
using jalrofen.vectors;
using jalrofen.app;
using ixsavo.view.design.geometrycard;

namespace ixsavo.view.design.editor;

internal class TemplateBeamView : PortableGroupView
{
    PaletteContentScrollView? contentScrollView;
    HookableNumpadView? numpad;

    (string frameId, string designId, string crossSectionId) parentFrame { get; set; }
    public user_context userContext { get; set; }
    public SimpleNavigationTopToolbar? topToolbar { get; set; }
    public BeamDesignViewController? controller { get; set; }
    /// <summary>
    /// Expression-bodied, so the theme is read from the current presentation on every access.
    /// </summary>
    theme theme => jalrofen.app.Presentation.Current.lightThemeAlpha;

    public bool enableTopToolbar { get; set; } = true;
    /// <summary>
    /// Must be set before create, since create decides whether the numpad exists and wireEvents,
    /// unwireEvents and layout test the flag again.
    /// </summary>
    public bool enableSelfNumpad { get; set; } = true;

    public TemplateBeamView(InputFocusController inputFocusController)
    {
        // The controller exists from construction onward, so callers can reach it before create;
        // create then copies userContext into it.
        this.controller = new BeamDesignViewController(
            false,
            false,
            inputFocusController,
            null,
            false
        );
    }

    public override void create()
    {
        base.create();

        nativeInit(() =>
        {
            this.nativeView.acceptKeyboardEvents = true;
        });

        // userContext must already be set when create runs; it is copied once here, and later
        // changes to this property do not reach the controller.
        this.controller!.userContext = this.userContext;
        this.controller!.setReadOnlyMode(false);

        /** SUBVIEW INITIALIZATION *********************************************************/
        this.topToolbar = new SimpleNavigationTopToolbar
        {
            focusContext = this.focusContext,
            enableSettingsButton = false,
        };

        this.contentScrollView = new PaletteContentScrollView
        {
            focusContext = this.focusContext,
            controller = this.controller
        };

        // Without a self numpad, numpad stays null and the notNull filter below leaves it out of
        // the subviews.
        if (enableSelfNumpad)
        {
            this.numpad = new HookableNumpadView
            {
                hidden = true,
            };
        }
        this.addSubviews(new IPortableView?[]{this.contentScrollView, this.topToolbar, this.numpad}.notNull().toArray());
    }

    public override void style()
    {
        base.style();
        var theme = this.theme;
        this.backgroundColor = ShafterPresentation.Current.applicationPanelBackground;
        this.topToolbar!.theme = theme;
        // The toolbar background is derived from the panel background set just above, so these two
        // lines must keep their order.
        this.topToolbar!.backgroundColor = this.backgroundColor!.withAlpha(0.5);
    }

    public override void wireEvents()
    {
        base.wireEvents();

        if (enableSelfNumpad)
        {
            // These three hooks are installed only when this view owns the numpad, and
            // unwireEvents resets them under the same condition.
            this.controller!.inputFocusController!.numpad = this.numpad;
            this.controller!.inputFocusController!.updateNumpadLayout = this.handleNumpadLayoutRequest;
            this.controller!.inputFocusController.scrollFrameIntoView = (frame) => this.scrollFrameIntoView(frame);
        }

        this.controller!.inputFocusController!.requestViewsToClearInteraction = (excludedView) => this.requestViewsToClearInteraction(excludedView);

        // Card updates from the controller flow into the scroll view, which passes them on to its
        // cards.
        this.controller.onBeamCardsUpdate.callback = this.contentScrollView!.receiveCardProps;
        this.controller.relayoutScrollView = this.contentScrollView.relayout;

        // Each library button clears focus first, then leaves to another activity with the current
        // design's ids and isPalette set.
        this.contentScrollView.materialCard!.onOpenMaterialLibrary = () =>
        {
            UIFrameworkUtils.clearAllFocus();
            var designModel = this.controller!.model!.design;
            var args = new material_activity_context
            {
                frameId = this.controller.model!.frameHandle,
                designId = (this.controller.model!.collection!, designModel.id),
                materialId = designModel.material.reference?.id,
                isPalette = true,
            };
            UIFrameworkUtils.leaveToController<MaterialActivity>(args, this.focusContext!);
        };

        this.contentScrollView!.geometryCardView!.onOpenSectionLibrary = () =>
        {
            UIFrameworkUtils.clearAllFocus();
            var designModel = this.controller!.model!.design;
            var args = new cross_sections_library_context
            {
                frameId = this.controller.model!.frameHandle,
                designId = (this.controller.model!.collection!, designModel.id),
                revisionId = designModel.revision!,
                designationId = designModel.crossSection.reference?.designationId,
                isPalette = true,
            };
            UIFrameworkUtils.leaveToController<CrossSectionsActivity>(args, this.focusContext!);
        };

        this.Action = _ => UIFrameworkUtils.clearAllFocus();
        this.contentScrollView.Action = _ => UIFrameworkUtils.clearAllFocus();
    }

    public override void unwireEvents()
    {
        base.unwireEvents();

        if (enableSelfNumpad)
        {
            this.controller!.inputFocusController!.numpad = null;
            // Reset to no-op lambdas so that any later call from the focus controller does
            // nothing.
            this.controller!.inputFocusController!.updateNumpadLayout = () => { };
            this.controller!.inputFocusController!.scrollFrameIntoView = (frame) => { };
        }

        this.controller!.inputFocusController!.requestViewsToClearInteraction = (_) => { };

        // Assigning null! makes these callbacks null at runtime despite their non-nullable types.
        this.controller!.onBeamCardsUpdate.callback = null!;
        this.controller!.relayoutScrollView = () => { };

        this.contentScrollView!.materialCard!.onOpenMaterialLibrary = null!;
        this.contentScrollView!.geometryCardView!.onOpenSectionLibrary = null!;

        this.Action = null!;
        this.contentScrollView!.Action = null!;
    }

    public override void LayoutSubviews()
    {
        this.topToolbar!.hidden = !enableTopToolbar;
        base.LayoutSubviews();
        var screenSafeAreaInsets = UIFramework.Current.screenSafeAreaInsets;
        var frame = this.frame.OfSameSize();
        // Only the left and right safe-area insets are removed here; the bottom inset is applied
        // later as scroll padding in layoutMobileView.
        var _frame = frame.Inset(new Padding(left: screenSafeAreaInsets.left, right: screenSafeAreaInsets.right));
        this.layoutMobileView(_frame);
    }

    void layoutMobileView(rectangle _frame)
    {
        if (enableSelfNumpad)
        {
            // The numpad is laid out first because numpadHeight below reads its frame height.
            NumpadLayout.layoutNumpad(this.numpad!, _frame!, this.controller!.inputFocusController!.isNumpadMode, BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad, false);
        }

        var width = _frame.Width;
        var topToolbarFrame = new rectangle(_frame.Left, _frame.Top, _frame.Width, this.topToolbar!.getMinimumSize().Y);
        this.topToolbar.frame = topToolbarFrame;

        // Space is reserved only when the numpad is not at the right edge, numpad mode is active
        // and this view owns the numpad; for example, a frame 800 tall with a 300-tall numpad
        // leaves a 500-tall scroll view.
        var numpadHeight = (!BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad && this.controller!.inputFocusController!.isNumpadMode && this.enableSelfNumpad) ? (this.numpad!.frame!.Height) : 0;
        // The scroll view starts at y 0 under the toolbar; its top padding equals the toolbar
        // bottom when the toolbar is enabled, which keeps the content below it.
        var contentScrollViewSpace = new rectangle(_frame.Left, 0, width, _frame.Height - numpadHeight);
        this.contentScrollView!.frame = contentScrollViewSpace;
        // Side spacing of half a row height applies only on frames wider than the medium
        // breakpoint; for example, a row height of 44 gives 22 on each side.
        var spacing = (width > Presentation.Current.mediumScreenBreakpoint) ? (0.5 * Presentation.Current.RowHeight) : 0;
        this.contentScrollView.padding = new()
        {
            top = enableTopToolbar ? topToolbarFrame.Bottom : 0,
            left = spacing,
            right = spacing,
            bottom = UIFramework.Current.screenSafeAreaInsets.bottom,
        };
    }

    void scrollFrameIntoView(rectangle targetFrame)
    {
        var scrollViewOffset = this.contentScrollView!.nativeView.contentOffset!.Y;

        // Example: offset 100, numpad 300 tall, target 50 tall at y 1000, scroll view 800 tall
        // gives cumulative 450, a remaining height of 350 and bounds 650 and 1000, so the clamp
        // scrolls to 650.
        var cumulativeHeight = scrollViewOffset + (BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad ? 0 : NumpadLayout.numpadHeightInVerticalMode(double.MaxValue, this.numpad!.useDesktopWorkflow)) + targetFrame.Height;
        // Max with zero keeps the remaining height from going negative when the target and numpad
        // together exceed the view.
        var contentScrollViewHeight = Math.Max(this.contentScrollView.frame!.Height - cumulativeHeight, 0);

        var lower_bound = Math.Max(targetFrame.A.Y - contentScrollViewHeight, 0);
        // upper_bound never falls below lower_bound, so the clamp always has a valid range, and an
        // offset already inside that range is kept.
        var upper_bound = Math.Max(lower_bound, targetFrame.A.Y);
        var position = Vector.ofValues(0, MathUtils.clamp(scrollViewOffset, lower_bound, upper_bound));
        this.delayedScrollToPosition(position);
    }

    void delayedScrollToPosition(Vector offset)
    {
        var cb = () =>
        {
            this.contentScrollView!.nativeView.SetContentOffset(offset, animated: !false, zoomAnimated: false);
        };
        // The scroll waits 1.2 times the transition length, truncated to whole milliseconds (250
        // gives 300), then runs on the main thread.
        var ms = (int)(1.2 * Configuration.Current.TransitionLength);
        TaskUtils.separateTask(ms, () => UIFramework.Current.runOnMainThreadAsync(cb));
    }

    public override void onClearPortableFocus(FocusableView sender)
    {
        base.onClearPortableFocus(sender);
        // Other views are asked to clear their interaction, excluding the sender; the focus
        // controller is updated only when this view owns the numpad.
        this.requestViewsToClearInteraction(sender);
        if (enableSelfNumpad)
        {
            this.controller!.inputFocusController!.clearPortableFocus(sender);
        }
    }

    void handleNumpadLayoutRequest()
    {
        // On the u and o platforms a plain relayout is used; other platforms animate
        // LayoutSubviews through a promise.
        if (Platform.Current.Device.platform is DevicePlatform.u or DevicePlatform.o)
        {
            this.relayout();
        }
        else
        {
            var promise = Promise.Nothing.animateUIView(() => this.LayoutSubviews())!;
            promise.executeAsync();
        }
    }

    public bool onKeyInput(string characters, SpecialKey? specialKey)
    {
        return this.controller!.handleKeypress(characters, specialKey);
    }

    void requestViewsToClearInteraction(FocusableView excludedView)
    {
        this.controller!.beamInteractionController!.triggerClearInteractionConditionally(excludedView);
        this.contentScrollView!.crossSectionEditCard!.triggerClearInteractionConditionally(excludedView);
    }

    public void receiveProps((string frameId, string designId, string crossSectionId) parentFrame)
    {
        this.parentFrame = parentFrame;
    }

    public void applyProps()
    {
        // Deferred to the main thread, since applyPropsThreadUnsafe must run only there.
        UIFramework.Current.runOnMainThreadAsync(applyPropsThreadUnsafe);
    }

    internal void applyPropsThreadUnsafe()
    {
        // Both loads run synchronously on the main thread; for ids f1 and d1 the controller
        // resumes under the key f1/d1/beam-template.
        var beam = FrameDesignLoadClient.loadTemplateBeam(this.parentFrame.frameId, this.parentFrame.designId, this.userContext);
        var frame = FrameDesignLoadClient.load(this.parentFrame.frameId, this.parentFrame.designId, this.parentFrame.crossSectionId, this.userContext);
        this.controller?.resume(
            $"{this.parentFrame.frameId}/{this.parentFrame.designId}/beam-template",
            beam.Item1,
            null,
            frame.format);
    }
}

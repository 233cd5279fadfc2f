/*
 * Builds the frame design screen from an editor, a top toolbar, a hidden numpad and, on non-phone
 * devices, a tool panel, all sharing one FrameDesignViewController made in create. create must run
 * before style and wireEvents, which use the fields it fills. wireEvents hooks the controller's
 * callbacks to the subviews and unwireEvents clears them. LayoutSubviews picks a desktop layout
 * (editor plus right-hand panel) or a mobile one from the width left after the side safe-area
 * insets. Key input passes through a fixed chain of handlers until one claims it.
 */
using System;
using System.Threading.Tasks;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.collections;
using static jalrofen.util.collections.SystemCollectionsExtensions;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.view.menu;
using ixsavo.view.app;
using ixsavo.view.components;
using ixsavo.view.design.numpad;
using ixsavo.view.design.editor;
using ixsavo.view.design.controller;
using frame.view.editor.controller;
using frame.model.file;
using jalrofen.vectors;

namespace frame.view.editor.view {
	class FrameDesignView : PortableGroupView {
		public user_context userContext { get; set; }
		public FrameEditor frameEditor { get; set; }
		public FrameDesignViewTopToolbar topToolbar { get; set; }
		public FrameDesignViewController frameDesignViewController { get; set; }

		/// <summary>
		/// The device test is only the first gate; LayoutSubviews still hides an existing panel
		/// when the width is too small.
		/// </summary>
		public bool enableToolPanel { get { return !Platform.Current.Device.IsPhone; } }

		private HookableNumpadView numpad;
		/// <summary>
		/// Stays null when enableToolPanel is false, which is why every use goes through ?. or a
		/// null check.
		/// </summary>
		private FrameToolPanel maybeToolPanel;
		private ErrorAlert errorAlert;

		private theme theme { get { return Presentation.Current.lightThemeAlpha; } }

		public override void create() {
			base.create();
			nativeInit(() => {
				nativeView.acceptKeyboardEvents = true;
			});

			// The toolbar, editor and tool panel all get this one instance, so flags such as
			// displayingToolPanel and the callbacks set in wireEvents reach all of them.
			frameDesignViewController = new FrameDesignViewController { userContext = userContext };

			topToolbar = new FrameDesignViewTopToolbar { userContext = userContext, focusContext = focusContext, enableSettingsButton = true, controller = frameDesignViewController };

			frameEditor = new FrameEditor { focusContext = focusContext, controller = frameDesignViewController, user = userContext };

			if (enableToolPanel) {
				maybeToolPanel = new FrameToolPanel { userContext = userContext, focusContext = focusContext, frameDesignViewController = frameDesignViewController };
			}

			numpad = new HookableNumpadView { hidden = true };

			errorAlert = new ErrorAlert(NLStrings.Current[NLAppMessages.internal_error].toLocalized());

			// notNull drops the null tool panel on phones, so addSubviews gets only views that
			// were created.
			addSubviews(new IPortableView[] { frameEditor, topToolbar, maybeToolPanel, numpad }.notNull().toArray());
		}

		public override void style() {
			base.style();
			var eval = theme;
			backgroundColor = eval.solidBackground;
			topToolbar.theme = eval;
		}

		public override void wireEvents() {
			base.wireEvents();

			Action = _ => {
				UIFrameworkUtils.clearAllFocus();
			};

			// The controller pushes new view models and beam selections to the panel; on phones
			// there is no panel and these calls do nothing.
			frameDesignViewController.updateToolPanel.callback = (FrameViewModel a) => {
				maybeToolPanel?.receiveProps(a);
			};
			frameDesignViewController.onSelectBeamInToolPanel.callback = (string a) => {
				maybeToolPanel?.receiveProps(a);
			};

			frameDesignViewController.inputFocusController.numpad = numpad;
			// The controller calls this when numpad mode changes, so the layout can make room for
			// the numpad or give the room back.
			frameDesignViewController.inputFocusController.updateNumpadLayout = handleNumpadLayoutRequest;

			frameDesignViewController.onRevisionStateChanged = () => {
				topToolbar.onRevisionStateUpdated();
			};

			frameDesignViewController.onDrawMode = () => {
				maybeToolPanel?.onDrawMode();
			};

			frameDesignViewController.onMoveMode = () => {
				maybeToolPanel?.onMoveMode();
			};

			// Deletion goes to the editor's interaction router, and its result is handed back to
			// the controller.
			frameDesignViewController.onDelete = () => {
				return frameEditor.router.interaction.delete();
			};

			frameDesignViewController.showErrorAlert = errorAlert.show;

			if (maybeToolPanel != null) {
				maybeToolPanel.onExpandBeamEdit = frameEditor.router.interaction.startBeamEditActivity;
			}
		}

		public override void unwireEvents() {
			base.unwireEvents();
			// Drops the references set in wireEvents so the controller no longer calls into these
			// subviews.
			Action = null;
			frameDesignViewController.updateToolPanel.callback = null;
			frameDesignViewController.onSelectBeamInToolPanel.callback = null;
			frameDesignViewController.inputFocusController.numpad = null;
			frameDesignViewController.inputFocusController.updateNumpadLayout = null;
			frameDesignViewController.onRevisionStateChanged = null;
			frameDesignViewController.showErrorAlert = null;
			if (maybeToolPanel != null) {
				maybeToolPanel.onExpandBeamEdit = null;
			}
		}

		public override void LayoutSubviews() {
			base.LayoutSubviews();
			var a = UIFramework.Current.screenSafeAreaInsets;
			// Only the left and right safe-area insets are removed here; the top and bottom insets
			// are handled later through padding.
			var b = frame.OfSameSize().Inset(new Padding {
				left = a.left,
				right = a.right
			});
			// Desktop layout needs room for both the large panel and the large editor area. For
			// example, with a panel width of 300 and an editor area of 500, an inset width of 780
			// still gets the mobile layout.
			var c = enableToolPanel && b.Width >= ShafterPresentation.Current.panelWidthLarge + ShafterPresentation.Current.largeEditorArea;
			frameEditor.toolPanelIsHidden = !c;
			if (c) {
				layoutDesktopView(b);
			} else {
				layoutMobileView(b);
			}
		}

		private void layoutDesktopView(rectangle _frame) {
			frameDesignViewController.displayingToolPanel = true;
			topToolbar.enableSettingsButton = false;
			var a = ShafterPresentation.Current.panelWidthLarge;
			var b = _frame.Width - a;
			var c = new rectangle(_frame.Left, _frame.Top, b, topToolbar.getMinimumSize().Y);
			topToolbar.frame = c;
			// The editor starts at y = 0 and runs under the toolbar; its top padding, set to the
			// toolbar's bottom, keeps its content clear.
			var d = new rectangle(_frame.Left, 0.0, b, _frame.Height);
			frameEditor.frame = d;
			frameEditor.padding = new Padding {
				top = c.Bottom,
				bottom = UIFramework.Current.screenSafeAreaInsets.bottom
			};
			// The panel sits right of the editor, at x equal to the editor's width, with its full
			// height.
			var e = new rectangle(b, 0.0, a, _frame.Height);
			maybeToolPanel.hidden = false;
			maybeToolPanel.padding = new Padding {
				top = UIFramework.Current.screenSafeAreaInsets.top
			};
			// The numpad is placed inside the panel's rectangle, and the height it returns is
			// taken off the panel. For example, a panel height of 800 and a numpad height of 250
			// leave 550.
			var f = NumpadLayout.layoutNumpad(numpad, e, frameDesignViewController.inputFocusController.isNumpadMode, BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad, true);
			var g = e.Clone();
			g.Height -= f;
			maybeToolPanel.frame = g;
		}

		private void layoutMobileView(rectangle _frame) {
			frameDesignViewController.displayingToolPanel = false;
			topToolbar.enableSettingsButton = true;
			// Runs first because numpad.frame.Height is read below to size the editor.
			NumpadLayout.layoutNumpad(numpad, _frame, frameDesignViewController.inputFocusController.isNumpadMode, BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad, false);
			var a = _frame.Width;
			var b = new rectangle(_frame.Left, _frame.Top, _frame.Width, topToolbar.getMinimumSize().Y);
			topToolbar.frame = b;
			var c = numpad.frame.Height;
			double d;
			// The editor is shortened only when numpad mode is on and the right-edge-numpad phone
			// case does not hold. For example, a height of 700 with a 260-high numpad gives an
			// editor height of 440.
			if (BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad || !frameDesignViewController.inputFocusController.isNumpadMode) {
				d = 0.0;
			} else {
				d = c;
			}
			var e = new rectangle(_frame.Left, 0.0, a, _frame.Height - d);
			frameEditor.frame = e;
			frameEditor.padding = new Padding {
				top = b.Bottom,
				bottom = UIFramework.Current.screenSafeAreaInsets.bottom
			};
			if (maybeToolPanel != null) {
				maybeToolPanel.hidden = true;
			}
		}

		/// <summary>
		/// Clears focus first, then defers to the external file's back handling, passing the save
		/// button's native view. The activity blocks the pop when this returns true.
		/// </summary>
		public async Task<bool> handleBackButton() {
			if (focusContext.isInFocus()) {
				UIFrameworkUtils.clearAllFocus();
			}
			return await frameEditor.controller.externalFile.handleBackButton(topToolbar.saveButton.nativeView);
		}

		public override void onClearPortableFocus(FocusableView sender) {
			base.onClearPortableFocus(sender);
			frameDesignViewController.inputFocusController.clearPortableFocus(sender);
			frameEditor.router.clearFocus(sender);
		}

		private void handleNumpadLayoutRequest() {
			if (Platform.Current.Device.platform == DevicePlatform.u || Platform.Current.Device.platform == DevicePlatform.d) {
				maybeToolPanel?.relayout();
				relayout();
			} else {
				// On these two platforms the panel and this view are relaid out at once; elsewhere
				// LayoutSubviews runs inside an animation promise.
				PromiseExtensions.animateUIView(Promise.Nothing, LayoutSubviews).executeAsync();
			}
		}

		/// <summary>
		/// Handlers are tried in order: input focus controller, tool panel, editor router, then the
		/// controller's own keypress handling. The first one to return true stops the chain, and a
		/// missing panel counts as not handled.
		/// </summary>
		public bool onKeyInput(string chars, SpecialKey? code) {
			if (frameDesignViewController.inputFocusController.handleKeyInput(chars, code)) {
				return true;
			}
			if (maybeToolPanel?.onKeyInput(chars, code) ?? false) {
				return true;
			}
			if (frameEditor.router.onKeyInput(chars, code)) {
				return true;
			}

			if (frameDesignViewController.handleKeypress(chars, code)) {
				return true;
			}

			return false;
		}
	}

}

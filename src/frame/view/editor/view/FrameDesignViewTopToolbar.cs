/*
 * Top toolbar of the frame editor, whose buttons act through the shared FrameDesignViewController:
 * undo, redo, save, settings, link export, and file and PDF export when App.Current.isPlus holds.
 * When isPlus holds on a phone or a narrow frame, a menu button is shown instead of the export and
 * settings buttons and offers the same actions through MenuActivity. LayoutSubviews places the
 * buttons from the right edge leftwards with a running x, then centres the undo and redo pair in
 * the space that is left. controller must be set before style, wireEvents or layout run.
 */
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.view.app;
using ixsavo.view.components;
using ixsavo.view.settings;
using ixsavo.view.design.controller;
using ixsavo.view.menu;
using frame.view.editor.controller;

namespace frame.view.editor.view {
	class FrameDesignViewTopToolbar : SimpleNavigationTopToolbar {
		public user_context userContext { get; set; }
		private RoundButtonUIViewEx undoButton;
		private RoundButtonUIViewEx redoButton;
		private ExportToFileButton exportFileButton;
		public RoundButtonUIViewEx saveButton;
		private ExportLinkButton exportLinkButton;
		private ExportPdfButton exportPdfButton;
		private RoundButtonUIViewEx menuButton;
		/// <summary>
		/// Item1 is undo availability and Item2 is redo availability; both stay false until
		/// onRevisionStateUpdated first reads them from the controller.
		/// </summary>
		private (bool, bool) undoState = (false, false);

		public FrameDesignViewController controller { get; set; }

		public override void create() {
			base.create();
			// The back button is shown only for premium users.
			enableBackButton = App.Current.isPremium;

			undoButton = new RoundButtonUIViewEx {
				Caption = AppIcons.undo,
				hapticStrength = HapticFeedback.soft
			};

			redoButton = new RoundButtonUIViewEx {
				Caption = AppIcons.redo,
				hapticStrength = HapticFeedback.soft
			};

			if (App.Current.isPlus) {
				exportFileButton = new ExportToFileButton();
			}

			saveButton = new RoundButtonUIViewEx {
				Caption = "\uf0c7",
				hapticStrength = HapticFeedback.soft
			};

			exportLinkButton = new ExportLinkButton { user = userContext };

			if (App.Current.isPlus) {
				exportPdfButton = new ExportPdfButton { user = userContext };
			}

			menuButton = new RoundButtonUIViewEx {
				Caption = "\uf0c9"
			};

			// notNull drops the export buttons that were not created for non-plus users.
			var subviews = new IPortableView[] { undoButton, redoButton, exportFileButton, saveButton, exportLinkButton, exportPdfButton, menuButton }.notNull().toArray();
			addSubviews(subviews);
		}

		public override void style() {
			base.style();
			var eval = theme;
			// The half-transparent background lets the editor, which FrameDesignView draws from y
			// = 0, show through beneath the toolbar.
			backgroundColor = theme.solidBackground.withAlpha(0.5);

			// The last argument is the negated flag from undoState, so the buttons update whenever
			// onRevisionStateUpdated refreshes undoState and calls style.
			undoButton.style(eval, eval.iconStyle, null, false, !undoState.Item1);
			redoButton.style(eval, eval.iconStyle, null, false, !undoState.Item2);

			var ___iconTheme = ShafterPresentation.Current.blueTheme;
			// Sets the icon size to 1.1 times the extra-large icon font, so a size of 20 becomes
			// 22.
			___iconTheme.iconStyle.Font.Size = 1.1 * Presentation.Current.XLargeFontAwesomeFont.Size;
			// The save button's look depends on isFileModified at the moment style runs.
			saveButton.style(___iconTheme, ___iconTheme.iconStyle, null, false, !controller.externalFile.isFileModified(), false);

			IconButtonUtils.style(menuButton, eval);
		}

		public override void wireEvents() {
			base.wireEvents();

			undoButton.Action = _ => {
				controller.editUndo();
			};
			redoButton.Action = _ => {
				controller.editRedo();
			};
			settingsButton.Action = _ => {
				onSettingsClicked();
			};

			exportLinkButton.alert = controller.showErrorAlert;
			// The document handle is read when the button is pressed, not when the events are
			// wired.
			exportLinkButton.actionAsync = () => exportLinkButton.exportLink(controller.documentHandle, exportLinkButton.nativeView);
			if (exportPdfButton != null) {
				exportPdfButton.alert = controller.showErrorAlert;
				exportPdfButton.actionAsync = () => exportPdfButton.exportPdf(controller.documentHandle);
			}
			if (exportFileButton != null) {
				// A failed save is silenced under the given tag, and the internal-error alert is
				// shown with the error code.
				exportFileButton.actionAsync = async () => await ExceptionFlow.ui.silenceAsync(() => controller.externalFile.saveAsNewFile(exportFileButton.nativeView), "fdvtt-we-73", code => controller.showErrorAlert?.Invoke((string)nl.strings[NLAppMessages.internal_error], code));
			}
			saveButton.actionAsync = () => controller.externalFile.saveOpenFile(saveButton.nativeView);

			menuButton.Action = _ => {
				// Captures the buttons and the document handle when the menu opens; the result
				// callback later uses these captured values.
				var exportPdfButton = this.exportPdfButton;
				var exportLinkButton = this.exportLinkButton;
				var revisionHandle = controller.documentHandle;
				// Opens MenuActivity. A string result picks an action, while unknown strings and
				// non-string results are ignored.
				UIFrameworkUtils.leaveToController<MenuActivity>(null, focusContext, result => {
					if (result is string result_string) {
						switch (result_string) {
							case "settings": {
								onSettingsClicked();
								break;
							}
							case "export_file": {
								onExportFileClicked();
								break;
							}
							case "export_pdf": {
								exportPdfButton.exportPdf(revisionHandle);
								break;
							}
							case "export_link": {
								exportLinkButton.exportLink(revisionHandle, menuButton.nativeView);
								break;
							}
						}
					}
				});
			};

			Action = _ => {
				UIFrameworkUtils.clearAllFocus();
			};
		}

		public override void unwireEvents() {
			base.unwireEvents();
			undoButton.Action = null;
			redoButton.Action = null;
			settingsButton.Action = null;
			exportLinkButton.alert = null;
			exportLinkButton.actionAsync = null;
			if (exportPdfButton != null) {
				exportPdfButton.alert = null;
				exportPdfButton.actionAsync = null;
			}
			if (exportFileButton != null) {
				exportFileButton.actionAsync = null;
			}
			saveButton.actionAsync = null;
			menuButton.Action = null;
			Action = null;
		}

		public override void LayoutSubviews() {
			var hasExternalFile = controller.externalFile.hasExternalFile();
			var webOnPhone = App.Current.isPlus && (Platform.Current.Device.IsPhone || frame.Width <= Presentation.Current.mediumScreenBreakpoint);
			// Set before base.LayoutSubviews so the base layout sees it; in menu mode the settings
			// action moves into the menu.
			enableSettingsButton = !webOnPhone;
			base.LayoutSubviews();

			var boundary = frame.OfSameSize();

			var width = Presentation.Current.RowHeight;
			var xLargeWidth = Presentation.Current.LargeButtonSize;
			var top = UIFramework.Current.screenSafeAreaInsets.top;
			// displayingToolPanel is set by FrameDesignView's layout methods, so the right margin
			// depends on which layout is active.
			var margin = controller.displayingToolPanel ? Presentation.Current.Margin : Presentation.Current.ButtonScreenMargin;
			// Centres a button vertically below the top safe-area inset. For example, a height of
			// 100, an inset of 44 and a button of 40 give a margin of 8.
			var verticalBackButtonMargin = 0.5 * (boundary.Height - top - width);
			var buttonMargin = Presentation.Current.ButtonScreenMargin;

			// x is the running right edge; each visible button takes off its width plus a gap.
			var x = frame.Width;
			menuButton.frame = rectangle.atLocationWithSize(Vector.ofValues(new double[] { x - width - margin, top + verticalBackButtonMargin }), Vector.ofValues(new double[] { width, width }));
			menuButton.hidden = !webOnPhone;
			if (!menuButton.hidden) {
				x -= width + buttonMargin;
			}

			// The save button uses the larger size, centred on its own height, and takes off
			// margin rather than buttonMargin as its gap.
			saveButton.frame = rectangle.atLocationWithSize(Vector.ofValues(new double[] { x - xLargeWidth - margin, top + 0.5 * (boundary.Height - top - xLargeWidth) }), Vector.ofValues(new double[] { xLargeWidth, xLargeWidth }));
			saveButton.hidden = !hasExternalFile;
			if (!saveButton.hidden) {
				x -= xLargeWidth + margin;
			}

			if (enableSettingsButton) {
				settingsButton.frame = rectangle.atLocationWithSize(Vector.ofValues(new double[] { x - width - buttonMargin, top + verticalBackButtonMargin }), Vector.ofValues(new double[] { width, width }));
				if (!settingsButton.hidden) {
					x -= width + buttonMargin;
				}
			}

			exportLinkButton.frame = rectangle.atLocationWithSize(Vector.ofValues(new double[] { x - width - buttonMargin, top + verticalBackButtonMargin }), Vector.ofValues(new double[] { width, width }));
			exportLinkButton.hidden = webOnPhone;
			if (!exportLinkButton.hidden) {
				x -= width + buttonMargin;
			}

			if (exportPdfButton != null) {
				exportPdfButton.frame = rectangle.atLocationWithSize(Vector.ofValues(new double[] { x - width - buttonMargin, top + verticalBackButtonMargin }), Vector.ofValues(new double[] { width, width }));
				exportPdfButton.hidden = webOnPhone;
				if (!exportPdfButton.hidden) {
					x -= width + buttonMargin;
				}
			}

			if (exportFileButton != null) {
				exportFileButton.frame = rectangle.atLocationWithSize((Vector)(x - width - buttonMargin, top + verticalBackButtonMargin), (Vector)(width, width));
				exportFileButton.hidden = webOnPhone;
				if (!exportFileButton.hidden) {
					x -= width + buttonMargin;
				}
			}

			// Centres the pair between the back button and x. For example, a back edge of 60, x of
			// 300, width of 40 and gap of 10 give a pair start of 135, and redo starts at 185.
			var undoRedoX = 0.5 * (backButton.frame.Right + x) - 0.5 * (2 * width + buttonMargin);

			undoButton.frame = new rectangle(undoRedoX, top + verticalBackButtonMargin, width, width);
			redoButton.frame = new rectangle(undoRedoX + buttonMargin + width, top + verticalBackButtonMargin, width, width);
		}

		/// <summary>
		/// Called through the controller's onRevisionStateChanged hook set by FrameDesignView;
		/// style runs again so the new state shows.
		/// </summary>
		public void onRevisionStateUpdated() {
			undoState = controller.getUndoEnabledState();
			style();
		}

		/// <summary>
		/// Does the same as the export file button's action, for use from the menu.
		/// </summary>
		private async void onExportFileClicked() {
			await ExceptionFlow.ui.silenceAsync(() => controller.externalFile.saveAsNewFile(exportFileButton.nativeView), "fdvtt-we-73", code => controller.showErrorAlert?.Invoke((string)nl.strings[NLAppMessages.internal_error], code));
		}

		private void onSettingsClicked() {
			// Opens settings for the current collection and frame id, and asks for a review when
			// that screen returns.
			var ctx = new document_settings_context { documentHandle = (controller.collection, controller.model.frame.id) };
			UIFrameworkUtils.leaveToController<DeflectionSettingsActivity>(ctx, focusContext, _ => UIFramework.Current.requestReview());
		}
	}
}

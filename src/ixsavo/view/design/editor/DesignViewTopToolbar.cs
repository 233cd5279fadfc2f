/*
 * Runs the design editor's top bar, adding undo, redo, export, save and menu buttons to a
 * navigation toolbar that already has back and settings buttons. create builds the buttons,
 * wireEvents routes their taps to BeamDesignViewController, and unwireEvents clears the same
 * handlers. LayoutSubviews places the right-side buttons from the right edge leftward, moving a
 * running x past each visible one, then centres undo and redo in the space that is left.
 * onRevisionStateUpdated refreshes which of undo and redo can run and restyles so the unavailable
 * ones appear grayed out. controller must be set before style, wireEvents or LayoutSubviews run,
 * since each of them dereferences it.
 */
using System;
using ixsavo.view.components;
using jalrofen.view;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.vectors;
using System.Threading.Tasks;
using ixsavo.view.menu;
using ixsavo.view.design.controller;
using jalrofen.utils;

namespace ixsavo.view.design.editor
{
  internal class DesignViewTopToolbar : SimpleNavigationTopToolbar
  {
    private ExportLinkButton exportLinkButton;
    private ExportPdfButton exportPdfButton;
    private ExportToFileButton exportFileButton;
    private RoundButtonUIViewEx undoButton;
    private RoundButtonUIViewEx redoButton;
    private RoundButtonUIViewEx menuButton;
    public RoundButtonUIViewEx saveButton;

    public BeamDesignViewController controller { get; set; }
    public jalrofen.app.user_context user { get; set; }
    public System.Action onSettingsClicked { get; set; }
    private jalrofen.core.config.theme blueTheme => ixsavo.view.app.IxsavoPresentation.Current.blueTheme;

    /// <summary>
    /// Item1 is whether undo is available and Item2 is whether redo is available; it starts as
    /// (false, false), so both buttons are grayed until onRevisionStateUpdated first runs.
    /// </summary>
    private (bool, bool) undoState;

    public bool exportEnabled { get; set; }

    public override void create()
    {
      base.create();

      enableBackButton = App.Current.isPremium;

      exportLinkButton = new ExportLinkButton { user = user };
      // Without Plus these two fields stay null, so wireEvents, unwireEvents and LayoutSubviews
      // null-check them.
      if (App.Current.isPlus) {
        exportPdfButton = new ExportPdfButton { user = user };
        exportFileButton = new ExportToFileButton();
      }

      undoButton = new RoundButtonUIViewEx { Caption = jalrofen.app.AppIcons.undo, hapticStrength = HapticFeedback.soft };
      redoButton = new RoundButtonUIViewEx { Caption = jalrofen.app.AppIcons.redo, hapticStrength = HapticFeedback.soft };
      menuButton = new RoundButtonUIViewEx { Caption = "\uf0c9" };
      saveButton = new RoundButtonUIViewEx { Caption = "\uf0c7", hapticStrength = HapticFeedback.soft };

      maybeAddSubviews(undoButton, redoButton, exportLinkButton, exportPdfButton, exportFileButton, menuButton, saveButton);
    }

    public override void style()
    {
      base.style();

      var lightBackgroundTheme = theme;
      var blueSubTheme = blueTheme;
      // A button is grayed when its undoState flag is false, and save is grayed while the external
      // file has no unsaved changes.
      undoButton.style(lightBackgroundTheme, lightBackgroundTheme.iconStyle, isGrayedOut: !undoState.Item1);
      redoButton.style(lightBackgroundTheme, lightBackgroundTheme.iconStyle, isGrayedOut: !undoState.Item2);
      menuButton.style(lightBackgroundTheme);
      saveButton.style(blueSubTheme, blueSubTheme.iconStyle, isGrayedOut: !controller.externalFile.isFileModified());
    }

    public override void wireEvents()
    {
      base.wireEvents();

      undoButton.Action = _ => {
        controller.undoHistoryController.editUndo();
      };
      redoButton.Action = _ => {
        controller.undoHistoryController.editRedo();
      };

      settingsButton.Action = _ => onSettingsClicked?.Invoke();

      exportLinkButton.alert = controller.showErrorAlert;
      exportLinkButton.actionAsync = () => {
        // The handle is built at tap time, so the export uses the collection, id, revision and
        // title that are current at that moment.
        var revisionHandle = (controller.model.collection, controller.model.design.id, controller.model.design.revision, controller.model.design.title);
        return exportLinkButton.exportLink(revisionHandle, exportLinkButton.nativeView);
      };

      if (exportPdfButton != null) {
        exportPdfButton.alert = controller.showErrorAlert;
        exportPdfButton.actionAsync = () => {
          var revisionHandle = (controller.model.collection, controller.model.design.id, controller.model.design.revision, controller.model.design.title);
          return exportPdfButton.exportPdf(revisionHandle);
        };
      }
      if (exportFileButton != null) {
        exportFileButton.actionAsync = onExportFileClicked;
      }

      // On small screens this menu stands in for the hidden settings and export buttons;
      // MenuActivity returns an action string, and a non-string result or an unknown string does
      // nothing.
      menuButton.Action = _ => {
        // The fields are copied into locals before navigating, so the afterPop callback uses these
        // references even if the fields change later.
        var onSettingsClicked = this.onSettingsClicked;
        var exportPdfButton = this.exportPdfButton;
        var exportLinkButton = this.exportLinkButton;
        // Captured when the menu opens, not when it returns, so an export chosen from the menu
        // uses the revision that was current at that point.
        var revisionHandle = (controller.model.collection, controller.model.design.id, controller.model.design.revision, controller.model.design.title);
        UIFrameworkUtils.leaveToController<MenuActivity>(
          context: null,
          focusContext: focusContext,
          afterPop: result => {
            var maybeAction = result as string;
            if (maybeAction != null) {
              switch (maybeAction) {
                case "settings":
                  onSettingsClicked?.Invoke(); break;
                case "export_file":
                  onExportFileClicked(); break;
                case "export_pdf":
                  exportPdfButton.exportPdf(revisionHandle); break;
                case "export_link":
                  // The link export is anchored to the menu button because the link button is
                  // hidden in small-screen mode.
                  exportLinkButton.exportLink(revisionHandle, menuButton.nativeView); break;
              }
            }
          },
          userContext: null);
      };

      saveButton.actionAsync = () => {
        return controller.externalFile.saveOpenFile(view: saveButton.nativeView);
      };

      // A tap on the bar's background clears focus from every view.
      Action = _ => UIFrameworkUtils.clearAllFocus();
    }

    /// <summary>
    /// Clears each handler that wireEvents set, with the same null checks for the Plus-only
    /// buttons.
    /// </summary>
    public override void unwireEvents()
    {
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
    public override void LayoutSubviews()
    {
      // This flag decides whether saveButton is visible below: save is only shown when an external
      // file is open.
      var enableExportToFileButton = controller.externalFile.hasExternalFile();

      // Small-screen mode needs Plus, a model without a frame, and either a phone or a width at or
      // below the medium breakpoint; in this mode the menu button replaces the settings and export
      // buttons.
      var isSmallScreen = App.Current.isPlus
        && controller.model.frame == null
        && (Platform.Current.Device.IsPhone
         || frame.Width <= Presentation.Current.mediumScreenBreakpoint);

      enableSettingsButton = controller.model.frame == null && !isSmallScreen;

      base.LayoutSubviews();
      var fullFrame = frame.OfSameSize();
      var buttonSize = Presentation.Current.RowHeight;
      var largeButtonSize = Presentation.Current.LargeButtonSize;
      var safeTopInset = UIFramework.Current.screenSafeAreaInsets.top;
      var rightButtonMargin = controller.desktopLayout
        ? Presentation.Current.Margin
        : Presentation.Current.ButtonScreenMargin;
      // Centres a button in the bar below the safe-area inset; for example, a height of 100, an
      // inset of 40 and a button of 44 give 0.5*(100-40-44) = 8, so the button's top sits at 48.
      var topButtonMargin = 0.5 * (fullFrame.Height - safeTopInset - buttonSize);
      var buttonMargin = Presentation.Current.ButtonScreenMargin;
      // x is the running right edge of the free space, and each visible button moves it left.
      double x = frame.Width;

      menuButton.frame = rectangle.atLocationWithSize(
        origin: Vector.ofValues(x - (buttonSize + rightButtonMargin), safeTopInset + topButtonMargin),
        size: Vector.ofValues(buttonSize, buttonSize));
      menuButton.hidden = !isSmallScreen;
      if (!menuButton.hidden) {
        // With width 400, buttonSize 44, rightButtonMargin 16 and buttonMargin 8, the menu starts
        // at 340 and x becomes 348.
        x -= buttonSize + buttonMargin;
      }

      saveButton.frame = rectangle.atLocationWithSize(
        origin: Vector.ofValues(x - (largeButtonSize + rightButtonMargin), safeTopInset + 0.5 * (fullFrame.Height - safeTopInset - largeButtonSize)),
        size: Vector.ofValues(largeButtonSize, largeButtonSize)
      );
      saveButton.hidden = !enableExportToFileButton;
      if (!saveButton.hidden) {
        x -= largeButtonSize + rightButtonMargin;
      }

      // When enableSettingsButton is false the settings frame is left unchanged and x does not
      // move.
      if (enableSettingsButton) {
        settingsButton.frame = rectangle.atLocationWithSize(
          origin: Vector.ofValues(x - (buttonSize + buttonMargin), safeTopInset + topButtonMargin),
          size: Vector.ofValues(buttonSize, buttonSize));

        if (!settingsButton.hidden) {
          x -= buttonSize + buttonMargin;
        }
      }

      exportLinkButton.frame = rectangle.atLocationWithSize(
          origin: Vector.ofValues(x - (buttonSize + buttonMargin), safeTopInset + topButtonMargin),
          size: Vector.ofValues(buttonSize, buttonSize));
      // The non-short-circuit | gives the same result as || for these bools: the button is hidden
      // when export is off or the screen is small.
      exportLinkButton.hidden = !exportEnabled | isSmallScreen;
      if (!exportLinkButton.hidden) {
        x -= buttonSize + buttonMargin;
      }

      if (exportPdfButton != null) {
        exportPdfButton.frame = rectangle.atLocationWithSize(
          origin: Vector.ofValues(x - (buttonSize + buttonMargin), safeTopInset + topButtonMargin),
          size: Vector.ofValues(buttonSize, buttonSize));
        exportPdfButton.hidden = !exportEnabled | isSmallScreen;
        if (!exportPdfButton.hidden) {
          x -= buttonSize + buttonMargin;
        }
      }

      if (exportFileButton != null) {
        exportFileButton.frame = rectangle.atLocationWithSize(
          origin: Vector.ofValues(x - (buttonSize + buttonMargin), safeTopInset + topButtonMargin),
          size: Vector.ofValues(buttonSize, buttonSize));
        exportFileButton.hidden = !exportEnabled | isSmallScreen;
        if (!exportFileButton.hidden) {
          x -= buttonSize + buttonMargin;
        }
      }

      // Using Math.Min keeps undo and redo centred on the screen when the right-side group is
      // narrower than the back area; for example, width 400, back right edge 60 and x 300 give
      // min(300, 340) = 300 and a midpoint of 180, so leftX is 132 and redo starts at 184.
      var midpoint = 0.5 * (backButton.frame.Right + Math.Min(x, fullFrame.Width - backButton.frame.Right));
      var leftX = midpoint - 0.5 * (2 * buttonSize + buttonMargin);
      undoButton.frame = new rectangle(leftX, safeTopInset + topButtonMargin, buttonSize, buttonSize);
      redoButton.frame = new rectangle(leftX + buttonMargin + buttonSize, safeTopInset + topButtonMargin, buttonSize, buttonSize);
    }

    public override Vector getMinimumSize()
    {
      // The width is 0 and the height is the safe inset plus a large button, matching the save
      // button's size.
      var height = UIFramework.Current.screenSafeAreaInsets.top + Presentation.Current.LargeButtonSize;
      return (0, height);
    }

    public void onRevisionStateUpdated()
    {
      // A missing undoHistoryController disables both buttons; style() then applies the new gray
      // state.
      undoState = controller.undoHistoryController?.getEnabledState() ?? (false, false);
      style();
    }

    private async Task onExportFileClicked()
    {
      // Errors from saveAsNewFile go to onError, which shows the localized internal-error message
      // with the code "efb-we-46" through controller.showErrorAlert.
      await ExceptionFlow.ui.silenceAsync(
        run: () => controller.externalFile.saveAsNewFile(exportFileButton.nativeView),
        errorCode: "efb-we-46",
        onError: code => {
          controller.showErrorAlert?.Invoke(nl.strings[NLAppMessages.internal_error], code);
        }
      );
    }
  }
}

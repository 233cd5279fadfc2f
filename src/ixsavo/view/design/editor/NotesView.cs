/*
 * Shows the design's notes in a five-row text box that is editable unless the controller is in
 * read-only mode, and sends each edit to the edit controller. controller must be set before
 * create, because create reads readOnlyMode. onUpdateViewModel copies the model's notes into the
 * box.
 */
using ixsavo.view.app;
using ixsavo.view.design.controller;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;
using jalrofen.utils;

namespace ixsavo.view.design.editor
{
  internal class NotesView : APortableView
  {
    public BeamDesignViewController controller { get; set; }

    private PortableTextView notesTextView { get; set; }

    private jalrofen.core.config.theme theme => Presentation.Current.lightThemeAlpha;
    private double textboxHeight => 5 * Presentation.Current.RowHeight;
    private double vpadding => Presentation.Current.MarginHalf;

    public override void create()
    {
      base.create();

      notesTextView = new PortableTextView
      {
        Font = Presentation.Current.MediumFont,
        placeholder = nl.strings / ixtaro.strings.deflection_ui.notes,
        editable = !controller.readOnlyMode
      };
      addSubviews(notesTextView);
    }

    public override void style()
    {
      base.style();

      var lightBackgroundTheme = theme;
      // Read-only notes use the neutral color, and editable notes use the accent color.
      notesTextView.TextColor = controller.readOnlyMode ? lightBackgroundTheme.none.foreground : lightBackgroundTheme.accent.foreground;
      notesTextView.placeholderColor = lightBackgroundTheme.subtle.foreground.modulateAlpha(0.5);
      // Only editable notes get the editable-label background, which marks them as something the
      // user can change.
      if (!controller.readOnlyMode) {
        notesTextView.backgroundColor = IxsavoPresentation.Current.editableLabelBackgroundAlpha;
      }
    }

    public override void wireEvents()
    {
      base.wireEvents();

      // Every text change is forwarded at once to handleNotesChanged.
      notesTextView.onValueChanged = value => controller.editController.handleNotesChanged(value);
    }

    public override void unwireEvents()
    {
      base.unwireEvents();

      notesTextView.onValueChanged = null;
      controller.onTimestampUpdated = null;
    }

    protected override void touchesEnded(touch_args args)
    {
      base.touchesEnded(args);
      // A touch on the view clears focus everywhere, which ends any editing in progress.
      UIFrameworkUtils.clearAllFocus();
    }

    public override void LayoutSubviews()
    {
      base.LayoutSubviews();

      var margin = Presentation.Current.Margin;
      var inner = frame.OfSameSize().Inset(margin, vpadding);
      var nextTop = inner.Top;

      notesTextView.frame = new rectangle(inner.Left, nextTop, inner.Width, textboxHeight);
    }

    /// <summary>
    /// Matches LayoutSubviews: vpadding above and below a textboxHeight box.
    /// </summary>
    public override Vector getMinimumSize() => (0, 2 * vpadding + textboxHeight);

    public override void onUpdateViewModel()
    {
      base.onUpdateViewModel();

      // With no design loaded, the text box is emptied.
      notesTextView.Text = controller.model.design?.notes ?? "";
    }
  }
}

/*
 * Shows the localized legal disclaimer as read-only small gray text that fills a padded card, and
 * reports a taller minimum height on narrow widths.
 */
using ixsavo.view.components;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.view;
using jalrofen.config;
using jalrofen.apps.nls;

namespace ixsavo.view.design.editor
{
  internal class DisclaimerView : Card
  {
    private PortableTextView textView { get; set; }

    private jalrofen.core.config.theme theme => Presentation.Current.lightThemeAlpha;

    public override void create()
    {
      base.create();

      textView = new PortableTextView
      {
        Font = Presentation.Current.SmallFont,
        editable = false,
        Text = nl.strings / ixtaro.strings.deflection_legal.disclaimer
      };
      addSubviews(textView);
    }

    public override void style()
    {
      base.style();

      var lightBackgroundTheme = theme;
      textView.TextColor = lightBackgroundTheme.grayedOut.foreground;
      // Padding is set here, so LayoutSubviews and getMinimumHeight only see it after style has
      // run.
      padding = new Padding(Presentation.Current.MarginHalf, Presentation.Current.Margin);
    }

    public override void LayoutSubviews()
    {
      base.LayoutSubviews();

      var inner = frame.OfSameSize().Inset(padding);

      textView.frame = inner;
    }

    public override double getMinimumHeight(double availableWidth)
    {
      // Widths above the small-screen breakpoint reserve 4 rows of text, and narrower widths
      // reserve 6, since the text wraps onto more lines.
      if (availableWidth > Presentation.Current.smallScreenBreakpoint) {
        return 2 * padding.Vertical + 4 * Presentation.Current.RowHeight;
      }
      return 2 * padding.Vertical + 6 * Presentation.Current.RowHeight;
    }

    /// <summary>
    /// The empty body replaces Card's own paint, so only the text view draws.
    /// </summary>
    public override void paint(IGraphics g)
    {}
  }
}

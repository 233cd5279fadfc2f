/*
 * Shows seven constraint buttons that change the type of the selected load or support when tapped.
 * Each tap passes the button's loadOrSupportType to the beam controller's
 * changeSelectionConstraintType. draw highlights the button whose type matches the current
 * selection and paints a rounded background behind every button before the icons are drawn.
 */
using jalrofen.app;
using jalrofen.drawing;
using ixsavo.view.app;

namespace ixsavo.view.beam.buttons
{
    internal class ChangeConstraintTypeButtons : ButtonView
    {

        public ChangeConstraintTypeButtons(BeamView beamView)
        {
            this.beamView = beamView;
            // All seven buttons share one onClick handler. LoadButton.endDraggingState calls it
            // with the button's own type string, so the handler needs no per-button state.
            var simpleButton = new SimpleButton { onClick = onClick };
            var fixedButton = new FixedButton { onClick = onClick };
            var hingeButton = new HingeButton { onClick = onClick };
            var gerberButton = new GerberButton { onClick = onClick };
            var springButton = new SpringButton { onClick = onClick };
            var verticalRollerButton = new VerticalRollerButton { onClick = onClick };
            var horizontalRollerButton = new HorizontalRollerButton { onClick = onClick };

            this.Buttons = new LoadButton[] { simpleButton, fixedButton, hingeButton, gerberButton,
             springButton, verticalRollerButton, horizontalRollerButton };
            this.skipIndex = 0;
        }

        private void onClick(string constraintType)
        {
            beamView.controller.changeSelectionConstraintType(constraintType);
        }

        public override void draw(jalrofen.drawing.IGraphics g)
        {
            // With nothing selected, buttonType is null and no button matches, so every button is
            // drawn with a white pen on the clickable background.
            var buttonType = beamView.controller.selectedLoadOrSupport?.type;
            var st = ShafterPresentation.Current.lightThemeAlpha;
            foreach (var b in Buttons)
            {
                var show = b.loadOrSupportType == buttonType;
                // A matched button uses the theme's selected foreground colour; all others are
                // white. Every button keeps the support pen's width.
                b.pen = new Pen { Color = show ? st.selected.foreground : colors.White, Width = beamView.stylesheet.supportIconPen.Width };
                var rect = new rectangle(b.Location.X, b.Location.Y, b.Size.X, b.Size.Y);
                // If the chosen theme background is null, a transparent brush is used. The fill
                // comes before base.draw so the icon is drawn on top of it.
                g.FillRoundedRectangle((show ? st.selected.background : st.clickable.background)?.asBrush() ?? colors.Transparent.asBrush(), rect,
                    ShafterPresentation.Current.CornerRadius);
            }
            base.draw(g);
        }
    }
}

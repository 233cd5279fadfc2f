/*
 * Button that paints a background from its current style and leaves the foreground to subclasses.
 * It stays highlighted while hovered and for a delay after the hover ends. `setHover(false)` marks
 * a pending unhighlight and schedules `unhighlight` after the transition length, or after 0 ms
 * without `delayUnhighlight`. When `actionAsync` is set, it waits for `onDoneAsyncAction` instead.
 * `style` rebuilds both stylesheets from a theme and repaints only if the result differs from what
 * was last painted.
 */
using System;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.utils;

namespace jalrofen.view
{
    /// <summary>
    /// A button with highlighted and normal states determined by isHover
    /// Styling provided via properties
    /// </summary>
    internal class PortableButton : APortableView
    {
        /// <summary>
        /// When false, the unhighlight is scheduled with a 0 ms delay.
        /// </summary>
        public bool delayUnhighlight { get; set; } = true;

        //The highlighted style can bleed through to a normal state if necessary
        public stylesheet NormalStyle;
        public stylesheet HighlightedStyle;

        /// <summary>
        /// Records that a hover-on is outstanding, so a hover-off with none before it schedules
        /// nothing.
        /// </summary>
        private volatile bool instantHoverValue;
        private bool pendingDelayedUnhighlight;

        /// <summary>
        /// The highlighted look lasts through the delay after hover ends, while
        /// `pendingDelayedUnhighlight` is set.
        /// </summary>
        protected stylesheet CurrentStyle => (isHover || pendingDelayedUnhighlight) ? HighlightedStyle.coallesce(NormalStyle) : NormalStyle;

        private stylesheet? lastRenderedStyle = null;

        private color? shadowColor { get; set; }

        public Func<bool> allowHoverHighlight { get; set; }

        public override void setHover(bool value)
        {
            // Hover changes are ignored while the async-action flag is up.
            if (waitingOnAsyncAction.flagIsUpMutex())
                return;
            if (value)
            {
                // A null callback allows highlighting; only an explicit false blocks it.
                if (allowHoverHighlight?.Invoke() == false)
                    return;
                instantHoverValue = true;
                base.setHover(true);
            }
            else if (instantHoverValue)
            {
                instantHoverValue = false;
                pendingDelayedUnhighlight = true;
                var unhighlightAfterMS = delayUnhighlight ? Configuration.Current.TransitionLength : 0;
                // With an async action, the unhighlight happens in `onDoneAsyncAction` instead.
                if (actionAsync == null)
                    TaskUtils.separateTask(unhighlightAfterMS, unhighlight);
            }
        }
        private void unhighlight()
        {
            pendingDelayedUnhighlight = false;
            base.setHover(false);
            invalidate();
        }
        protected override void onDoneAsyncAction()
        {
            base.onDoneAsyncAction();
            unhighlight();
        }

        public override void paint(IGraphics g0)
        {
            var scale = Presentation.Current.oneScaled;

            // Stored so `invalidateIfStyleChanged` can skip a repaint when nothing visible
            // changed.
            lastRenderedStyle = CurrentStyle;

            drawBackgroundHandler(g0);

            if (shadowColor != null)
            {
                // The shadow wraps only the foreground: offset (1, 2) and blur 4, both multiplied
                // by the display scale.
                g0.BeginShadow(new size(1.0 * scale, 2.0 * scale), 4.0 * scale, shadowColor.Value);

                drawForegroundHandler(g0);

                g0.EndShadow();
            }
            else 
                drawForegroundHandler(g0);
        }
        protected virtual void drawBackgroundHandler(IGraphics g)
        {
            var origin = this.frame;
            var width = origin.Width;
            var height = origin.Height;

            // Fills the frame size minus padding, e.g. 100x40 with 4 on every side gives (4, 4,
            // 92, 32).
            var content = new rectangle(padding.left, padding.top, width - padding.Horizontal, height - padding.Vertical);

            if (CurrentStyle.BackgroundColor != null)
                if (CurrentStyle.cornerRadius != null)
                    g.FillRoundedRectangle(CurrentStyle.BackgroundColor.Value.asBrush(), content, CurrentStyle.cornerRadius.Value);
                else
                    g.FillRectangle(CurrentStyle.BackgroundColor.Value.asBrush(), content);
        }

        protected virtual void drawForegroundHandler(IGraphics g)
        {
        }

        public void invalidateIfStyleChanged()
        {
            if (CurrentStyle.Equals(lastRenderedStyle))
                return;
            invalidate();
        }

        public void style(jalrofen.core.config.theme theme, stylesheet? _baseStyle = null, color? prerenderBackground = null, 
            bool isSelected = false, bool isGrayedOut = false, bool useAccent = false, bool isClickable = true, jalrofen.core.config.sub_theme? normalStyle = null)
        {
            var baseStyle = _baseStyle ?? theme.baseStyle;
            // An explicit `normalStyle` wins; otherwise accent, then clickable, then none.
            jalrofen.core.config.sub_theme b = normalStyle ?? (useAccent ? theme.accent : (isClickable ? theme.clickable : theme.none));
            NormalStyle = baseStyle.with(b, prerenderBackground);
            HighlightedStyle = baseStyle.with(theme.highlighted, prerenderBackground);
            // Selected replaces both styles, and grayed-out, checked last, replaces them again.
            if (isSelected) {
                NormalStyle = baseStyle.with(theme.selected, prerenderBackground);
                HighlightedStyle = baseStyle.with(theme.selectedHighlighted, prerenderBackground);
            }
            if (isGrayedOut) {
                NormalStyle = baseStyle.with(theme.grayedOut, prerenderBackground);
                // The same style for both states means a grayed-out button shows no highlight.
                HighlightedStyle = baseStyle.with(theme.grayedOut, prerenderBackground);
            }

            invalidateIfStyleChanged();
        }
        public override jalrofen.vectors.Vector getMinimumSize()
        {
            // Without a desired size: zero width and one row height.
            return desiredSize ?? (0, app.Presentation.Current.RowHeight);
        }
    }
}

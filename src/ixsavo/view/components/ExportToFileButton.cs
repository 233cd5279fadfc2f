/*
 * A round icon button with a soft haptic and the light alpha theme styling; no tap action is
 * defined here, so any behavior comes from whoever owns it.
 */
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.view;
using ixsavo.model;
using ixsavo.view.app;

namespace ixsavo.view.components
{
    class ExportToFileButton : RoundButtonUIViewEx
    {
        theme theme => ShafterPresentation.Current.lightThemeAlpha;

        public override void create()
        {
            base.create();
            Caption = "\uE182";
            hapticStrength = HapticFeedback.soft;
        }

        public override void style()
        {
            base.style();
            IconButtonUtils.style(this, theme, null);
        }
    }
}

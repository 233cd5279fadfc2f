/*
 * A full-width button whose tap builds an app-to-app link tagged with the upgrade placement and
 * campaign names and hands it to the UI framework. The tap action is attached in wireEvents and
 * removed in unwireEvents, so a view that is not wired does nothing when tapped. Styling starts
 * from the fixed light alpha theme, and the minimum size asks only for height.
 */
using System.Linq;
using jalrofen.app;
using jalrofen.core.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.view.app;
using ixtaro.strings;

namespace ixsavo.view.components
{
    /// <summary>
    /// The place where a lesser tier invites the user to upgrade: a tap opens the Plus product of this platform,
    /// or its page in the store when it is not installed.
    /// </summary>
    class UpgradePlacementView : LabelButtonUIViewEx
    {
        /// <summary>
        /// Re-read on every access, so style always takes the presentation's current light alpha
        /// theme, not the one in force when the view was made.
        /// </summary>
        theme theme => ShafterPresentation.Current.lightThemeAlpha;

        public override void create()
        {
            base.create();
            Caption = nl.strings / app_ctas.upgrade_cta;
            hapticStrength = HapticFeedback.click;
        }

        public override void style()
        {
            base.style();
            NormalStyle = stylesheet.from(theme.clickable).coallesce(theme.baseStyle);
            HighlightedStyle = stylesheet.from(theme.highlighted).coallesce(theme.baseStyle);
        }

        public override void wireEvents()
        {
            base.wireEvents();
            // The action discards its argument; unwireEvents sets it back to null.
            Action = (_) => openUpgrade();
        }

        public override void unwireEvents()
        {
            base.unwireEvents();
            Action = null;
        }

        void openUpgrade()
        {
            // The link's source is the running product; the target is the first product in the
            // catalogue with the same platform and the plus tier, so the catalogue must hold at
            // least one such product or First fails.
            var product = Platform.Current.product;
            var link = new AppToAppLink()
            {
                source = product,
                target = IxtaroProducts.all.filter(a => a.platform == product.platform && a.tier == app_tier.plus).First(),
                path = "upgrade",
                query = new QueryStringCollection(),
                placement = "upgrade-placement",
                campaignName = "upgrade",
            }.withDefaultParams();

            // The store is opened only when the framework reports that the app could not be
            // opened.
            if (!UIFramework.Current.tryOpenApp(link))
                UIFramework.Current.openAppInStore(link);
        }

        public override Vector getMinimumSize()
        {
            // A width of zero leaves the width to the parent's layout; the height is one standard
            // row.
            return (0, Presentation.Current.RowHeight);
        }
    }
}

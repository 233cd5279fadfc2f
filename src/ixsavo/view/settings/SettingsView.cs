/*
 * Builds a full settings screen with a navigation toolbar at the top and a `SettingsScrollView`
 * filling the rest. The `title`, `isGlobalSettings`, `embedded` and `userContext` values are
 * copied into the children during `create`, so they must be set first. `LayoutSubviews` fits both
 * children inside the screen's safe area unless the view is embedded.
 */
using ixsavo.model.design;
using ixsavo.view.components;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.view;
using ixtaro.strings;
using System;
using ixsavo.view.app;

namespace ixsavo.view.settings
{
    class SettingsView : PortableGroupView
    {
        public user_context userContext { get; set; } = default;
        theme theme => ShafterPresentation.Current.lightThemeAlpha;
        public string title { get; set; } = null;
        public bool isGlobalSettings { get; set; }
        public bool embedded { get; set; } = false;

        SimpleNavigationTopToolbar toolbar;
        public SettingsScrollView panel;

        /// <summary>
        /// Forwards to the toolbar, so it can be assigned only after `create` has built the
        /// toolbar.
        /// </summary>
        public Action onGoBack { set { this.toolbar.onGoBack = value; } }

        IPortableView[] children => new IPortableView[] { toolbar, panel }.notNull().toArray();

        public override void create()
        {
            base.create();

            this.toolbar = new SimpleNavigationTopToolbar()
            {
                title = this.title,
                theme = this.theme,
                backButtonCaptionOverride = embedded ? "\uf054" : null
            };
            this.panel = new SettingsScrollView()
            {
                userContext = userContext,
                isGlobalSettings = isGlobalSettings,
                embedded = embedded,
            };
            this.addSubviews(children);
        }

        public override void style()
        {
            base.style();

            var theme = this.theme;
            this.backgroundColor = ShafterPresentation.Current.applicationPanelBackground;
            panel.theme = theme;
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            // An embedded view ignores the screen's safe-area insets. Otherwise the left and right
            // insets narrow the content, and the bottom inset becomes scroll padding rather than a
            // shorter frame.
            var safeArea = embedded ? new Padding() : UIFramework.Current.screenSafeAreaInsets;
            var rect = this.frame.OfSameSize().Inset(new Padding() { left = safeArea.left, right = safeArea.right });
            var toolbarSize = toolbar.getMinimumSize().Y;

            toolbar.frame = new rectangle(rect.Left, rect.Top, rect.Width, toolbarSize);
            // The panel takes all the height below the toolbar; the toolbar's height comes from
            // its own minimum size.
            panel.frame = new rectangle(rect.Left, rect.Top + toolbarSize, rect.Width, rect.Height - toolbarSize);
            panel.padding = new Padding() { bottom = safeArea.bottom };
        }
    }
}

/*
 * Shows a frame model read-only, with one FrameEditor filling the group view. The
 * FrameDesignViewController it drives is created here from userContext. userContext must be set
 * before create(), because the controller and the editor both take it then, and the editor also
 * gets this view's focusContext.
 */
using frame.model;
using frame.model.file;
using frame.view.editor.controller;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.view;

namespace frame.view.editor.view
{
    internal class FrameReadOnlyView : PortableGroupView
    {
        public FrameEditor frameEditor { get; set; }

        public user_context userContext { get; set; }

        public FrameDesignViewController controller { get; set; }

        private theme theme => Presentation.Current.lightThemeAlpha;

        public override void create()
        {
            base.create();
            // The controller is built here and replaces any value assigned before create().
            this.controller = new FrameDesignViewController
            {
                userContext = userContext
            };

            // readOnly is set in the initializer, before the editor's own create() reads it.
            frameEditor = new FrameEditor {
                focusContext = focusContext,
                controller = controller,
                user = userContext,
                readOnly = true
            };

            addSubviews(
                frameEditor);
        }

        public override void style()
        {
            base.style();

            backgroundColor = theme.solidBackground;
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            // The editor covers the whole of this view.
            frameEditor.frame = this.frame.OfSameSize();
        }


    }
}

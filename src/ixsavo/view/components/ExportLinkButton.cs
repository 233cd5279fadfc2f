/*
 * A round icon button that, through exportLink, asks ExportController to generate a share link for
 * a document revision. The call runs through ExceptionFlow.ui.silenceAsync, whose error handler
 * reports a network error through the optional alert callback. The caption, the soft haptic and
 * the light alpha theme styling are set in create and style.
 */
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.core.config;
using jalrofen.system;
using jalrofen.util;
using jalrofen.view;
using ixsavo.model;
using ixsavo.view.app;
using ixsavo.view.design.controller;
using System;
using System.Threading.Tasks;

namespace ixsavo.view.components
{
    class ExportLinkButton : RoundButtonUIViewEx
    {
        public user_context user { get; set; }
        theme theme => ShafterPresentation.Current.lightThemeAlpha;
        public Func<string,string,Task<dialog_message_response>> alert;

        public override void create()
        {
            base.create();
            Caption = "\uF0C1";
            hapticStrength = HapticFeedback.soft;
        }

        public override void style()
        {
            base.style();
            IconButtonUtils.style(this, theme, null);
        }

        /// <summary>
        /// The tuple's docId and rev form the document key, while quadraticForm and signature are
        /// passed through unchanged. popupParent is handed on to the link flow, together with the
        /// signed-in user.
        /// </summary>
        public async Task exportLink((string docId, string rev, string quadraticForm, string signature) _, INativeView popupParent)
        {
            await ExceptionFlow.ui.silenceAsync(
                () => ExportController.generateExportLink((_.docId, _.rev), _.quadraticForm, _.signature, popupParent, user),
                "dvtt-elb-69",
                message =>{
                    // If no alert callback is assigned, a failure shows nothing to the user.
                    if (alert != null) {
                        alert.Invoke(
                            nl.strings/NLAppMessages.network_error_title,
                            nl.strings/NLAppMessages.network_error_message
                        );
                    }
                },
                true
            );

        }
    }
}

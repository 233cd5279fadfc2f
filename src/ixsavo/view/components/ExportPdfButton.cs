/*
 * A round icon button that, through exportPdf, asks ExportController to export a beam design
 * revision as a PDF for the current user. The call runs through ExceptionFlow.ui.silenceAsync,
 * whose error handler shows localized network error strings through the optional alert callback.
 * Its caption, haptic and theme are set the same way as on the other export buttons.
 */
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.core.config;
using jalrofen.view;
using ixsavo.model;
using ixsavo.view.design.controller;
using System;
using System.Threading.Tasks;
using jalrofen.system;
using ixsavo.view.app;

namespace ixsavo.view.components
{
    class ExportPdfButton : RoundButtonUIViewEx
    {
        public user_context user { get; set; }
        theme theme => ShafterPresentation.Current.lightThemeAlpha;
        public Func<string,string,Task<dialog_message_response>> alert;

        public override void create()
        {
            base.create();
            Caption = "\uF1C1";
            hapticStrength = HapticFeedback.soft;
        }

        public override void style()
        {
            base.style();
            IconButtonUtils.style(this, theme, null);
        }

        /// <summary>
        /// Unlike the link export, the PDF export passes this button's own nativeView instead of a
        /// separate popup parent.
        /// </summary>
        public async Task exportPdf((string docId, string rev, string quadraticForm, string signature) _)
        {
            await ExceptionFlow.ui.silenceAsync(
                () => ExportController.exportBeamDesignPdf((_.docId, _.rev), _.quadraticForm, _.signature, user, nativeView),
                "epb-we-43",
                message =>{
                    // If no alert callback is assigned, a failure shows nothing to the user.
                    if (alert != null) {
                        alert.Invoke(
                            (string)nl.strings[NLAppMessages.network_error_title],
                            (string)nl.strings[NLAppMessages.network_error_message]
                        );
                    }
                },
                true
            );
        }
    }
}

/*
 * Clears native and portable focus, and leaves a screen for a pushed controller while tracking
 * focus. leaveToController acts only when its FocusContext is in focus; it re-enters that focus
 * once the pushed controller returns.
 */
using System;
using jalrofen.analytics;
using jalrofen.app;
using jalrofen.system;
using jalrofen.view;

namespace jalrofen.utils;

internal static class UIFrameworkUtils {

    public static void clearAllFocus(FocusableView? sender = null) {
        UIFramework.Current.clearNativeFocus();    
        UIFramework.Current.clearPortableFocus(sender);
    }

    /// <summary>
    /// Pushes T on the main thread from a separate task. When the pushed controller returns a
    /// result, focus is entered again and afterPop runs on the main thread with its exceptions
    /// silenced. userContext defaults to the app's context.
    /// </summary>
    public static void leaveToController<T>(object context, FocusContext focusContext, Action<object?>? afterPop = null, user_context? userContext = null) where T : IPortableController {

        focusContext.leaving(() => {
            TaskUtils.separateTask(
                () => UIFramework.Current.runOnMainThreadAsync(() => {

                    UIFramework.Current.pushp<T>(userContext ?? App.Current.mobileApp.userContext, context, Presentation.Current.activityProps, (result) => {
                        focusContext.enter();
                        if(afterPop is not null) {
                            UIFramework.Current.runOnMainThreadAsync(() => {
                                ExceptionFlow.userwrapper.silence(() => afterPop(result), "unexpected error caught", "ufu-ltc-20");
                            });
                        }
                    });
                })
            );
        });
    }
}

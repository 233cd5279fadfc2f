/*
 * Implements the portable UI framework on Android. It creates native views by mapping a requested
 * interface type to a concrete Android view class and runs actions on the UI thread, wrapped for
 * analytics. It starts external intents for URLs, the store, other apps, sharing and file dialogs.
 * Pushing a portable controller starts a new activity, with the controller type name, user context
 * and context carried as intent extras that currentContext reads back. pushp also stores an onPop
 * callback under the parent controller's type, and getDelegatePopAction hands that callback out
 * once and then removes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Android.App;
using Android.Content;
using Android.OS;
using jalrofen.analytics;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.shafter.droid.view;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.view;
using static jalrofen.utils.EventUtils;
using Application = Android.App.Application;
using Context = Android.Content.Context;
using Exception = System.Exception;
using View = Android.Views.View;
using NativeViewFactoryArguments = jalrofen.shafter.droid.view.NativeDroidViewFactoryArguments;

namespace jalrofen.core.droid.app;

class NativeDroidUIFramework : IUIFramework
{
    /// <summary>
    /// Intent extra keys; pushp writes them and currentContext reads them back.
    /// </summary>
    public const string controllerKey = "ixtaroController";
    const string userContextKey = "ixtaroUserContext";
    const string contextKey = "ixtaroContext";
    
    /// <summary>
    /// Holds one pop callback per controller type, so a second push from the same controller type
    /// overwrites the first callback.
    /// </summary>
    Dictionary<Type, Action<object>> popDelegateActions = new();

    public static NativeDroidUIFramework Current =>
        Platform.Current.UIFramework as NativeDroidUIFramework;

    /// <summary>
    /// Null when the current activity is not a NativeDroidController.
    /// </summary>
    static NativeDroidController rootController => ActivityEx.Current as NativeDroidController;

    public static Application currentApplication { get; set; }
    /// <summary>
    /// Only the top inset is set, taken from the button screen margin.
    /// </summary>
    public Padding screenSafeAreaInsets => new()
    {
        top = Presentation.Current.ButtonScreenMargin,
    };
    
    public Action appWillTerminate { get; set; }
    public static object? popResult { get; set; } = default;

    /// <summary>
    /// Only meaningful in an activity started by pushp, whose intent extras hold the serialized
    /// user context and context.
    /// </summary>
    public static (user_context, string) currentContext
    {
        get
        {
            var intent = ActivityEx.Current.Intent;
            var userContext = JsonUtils.deserialize<user_context>(intent.Extras.GetString(userContextKey));
            var context = intent.Extras.GetString(contextKey);

            return (userContext, context);
        }
    }
    
    public void init()
    {
    }

    /// <summary>
    /// Changes made by `to` are recorded between startRecording and commitAnimation, which then
    /// runs `then`. When mainView still has a layout pending, checked on the main thread, the view
    /// is laid out first so the animation starts from settled positions.
    /// </summary>
    public void animation(Action? to, double duration, Action? then = null, IPortableView? mainView = null)
    {
        bool layoutRequested()
        {
            return (mainView?.nativeView as View)?.IsLayoutRequested == true;
        }

        void prepAndRunAnimation()
        {
            runOnMainThread(() =>
            {
                DroidViewAnimationService.ThreadInstance.startRecording(duration);

                to.InvokeEvent();

                DroidViewAnimationService.ThreadInstance.commitAnimation(then);
            });
        }

        if (returnFromMainThread(layoutRequested))
        {
            Promise.Nothing
                .layoutView(mainView)
                .then(prepAndRunAnimation)
                .execute();
        }
        else
        {
            prepAndRunAnimation();
        }
    }

    public INativeAlert createAlert()
    {
        return new NativeDroidAlert();
    }

    public T createNativeView<T>(INativeViewFactoryArguments viewFactoryArgs) where T : INativeView
    {
        return (T) _createNativeView<T>(viewFactoryArgs);
    }

    /// <summary>
    /// Checks run in order and the first assignable match wins, so a type matching several
    /// interfaces gets the earliest listed class; e.g. a horizontal scroll view is caught before
    /// the vertical scroll view check.
    /// </summary>
    object _createNativeView<T>(INativeViewFactoryArguments viewFactoryArgs) where T : INativeView
    {
        var resultType = typeof(T);

        var viewFactoryArguments = (NativeViewFactoryArguments) viewFactoryArgs;
        var context = viewFactoryArguments.context;
        var attributeSet = viewFactoryArguments.attributeSet;
    
        if (typeof(INativeLabel).IsAssignableFrom(resultType))
        {
            return new NativeDroidLabel(context, attributeSet);
        }

        if (typeof(INativeTextView).IsAssignableFrom(resultType))
        {
            return new NativeDroidTextView(context, attributeSet!);
        }

        if (typeof(INativeTextBox).IsAssignableFrom(resultType))
        {
            return new NativeDroidTextBox(context, attributeSet);
        }

        if (typeof(INativeCellView).IsAssignableFrom(resultType))
        {
            return new NativeDroidCellView(context, attributeSet!);
        }

        if (typeof(INativeHorizontalScrollView).IsAssignableFrom(resultType))
        {
            return new NativeDroidHorizontalScrollView(context, attributeSet!);
        }

        if (typeof(INativeScrollView).IsAssignableFrom(resultType))
        {
            return new NativeDroidVerticalScrollView(context, attributeSet!);
        }

        if (typeof(INativeSearchBar).IsAssignableFrom(resultType))
        {
            return new NativeDroidSearchBarView(context, attributeSet!);
        }

        if (typeof(INativeViewPagerView).IsAssignableFrom(resultType))
        {
            return new NativeDroidViewPagerView(context, attributeSet!);
        }

        // For a type with exactly two generic arguments that is assignable to INativeListView of
        // those arguments, a NativeDroidListView with the same arguments is built by reflection
        // with context and attributeSet.
        if (resultType.GetGenericArguments() is { Length: 2 } t && typeof(INativeListView<,>).MakeGenericType(t).IsAssignableFrom(resultType))
        {
            return Activator.CreateInstance(
                typeof(NativeDroidListView<,>).MakeGenericType(t),
                context,
                attributeSet!)!;
        }

        if (typeof(IPlainNativeGroupView).IsAssignableFrom(resultType))
        {
            return new NativeDroidPseudoGroupView(context, attributeSet!);
        }

        if (typeof(IPlainNativeView).IsAssignableFrom(resultType))
        {
            return new NativeDroidView(context, attributeSet!);
        }

        // Any type matching none of the checks ends in the assertion.
        return Conditions.assert.thisNeverReturns<T>("This never happens, seriously.", "nduf-cnv");
    }

    public void openUrl(string url)
    {
        Android.Net.Uri uri = Android.Net.Uri.Parse(url);
        Intent intent = new Intent(Intent.ActionView, uri);
        ActivityEx.Current.StartActivity(intent);
    }


    /// <summary>
    /// Registers the pop callback under the parent controller's type before starting the activity,
    /// so the callback is in place when the pushed screen pops. The new activity is identified by
    /// the controller's full type name.
    /// </summary>
    public void pushp<T>(user_context userContext, object context, activity_props props, Action<object>? onPop)
        where T : IPortableController
    {
        var parentController = rootController?.portableController;

        if (parentController != null)
        {
            popDelegateActions[parentController.GetType()] = onPop;
        }
            
        var currentActivity = ActivityEx.Current;
        
        Intent newActivity = new Intent(currentActivity, typeof(NativeDroidPushableActivityController));

        newActivity.PutExtra(controllerKey, typeof(T).FullName);
        newActivity.PutExtra(userContextKey, JsonUtils.serialize(userContext, false));
        newActivity.PutExtra(contextKey, JsonUtils.maybeSerialize(context));
        
        currentActivity.StartActivity(newActivity);
    }
    
    /// <summary>
    /// Hands out the callback stored for the current root controller's type and removes it, so a
    /// second call for the same type returns null.
    /// </summary>
    public Action<object>? getDelegatePopAction()
    {
        var parentControllerType = rootController?.portableController?.GetType();
        
        if (parentControllerType == default)
        {
            return default;
        }

        if (popDelegateActions.TryGetValue(parentControllerType, out var a))
        {
            popDelegateActions.Remove(parentControllerType);
            
            return a;
        }

        return default;
    }

    T returnFromMainThread<T>(Func<T> a)
    {
        return magic(runOnMainThread, a);    
    }
    
    /// <summary>
    /// Runs through the current activity's RunOnUiThread, which runs at once when already on the UI
    /// thread and posts otherwise.
    /// </summary>
    public void runOnMainThread(Action a)
    {
        ActivityEx.Current.RunOnUiThread(() =>
        {
            AnalyticsUtils.wrapInterfacePoint(a);
        });
    }

    /// <summary>
    /// Always posts to the main looper, so `a` runs later even when called on the main thread, and
    /// no current activity is needed.
    /// </summary>
    public void runOnMainThreadAsync(Action a)
    {
        using var currentLooper = new Handler(Looper.MainLooper);

        currentLooper.Post(() =>
        {
            AnalyticsUtils.wrapInterfacePoint(a);
        });
    }
    
    public void runOnMainThreadAsync(Func<Task> a)
    {
        ActivityEx.Current.RunOnUiThread(() =>
        {
            AnalyticsUtils.wrapSeparateThread(a);
        });
    }

    public void openAppInStore(AppToAppLink link)
    {
        var targetPackage = ((IxtaroProduct)link.target).package!;
        string referrer = createReferrerEncodedString(link.placement, link.campaignName!);
        
        try
        {
            ActivityEx.Current.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + targetPackage + "&referrer=" + referrer)));
        }
        catch (Android.Content.ActivityNotFoundException)
        {
            ActivityEx.Current.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + targetPackage + "&referrer=" + referrer)));
        }
    }

    /// <summary>
    /// Builds the UTM fields plus session, `ii` and vendor id into a query string, then URL-encodes
    /// the whole string so it fits inside the single referrer parameter.
    /// </summary>
    string createReferrerEncodedString(string placement, string campaign)
    {
        var q = new QueryStringCollection
        {
            ["utm_source"] = Platform.Current.product.jalrofenAppCode,
            ["utm_medium"] = "in-app",
            ["utm_campaign"] = campaign,
            ["utm_content"] = placement,
            ["ss"] = App.Current.mobileApp.sessionId.ToString(),
            ["ii"] = App.Current.mobileApp.ii.ToString(),
            ["vv"] = Platform.Current.Device.analyticsAttributes.vendorId!,
        };
        
        return HttpUtility.UrlEncode(q.ToString(), Encoding.UTF8);
    }

    /// <summary>
    /// Resolves the target activity first and returns false without launching when nothing handles
    /// the URL.
    /// </summary>
    public bool tryOpenApp(AppToAppLink link)
    {
        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse($"{link.target.scheme}://{link.url}"));

        var target = intent.ResolveActivityInfo(ActivityEx.Current.PackageManager, 0);

        if (target == default)
        {
            return false;
        }
        
        ActivityEx.Current.StartActivity(intent);
        
        return true;
    }

    public void requestReview()
    {
        ReviewRequester.requestReviewWrapper(ixtaro.droid.app.DroidReviewRequester.requestReview);
    }

    public void shareAction(string title, string subtitle, string url, INativeView sourceView)
    {
        ixtaro.droid.app.NativeDroidShareAction.platformRequestAsync(
            title,
            subtitle,
            url);
    }

    /// <summary>
    /// sourceView must be a NativeDroidView to supply the dialog context. The tapped index is
    /// mapped back to the option's key before the callback runs.
    /// </summary>
    public void showOptions(string title, string description, (string key, string text)[] options, bool showCancel, INativeView sourceView, Action<string> callback)
    {
        var names = options.map(a => a.text).toArray();

        new AlertDialog.Builder(((NativeDroidView)sourceView).Context)
            .SetTitle(title)
            .SetMessage(description)
            .SetItems(names, (e, args) =>
            {
                var ff = options[args.Which];
                callback(ff.key);
            })
            .SetCancelable(showCancel)
            .Show();

    }

    /// <summary>
    /// Posted to the main thread. Nothing happens when no view has focus; otherwise the soft
    /// keyboard is hidden first and then focus is cleared.
    /// </summary>
    public void clearNativeFocus()
    {
        runOnMainThreadAsync(() =>
        {
            var currentActivity = ActivityEx.Current;

            if (currentActivity?.CurrentFocus is not { } focusedView)
            {
                return;
            }

            var imm = currentActivity?.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;

            if (imm != null)
            {
                var windowToken = focusedView.WindowToken;
                imm.HideSoftInputFromWindow(windowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }

            focusedView.ClearFocus();
        });
    }

    /// <summary>
    /// Errors thrown by the controller are silenced.
    /// </summary>
    public void clearPortableFocus(FocusableView sender)
    {
        ExceptionFlow.ui.silence(() =>
        {
            rootController?.portableController?.clearPortableFocus(sender);
        }, "unexpected error caught", "nduf-ccf-310");
    }
    
    public Task<bool> saveFileDialog(string title, string subtitle, byte[] data, string fileName, string fileType, INativeView view)
    {
        return ixtaro.droid.app.NativeDroidSaveFile.saveFileDialog(title, subtitle, data, fileName, fileType);
    }

    public Task writeToFile(INativeView view, string url, byte[] data, string fileType)
    {
        return ixtaro.droid.app.NativeDroidSaveFile.writeToFile(url, data);
    }

    public Task<(string, string, byte[])?> openFileDialog(string title, string[] fileTypes)
    {
        return ixtaro.droid.app.NativeDroidOpenFile.openFileDialog(title, fileTypes);
    }
}

/*
 * Declares the services that the portable code asks of the platform: native views and alerts,
 * animations, work on the main thread, pushing screens, store and app-to-app links, review
 * requests, sharing, option pickers, focus and file dialogs.
 */
using System;
using System.Threading.Tasks;
using jalrofen.core.config;
using jalrofen.view;

namespace jalrofen.app;

/// <summary>The platform's UI services: native views, threads, screens, dialogs, files.</summary>
interface IUIFramework
{
	Padding screenSafeAreaInsets { get; }
	void init();
	void animation(Action to, double duration, Action then = null, IPortableView mainView = null);
	INativeAlert createAlert();
	T createNativeView<T>(INativeViewFactoryArguments viewFactoryArgs) where T : INativeView;
	void openUrl(string url);
	void pushp<T>(user_context userContext, object context, activity_props props, Action<object> onPop = null) where T : IPortableController;
	void runOnMainThread(Action a);
	void runOnMainThreadAsync(Action a);
	/// <summary>
	/// The overload for asynchronous work takes a function that returns a task, but the method
	/// returns void, so callers cannot await the work it starts.
	/// </summary>
	void runOnMainThreadAsync(Func<Task> a);
	void openAppInStore(AppToAppLink link);
	bool tryOpenApp(AppToAppLink link);
	void requestReview();
	void shareAction(string title, string subtitle, string url, INativeView sourceView);
	void showOptions(string title, string description, (string key, string text)[] options, bool showCancel, INativeView sourceView, Action<string> callback);
	void clearNativeFocus();
	void clearPortableFocus(FocusableView? sender = null);
	Task<bool> saveFileDialog(string title, string subtitle, byte[] data, string fileName, string fileType, INativeView view);
	Task writeToFile(INativeView view, string url, byte[] data, string fileType);
	Task<(string, string, byte[])?> openFileDialog(string title, string[] fileTypes);
}

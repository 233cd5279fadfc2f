/*
 * Shows an Android alert dialog and returns a task that completes with the response of the tapped
 * button. initialize must run first, since it sets the message and the button list of up to three
 * buttons. show then builds a dialog the user can't dismiss without a button. unwireEvents
 * completes a still-pending task as cancel, so awaiting code does not wait forever.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>A message box shown over the current screen.</summary>
	class NativeDroidAlert : INativeAlert {
		string message;
		readonly List<(string title, dialog_message_response response)> buttons = new List<(string, dialog_message_response)>();
		TaskCompletionSource<dialog_message_response> pending;

		public void initialize(string message, string defaultTitle, string otherTitle = null, string cancelTitle = null) {
			this.message = message;
			buttons.Clear();
			buttons.Add((defaultTitle, dialog_message_response.accept));
			if (otherTitle != null)
				buttons.Add((otherTitle, dialog_message_response.other));
			if (cancelTitle != null)
				buttons.Add((cancelTitle, dialog_message_response.cancel));
		}

		public void wireEvents() {
		}

		public void unwireEvents() {
			pending?.TrySetResult(dialog_message_response.cancel);
			pending = null;
		}

		public Task<dialog_message_response> show() => show(null, message);

		public Task<dialog_message_response> show(string title, string message) {
			var result = new TaskCompletionSource<dialog_message_response>();
			// Only the latest dialog's task is kept, so unwireEvents completes just that one.
			pending = result;
			var titles = new string[buttons.Count];
			for (var i = 0; i < titles.Length; i++)
				titles[i] = buttons[i].title;
			var builder = new AlertDialog.Builder(ActivityEx.Current)
				.SetTitle(title)
				.SetMessage(message)
				.SetCancelable(false);
			// With no message, the titles show as a list of items, and args.Which indexes the
			// buttons in the order initialize added them. With a message, each response goes to
			// one of the dialog's positive, neutral or negative button slots.
			if (message == null)
				builder.SetItems(titles, (sender, args) => result.TrySetResult(buttons[args.Which].response));
			else
				foreach (var (text, response) in buttons) {
					if (response == dialog_message_response.accept)
						builder.SetPositiveButton(text, (sender, args) => result.TrySetResult(response));
					else if (response == dialog_message_response.other)
						builder.SetNeutralButton(text, (sender, args) => result.TrySetResult(response));
					else
						builder.SetNegativeButton(text, (sender, args) => result.TrySetResult(response));
				}
			builder.Show();
			return result.Task;
		}
	}
}

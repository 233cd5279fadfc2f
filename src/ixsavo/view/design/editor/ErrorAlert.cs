/*
 * Wraps a native alert that is set up once with a message and a localized OK button; wireEvents
 * and unwireEvents pass through to it, and show returns the user's response.
 */
using System.Threading.Tasks;
using jalrofen.apps.nls;
using jalrofen.view;

namespace ixsavo.view.design.editor
{
  internal class ErrorAlert
  {
    private readonly INativeAlert alert;

    public ErrorAlert(string message)
    {
      alert = UIFramework.Current.createAlert();
      alert.initialize(message, NLStrings.Current[NLAppUI.ok].toLocalized());
    }

    public void wireEvents()
    {
      alert.wireEvents();
    }

    public void unwireEvents()
    {
      alert.unwireEvents();
    }

    public Task<dialog_message_response> show(string title, string message)
    {
      return alert.show(title, message);
    }
  }
}

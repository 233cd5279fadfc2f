/*
 * Wraps one native alert used to confirm a file delete. create must run first: it builds the alert
 * with yes and no labels and a null third button label. show returns a task that gives the user's
 * response.
 */
using jalrofen.apps.nls;
using jalrofen.util;
using jalrofen.view;

namespace ixsavo.view.home
{
  internal class DeleteFileMessageView
  {
    private INativeAlert alert;

    public DeleteFileMessageView create()
    {
      this.alert = UIFramework.Current.createAlert();
      this.alert.initialize(NLStrings.Current[NLAppUI.delete].toLocalized(), NLStrings.Current[NLAppUI.yes].toLocalized(), (string) null, NLStrings.Current[NLAppUI.no].toLocalized());
      return this;
    }

    public void wireEvents() => this.alert.wireEvents();

    public void unwireEvents() => this.alert.unwireEvents();

    public System.Threading.Tasks.Task<dialog_message_response> show() => this.alert.show();
  }
}

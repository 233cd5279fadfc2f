/*
 * Asks for confirmation when the device is shaken and clears all loads on accept. create must run
 * first, because it builds the alert that wireEvents, unwireEvents and shake use.
 */
using ixsavo.view.design.controller;
using jalrofen.apps.nls;
using jalrofen.utils;
using jalrofen.view;
using System.Threading.Tasks;

namespace ixsavo.view.design.editor
{
  internal class ShakeController
  {
    private INativeAlert alert;
    public FocusContext focusContext { get; set; }
    public BeamDesignViewController appController;

    /// <summary>
    /// Returns this, so create can be chained onto construction.
    /// </summary>
    public ShakeController create()
    {
      alert = UIFramework.Current.createAlert();
      alert.initialize(NLStrings.Current[ixtaro.strings.deflection_ctas.clear_all_loads_cta].toLocalized(),
                       NLStrings.Current[ixtaro.strings.app_ctas.remove_cta].toLocalized(),
                       cancelTitle: NLStrings.Current[NLAppUI.cancel].toLocalized());
      return this;
    }

    public void wireEvents()
    {
      alert.wireEvents();
    }

    public void unwireEvents()
    {
      alert.unwireEvents();
    }

    public async Task shake()
    {
      // A shake is ignored while this focus context is not in focus.
      if (!focusContext.isInFocus()) {
        return;
      }

      // Only an accept response clears the loads; cancel does nothing.
      if (await alert.show() == dialog_message_response.accept) {
        appController.editController.editClearLoads();
      }
    }
  }
}

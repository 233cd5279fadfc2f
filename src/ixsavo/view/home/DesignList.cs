/*
 * Controls the design list view. create builds the view with the user context and a named focus
 * context, and it must run before the other two methods, which use that view. Each viewWillAppear
 * refreshes the view model, and initView enters the focus context.
 */
using jalrofen.utils;
using jalrofen.view;

namespace ixsavo.view.home;

internal class DesignListActivity : PortableController<DesignListView>
{
  public override void create()
  {
    base.create();
    view = new()
    {
      userContext = userContext,
      focusContext = new FocusContext("design-list-view-focus-context")
    };
  }

  public override void viewWillAppear()
  {
    base.viewWillAppear();
    view.onUpdateViewModel();
  }

  public override void initView()
  {
    base.initView();
    view.focusContext.enter();
  }
}

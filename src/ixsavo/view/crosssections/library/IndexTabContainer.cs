/*
 * Tabs are kept in the order they were added and laid out in equal widths across the view, with
 * hidden tabs taking no space. The selected index counts every tab, hidden ones included, and the
 * highlighter is painted over that tab's frame. Each tab's tap calls TabSelected with its index;
 * the taps are attached in wireEvents and removed in unwireEvents.
 */
using System;
using System.Collections.Generic;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.view;

namespace ixsavo.view.crosssections.library
{
  /// <summary>
  /// A row of tabs side by side, the hidden ones left out; the selected tab sits on a highlighter and a tap
  /// on a tab reports its index.
  /// </summary>
  class IndexTabContainer : PortableGroupView
  {
    private readonly List<IPortableView> tabViews = new List<IPortableView>();
    /// <summary>
    /// An index into tabViews; a value out of range, or one pointing at a hidden tab, paints no
    /// highlighter.
    /// </summary>
    private int selectedTab = 0;

    public color highlighterColor { get; set; }
    public Action<int> TabSelected { get; set; }

    public void addTabView( IPortableView tabView )
    {
      this.tabViews.Add( tabView );
      this.addSubviews( tabView );
    }

    public void setSelectedTab( int index )
    {
      this.selectedTab = index;
      this.invalidate();
    }

    public override void wireEvents()
    {
      base.wireEvents();
      for( int i = 0; i < this.tabViews.Count; i++ )
      {
        // A copy of the loop variable, so each closure reports its own tab's index rather than the
        // final value of i.
        int index = i;
        this.tabViews[i].Action = _ => this.TabSelected?.Invoke( index );
      }
    }

    public override void unwireEvents()
    {
      base.unwireEvents();
      foreach( var tabView in this.tabViews )
        tabView.Action = null;
    }

    public override void LayoutSubviews()
    {
      base.LayoutSubviews();
      var r = this.frame.OfSameSize();
      // Hidden state is refreshed from each tab's nullable hide flag on every layout; null means
      // shown.
      foreach( var tabView in this.tabViews )
        tabView.hidden = tabView.hide ?? false;
      var shown = this.tabViews.FindAll( a => !a.hidden );
      if( shown.Count == 0 )
        return;
      // Worked example: a width of 300 with three shown tabs gives 100 each, placed at Left, Left
      // + 100 and Left + 200, each frame rounded.
      var width = r.Width / shown.Count;
      for( int i = 0; i < shown.Count; i++ )
        shown[i].frame = new rectangle( r.Left + i * width, r.Top, width, r.Height ).roundedValues();
      this.invalidate();
    }

    public override void paint( IGraphics g )
    {
      base.paint( g );
      // Checked against all tabs, not only the shown ones, because the index counts hidden tabs
      // too.
      if( this.selectedTab < 0 || this.selectedTab >= this.tabViews.Count )
        return;
      var tabView = this.tabViews[this.selectedTab];
      if( tabView.hidden )
        return;
      g.FillRoundedRectangle( this.highlighterColor.asBrush(), tabView.frame, Presentation.Current.CornerRadius );
    }
  }
}

/*
 * Hosts the frame editor's side tool panel and the screen-space hit testing the editor uses.
 * FrameToolPanel puts a row of icon buttons above one visible content panel at a time: a beam
 * template palette, an embedded beam design view or a settings view. Settings and beam edits are
 * forwarded to the FrameDesignViewController's edit object. Frame data reaches every panel through
 * receiveProps, but only the visible panel applies it at once; hidden panels are marked
 * invalidated and catch up when next shown. HitMath maps a screen point to the nearest node, beam
 * connection or hinge handle, using sizes from SupportRender. TemplateBeamActivity shows the same
 * palette view as a standalone screen, configured from a beam_palette_activity_context.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using jalrofen.app;
using jalrofen.core.config;
using jalrofen.config;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.drawing;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.view;

using ixsavo;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.design.editor;
using ixsavo.view.settings;

using frame.model.file;

using frame.view.editor.controller;
using frame.view.editor.render;


namespace frame.view.editor.view;

using static jalrofen.view.LabelButtonUIViewEx;
using static SystemCollectionsExtensions;

/// <summary>
/// userContext and frameDesignViewController must be set before create, because create builds the
/// palette and beam panels from the controller's inputFocusController.
/// </summary>
class FrameToolPanel : PortableGroupView
{
  public jalrofen.app.user_context userContext { get; set; }
  public FrameDesignViewController frameDesignViewController { get; set; }

  TemplateBeamView palettePanel;
  EmbeddedBeamDesignView beamDesignViewPanel;
  SettingsScrollView settingsView;

  LabelButtonUIViewEx showPaletteButton;
  LabelButtonUIViewEx showBeamDetailsButton;
  LabelButtonUIViewEx showSettingsButton;
  LabelButtonUIViewEx expandButton;

  public Action onExpandBeamEdit { get; set; }


  /// <summary>
  /// Holds one of the three content panels. LayoutSubviews gives only this view a frame and
  /// setHiddenFlags hides the other two; selectedButton is the tab drawn as selected.
  /// </summary>
  IPortableView selectedView;
  LabelButtonUIViewEx selectedButton;

  jalrofen.core.config.theme theme => jalrofen.app.Presentation.Current.lightThemeAlpha;


  public override void create()
  {
    base.create();

    showPaletteButton = new () { Caption = "\uF576" };
    showBeamDetailsButton = new () { Caption = "\uF05A" };
    showSettingsButton = new () { Caption = jalrofen.app.AppIcons.settings };
    expandButton = new RoundButtonUIViewEx() { Caption = "\uF424" };

    palettePanel = new TemplateBeamView( frameDesignViewController.inputFocusController ) {
      backgroundColor = ShafterPresentation.Current.applicationPanelBackground,
      focusContext = focusContext,
      userContext = userContext, 
      enableTopToolbar = false,
      enableSelfNumpad = false
    };
    // Both panels get blank models here; real frame data reaches them only through receiveProps.
    palettePanel.controller.setBlankModel();

    beamDesignViewPanel = new EmbeddedBeamDesignView( frameDesignViewController.inputFocusController ) {
      focusContext = focusContext,
      userContext = userContext,
    };
    beamDesignViewPanel.controller.setBlankModel();

    settingsView = new SettingsScrollView() {
     theme = theme,
     embedded = true
    };

    // Subviews are added before the initial display call below, which selects the beam design
    // panel and relays out. drawMode starts false, so the panel opens in move mode.
    addSubviews( [showPaletteButton, showBeamDetailsButton, showSettingsButton, expandButton, 
      palettePanel, beamDesignViewPanel, settingsView] );

    // initialize
    displayBeamDesignViewPanel();
  }
  public override void style()
  {
    base.style();

    var theme = this.theme;
    backgroundColor = ShafterPresentation.Current.applicationPanelBackground;

    styleButtons();

    expandButton.style( theme, theme.iconStyle );
  }

  void styleButtons()
  {
    agh( showPaletteButton );
    agh( showBeamDetailsButton );
    agh( showSettingsButton );

    // Expand button visibility also depends on the selection, so it is recomputed whenever the
    // tabs are restyled.
    updateExpandButtonVisibility();
  }

  /// <summary>
  /// Styles one tab from the theme's icon style with the presentation corner radius. The selected
  /// look depends on selectedButton, so every selection change has to call styleButtons again.
  /// </summary>
  void agh( LabelButtonUIViewEx button )
  {
    var buttonStyle = theme.iconStyle;
    buttonStyle.cornerRadius = jalrofen.app.Presentation.Current.CornerRadius;

    button.style( theme, buttonStyle, null, button == selectedButton, false, false );
  }


    
  public override void wireEvents()
  {
    base.wireEvents();

    showPaletteButton.Action = (_) => displayPalettePanel();
    showBeamDetailsButton.Action = (_) => displayBeamDesignViewPanel();
    showSettingsButton.Action = (_) => displaySettingsPanel();

    // Each settings sub-view reports only its own value (units, notation, or the flipped moment
    // sign flag), and that value is passed on unchanged to the edit controller.
    settingsView.unitsView.settingsModified = (units) => {
      frameDesignViewController.edit.onUnitSettingsChanged( units );
    };

    settingsView.numberFormattingSettingsView.onSettingsModified = (notation) => {
      frameDesignViewController.edit.onNotationSettingsChanged( notation );
    };

    settingsView.signConventionSettingsView.onSettingsModified = (flipped) => {
      frameDesignViewController.edit.onMomentSettingsChanged( flipped );
    };

    expandButton.Action = (_) => onExpandBeamEdit?.Invoke();

    beamDesignViewPanel.controller.onPersisted = (ixsavo.model.design.BeamAnalysisModel a, ixsavo.model.design.PersistedCrossSectionModel b) => {

      // A save from the beam panel whose model collection has the file name beam-template is not
      // pushed into the frame; any other save updates the frame's beam through the edit
      // controller.
      if( FileSystem.getPathFilename( beamDesignViewPanel.controller.model.collection ) == "beam-template" ) {
        return;
      }

      frameDesignViewController.edit.onBeamModelChangedInBeamPanel( a, b );
    };
  }
  public override void unwireEvents()
  {
    base.unwireEvents();

    // Clears every handler assigned in wireEvents, one for one.
    showPaletteButton.Action = null;
    showBeamDetailsButton.Action = null;
    showSettingsButton.Action = null;

    settingsView.unitsView.settingsModified = null;
    settingsView.numberFormattingSettingsView.onSettingsModified = null;
    settingsView.signConventionSettingsView.onSettingsModified = null;

    expandButton.Action = null;

    beamDesignViewPanel.controller.onPersisted = null;
  }

  public override void LayoutSubviews()
  {
    base.LayoutSubviews();
    var parentFrame = renderFrame;
    
    // Exactly one of the palette and beam details buttons is visible: palette in draw mode, beam
    // details in move mode.
    if( drawMode ) {
      showPaletteButton.hidden = false;
      showBeamDetailsButton.hidden = true; 
    }
    else {
      showPaletteButton.hidden = true;
      showBeamDetailsButton.hidden = false;
    }

    var rh = jalrofen.app.Presentation.Current.RowHeight;
    var m = jalrofen.app.Presentation.Current.ButtonScreenMargin;
    var buttons = new LabelButtonUIViewEx[] { showPaletteButton, showBeamDetailsButton, showSettingsButton }.filter( a => ! a.hidden );
    var buttonCount = buttons.Count();
    // Centres the visible buttons as n squares of side rh with n-1 gaps of m. Example: width 300,
    // rh 40, m 10 and two buttons give a 90-wide row starting at 105, so the buttons sit at 105
    // and 155.
    var left = 0.5 * (parentFrame.Width - ((buttonCount -1)*m + buttonCount*rh));
    var i = 0;

    // i advances only for buttons actually placed, so the hidden button takes no slot.
    if( drawMode ) {
      showPaletteButton.frame = new rectangle( left +  ((i++) * (m + rh)), parentFrame.Top + m, rh, rh );
    }

    if( ! drawMode ) {
      showBeamDetailsButton.frame = new rectangle( left + ((i++) * (m + rh)), parentFrame.Top + m, rh, rh );
    }
    showSettingsButton.frame = new rectangle( left + ((i++) * (m + rh)), parentFrame.Top + m, rh, rh );
    // The expand button is pinned to the top right corner, outside the centred row.
    expandButton.frame = new rectangle( parentFrame.Right - rh - m, parentFrame.Top + m, rh, rh );

    var height = rh + 2 * m;
    // The content area fills everything below the button row, which is rh tall plus a margin m
    // above and below. Only selectedView receives this frame.
    var panelFrame = new rectangle( 0.0, parentFrame.Top + height, parentFrame.Width, parentFrame.Height - height );
    selectedView.frame = panelFrame;

    setHiddenFlags();
  }
  void setHiddenFlags()
  {
    palettePanel.hidden = palettePanel != selectedView;
    beamDesignViewPanel.hidden = beamDesignViewPanel != selectedView;
    settingsView.hidden = settingsView != selectedView;
  }

  /// <summary>
  /// With switchSelectedPanel false, the selection moves here only from the beam design panel, so
  /// an open settings panel survives a mode switch. If props arrived while the palette was hidden,
  /// its invalidated mark is removed and they are applied now.
  /// </summary>
  void displayPalettePanel( bool switchSelectedPanel = true )
  {
    if( switchSelectedPanel || selectedView == beamDesignViewPanel ) {
      selectedView = palettePanel;
      selectedButton = showPaletteButton;
    }

    styleButtons();
    relayout();

    if( isInvalidated( selectedView ) ) {
      uninvalidate( selectedView );
      palettePanel.applyProps();
    }
  }
  /// <summary>
  /// Mirrors displayPalettePanel. The deferred apply passes resetToDesign true, unlike the
  /// immediate apply in receiveProps, which passes false.
  /// </summary>
  void displayBeamDesignViewPanel( bool switchSelectedPanel = true )
  {
    if( switchSelectedPanel || selectedView == palettePanel ) {
      selectedView = beamDesignViewPanel;
      selectedButton = showBeamDetailsButton;
    }

    styleButtons();
    relayout();

    if( isInvalidated( selectedView ) ) {
      uninvalidate( selectedView );
      beamDesignViewPanel.applyProps( resetToDesign: true );
    }
  }
  /// <summary>
  /// Settings is selected unconditionally; pending format data is loaded into its views only if it
  /// arrived while the panel was hidden.
  /// </summary>
  void displaySettingsPanel()
  {
    selectedView = settingsView;
    selectedButton = showSettingsButton;

    styleButtons();
    relayout();

    if( isInvalidated( selectedView ) ) {
      uninvalidate( selectedView );
      settingsView.updateViews();
    }
  }

  /// <summary>
  /// Feeds one frame model to all three panels. The visible one applies it at once, and each hidden
  /// one is marked invalidated so its display method applies it later. The palette gets collection,
  /// frame id and revision as one tuple.
  /// </summary>
  public void receiveProps( FrameViewModel frameModel )
  {
    palettePanel.receiveProps(( frameDesignViewController.collection, frameModel.frame.id, frameModel.frame.revision ));
    if( selectedView == palettePanel ) {
      palettePanel.applyProps();
    }
    else invalidate( palettePanel );

    beamDesignViewPanel.receiveProps( frameDesignViewController.collection, frameModel );
    if( selectedView == beamDesignViewPanel ) {
      beamDesignViewPanel.applyProps( resetToDesign: false ); // local overwrite
    }
    else invalidate( beamDesignViewPanel );

    settingsView.receiveProps( frameModel.frame.format );
    if( selectedView == settingsView ) {
      settingsView.updateViews();
    }
    else invalidate( settingsView );
  }
  /// <summary>
  /// Only the beam panel changes here. The expand button is rechecked because whether the panel
  /// shows a design can change with the new beam id.
  /// </summary>
  public void receiveProps( string maybeBeamId ) // when load palette item
  {
    beamDesignViewPanel.receiveProps( maybeBeamId ); // explicit beam id
    if( selectedView == beamDesignViewPanel ) {
      beamDesignViewPanel.applyProps( resetToDesign: false ); // local overwrite
    }
    else invalidate( beamDesignViewPanel );

    updateExpandButtonVisibility();
  }

  /// <summary>
  /// Set by onDrawMode and onMoveMode; LayoutSubviews reads it to choose between the palette and
  /// beam details buttons.
  /// </summary>
  bool drawMode;

  public void onDrawMode()
  {
    drawMode = true;
    displayPalettePanel( switchSelectedPanel: false ); // from move/graph back to draw toolbar
  }
  public void onMoveMode()
  {
    drawMode = false;
    displayBeamDesignViewPanel( switchSelectedPanel: false ); // from draw back to move/graph toolbar
  }


  /// <summary>
  /// Keys go only to the visible palette or beam panel; with settings showing, false is returned so
  /// the caller can handle the key.
  /// </summary>
  public bool onKeyInput( string characters, SpecialKey? specialKey )
  {
    if( selectedView == beamDesignViewPanel ) {
      return beamDesignViewPanel.onKeyInput( characters, specialKey );
    }
    else if( selectedView == palettePanel ) {
      return palettePanel.onKeyInput( characters, specialKey );
    }

    return false;
  }

  public override void onClearPortableFocus( FocusableView sender )
  {
    base.onClearPortableFocus( sender );

    beamDesignViewPanel.onClearPortableFocus( sender );
  }

  /// <summary>
  /// Used as a concurrent set of panels holding props they have not yet applied. Values are always
  /// null, and TryAdd on a panel already marked leaves it unchanged.
  /// </summary>
  ConcurrentDictionary<IPortableView,object> invalidatedPanels = new ();
  bool isInvalidated( IPortableView selectedView ) => invalidatedPanels.ContainsKey( selectedView );
  void invalidate( IPortableView view ) => invalidatedPanels.TryAdd( view, null );
  void uninvalidate( IPortableView view ) => invalidatedPanels.TryRemove( view, out _ );

  /// <summary>
  /// Posted asynchronously to the main thread, so the test uses the selection current when the
  /// action runs. The button shows only while the beam design panel is selected and displaying a
  /// design.
  /// </summary>
  void updateExpandButtonVisibility() => UIFramework.Current.runOnMainThreadAsync( () => expandButton.hidden = ! (selectedView == beamDesignViewPanel && beamDesignViewPanel.isDisplayingDesign) );
}

/// <summary>
/// Except for isBeamHit and connectionHitTest, whose distances are in the beam rectangle's local
/// frame, every distance here is measured in screen units.
/// </summary>
static class HitMath
{
  /// <summary>
  /// Screen distance: the tolerance for lineHitTest, the minimum hinge threshold in extended mode,
  /// and, doubled to 22, the minimum node hit diameter in extended mode.
  /// </summary>
  public const double hitThresholdDistance = 11;

  /// <summary>
  /// Tests every node, keeps hits whose id differs from excludeId, and returns the one nearest the
  /// point with its screen centre. Misses are given double.MaxValue, but the isHit filter removes
  /// them before sorting.
  /// </summary>
  public static (frame_node node, double distance, Vector screenPoint)? maybeOverlapNode( FrameDesignFile frame, Vector screenPoint, Matrix worldToScreen, string excludeId, bool extended )
  {
    return frame.nodes
      .map( a => (a, isNodeHit( a, worldToScreen, screenPoint, extended )) )
      .map( a => (a.a, a.Item2?.distance ?? double.MaxValue, isHit: a.Item2 is not null, a.Item2?.position) )
      .filter( a => a.isHit ).filter( a => a.a.id != excludeId ) // exclude also solves an issue where moving node over fixed connection causes deadlock by duplicate support on node
      .toArray()
      .sort( a => a.Item2, increasing: true )
      .map( a => (a.Item1, a.Item2, a.position) )
      .first()
    ;
  }
  public static (double distance, Vector position)? isNodeHit( frame_node _, Matrix worldToScreen, Vector screenPoint, bool extended )
  {
    var supportSize = SupportRender.calculateSupportSize( worldToScreen );
    // Node hit diameter is half the support size, raised to at least 22 in extended mode. Example:
    // support size 30 gives diameter 15 (radius 7.5) normally and 22 when extended.
    var nodeSize = Math.Max( 0.5 * supportSize, extended ? hitThresholdDistance*2 : 0.0 );
    var nodeCenter = RenderUtils.toScreen( worldToScreen, _.location );

    bool isHit()
    { // same sizes as in FrameRender, keep synced, centered, l2r, b2t
      // In extended mode, a node fixed in both X and Y answers from one square alone. An X-only or
      // Y-only node tries the two SupportRender rectangles and, on a miss, falls through to the
      // rotation and circle tests.
      if( extended ) {
  // expanded zone for user selection / better user expierence
  // expanded when mouse/pen/finger down only, not for displayed supports
        if( _.constraintX && _.constraintY ) {
          var r = rectangle.around( nodeCenter, 0.5 * supportSize );
          return r.contains( screenPoint );
        }
        else if( _.constraintX ) {
          var (r, r2) = SupportRender.constraintXRectangles( nodeCenter, supportSize );
          if( r.contains( screenPoint ) || r2.contains( screenPoint ) ) {
            return true;
          }
        }
        else if( _.constraintY ) {
          var (r, r2) = SupportRender.constraintYRectangles( nodeCenter, supportSize );
          if( r.contains( screenPoint ) || r2.contains( screenPoint ) ) {
            return true;
          }
        }

        // A rotation-constrained node answers from a square sized by nodeSize and skips the circle
        // test.
        if( _.rotationConstraintZ ) {
          var r = jalrofen.drawing.rectangle.around( nodeCenter, 0.5 * nodeSize );
          return r.contains( screenPoint ); // box around plus handle area, not precise to edge points
        }
      }

      // Plain test: the point lies within a circle of radius 0.5 * nodeSize around the node's
      // screen centre.
      return (nodeCenter - screenPoint).Magnitude < 0.5 * nodeSize;
    }


    if( ! isHit() ) {
      return null;
    }

    return ( (nodeCenter - screenPoint).Magnitude, nodeCenter ); // return screen point in case of constrainted handle, beam to grow from what the user sees
  }

  public static (frame_connection connection, double? beamScreenToWorldDistance)? connectionHitTest( FrameViewModel model, Vector screenPoint, (string connectionId, (rectangle rect, Matrix worldScreenInverseMatricex) hitRect)[] hitRects, Matrix worldToScreen )
  {
    // Rectangles are grouped by connection id so each connection finds its own. Hits are ranked by
    // isBeamHit's distance from the beam axis, nearest first.
    var hitRectLookup = hitRects.toLookup();

    return model.frame.connections.map( a => (
      a,
      isBeamHit( hitRectLookup[a.id].single(), worldToScreen, screenPoint )
      ) )
      .filter( a => a.Item2.HasValue )
      .sort( a => a.Item2.Value, increasing: true )
      .first();
  }

  public static double? isBeamHit( (rectangle rect, Matrix worldToScreenInverseMatrix)? hit, Matrix worldToScreen, Vector screenPoint )
  {
    if( hit is null ) {
      return null;
    }
    var hit_ = hit.Value;
    // Moves the screen point into world space and then, through the inverse of the stored matrix,
    // into the frame in which rect is expressed. The zero-height case below centres rect on Y = 0
    // there, and |pt.Y| is the distance returned.
    var screenToWorld = worldToScreen.Inverse;
    var pt = screenPoint * screenToWorld * hit_.worldToScreenInverseMatrix.Inverse;
    // Row height converted from screen length to world length along X. It serves as the minimum
    // clickable beam thickness.
    var thresholdHeightWorld = (Vector.ofValues( Presentation.Current.RowHeight, 0.0, 0.0) * screenToWorld - Vector.dim3 * screenToWorld).X;
    var rect = hit_.rect.Height == 0 ?
      // zero height selects always, error, force height when zero
      rectangle.ofPoints( (hit_.rect.A.X, -0.5 * thresholdHeightWorld), (hit_.rect.B.X, 0.5 * thresholdHeightWorld) ):
      hit_.rect;
    // Thin rectangles are grown to the threshold height. Example: threshold 0.5 and height 0.2
    // give expandHeight 0.3, an outset of 0.15 per side, and a final height of 0.5.
    var expandHeight = Math.Max( thresholdHeightWorld - rect.Height, 0 );
    rect = rect.Outset( 0, 0.5 * expandHeight );
    if( ! rect.contains( pt._2d ) ) {
      return null;
    }
    return Math.Abs( pt.Y );
  }

  public static (frame_connection connectionModel, frame_node nodeModel, double distance, Vector hingeLocation)? hingeHitTest( FrameViewModel model, Vector screenPoint, Dictionary<string,frame_node> nodesLookup, Matrix worldToScreen )
  {
    // Tests each connection in non-extended mode. flatMap drops connections with no hinge hit, and
    // the nearest remaining handle wins.
    return model.frame.connections
      .map( @_ => isHingeHit( @_, nodesLookup, worldToScreen, screenPoint, false ).map( h => (@_, h.node, h.distance, h.hingeLocation) ) )
      .flatMap()
      .sort( a => a.Item3,  increasing: true )
      .first()
    ;
  }
  public static (frame_node node, double distance, Vector hingeLocation)? isHingeHit( frame_connection a, Dictionary<string,frame_node> nodesLookup, Matrix worldToScreen, Vector screenPoint, bool isExtended )
  {
    var nodeA = nodesLookup[a.nodeA];
    var nodeB = nodesLookup[a.nodeB];
    var ptA = RenderUtils.toScreen( worldToScreen, nodeA.location );
    var ptB = RenderUtils.toScreen( worldToScreen, nodeB.location );
    var d = ptB - ptA;
    // Example: a 200 px connection where calculateSize gives 15 for 0.1 and 30 for 0.2. The
    // threshold is min(15, 30) = 15 and the handle offset min(30, 60) = 30, so each handle sits 30
    // px in from its end and accepts clicks within 15 px.
    var handleThreshold = Math.Min( SupportRender.calculateSize( 0.1, worldToScreen ), 0.15 * d.Magnitude ); // sync support render magic, 
    var handleSize = Math.Min( SupportRender.calculateSize( 0.2, worldToScreen ), 0.3 * d.Magnitude ); // sync support render magic, 
    var effectiveThreshold = Math.Max( handleThreshold, isExtended ? HitMath.hitThresholdDistance : 0 );

    // Both nodes at the same screen point give no direction for d.Unit, so the connection cannot
    // be hit.
    if( d.Magnitude == 0 ) { // reject invalid connection for case hinge+fixed on same node, no components; addition to original design
      return null;
    }
    var u = d.Unit;
    var bestA = handleSize * u + ptA;
    var bestB = -handleSize * u + ptB;
    var distA = (screenPoint - bestA).Magnitude;
    var distB = (screenPoint - bestB).Magnitude;
    var isHit1 = distA < effectiveThreshold; // selecting distance in screen space, unscaled, no dependency on view, always relative to sym
    var isHit2 = distB < effectiveThreshold;

    // When the point is within reach of both handles, node A's handle is returned.
    if( isHit1 ) {
      return (nodeA, distA, bestA);
    }
    if( isHit2 ) {
      return (nodeB, distB, bestB);
    }

    return null;
  }

  /// <summary>
  /// First rejects points farther than 11 from the infinite line. It then requires the point to be
  /// closer to each endpoint than the segment is long. Example: a=(0,0), b=(100,0), pt=(120,5)
  /// passes the line test but lies about 120 from a, more than 100, so it is rejected.
  /// </summary>
  static double? lineHitTest( Vector pt, Vector a, Vector b )
  {
    var dist = distanceToLine( pt, a, b );
    if( dist > hitThresholdDistance ) { // window of acceptable clicks, hittest analog tolerance threshold
      return null;
    }

    var lSquared = (b - a).Magnitude;
    if( !((b - pt).Magnitude < lSquared && (a - pt).Magnitude < lSquared) ) { // contained in capsule, not just infinite line
      return null;
    }

    return dist;
  }

  /// <summary>
  /// Perpendicular distance from pt to the line through a and b: the 2D cross product of AB and a -
  /// pt, divided by |AB|. For a=(0,0), b=(10,0), pt=(3,4): |10*(0-4) - (0-3)*0| / 10 = 4.
  /// </summary>
  static double distanceToLine( Vector pt, Vector a, Vector b )
  { // http://mathworld.wolfram.com/Point-LineDistance2-Dimensional.html
    var AB = b - a;
    return Math.Abs(AB.X * (a.Y - pt.Y) - (a.X - pt.X) * AB.Y ) / AB.Magnitude;
  }


  /// <summary>
  /// Reverses the handle offset used in isHingeHit. From the connection's other node, it steps the
  /// SupportRender handle size beyond the hinge location in screen space, which gives the selected
  /// node's screen position. If the hinge sits exactly on the other node there is no direction, and
  /// the hinge location is returned unchanged.
  /// </summary>
  public static Vector calculateNodeLocationFromHinge( FrameDesignFile _frame, Vector hingeLocation, string selectedHingeConnection, string selectedNode, Matrix worldToScreen )
  {
    var connectionLookup = _frame.connections.map( a => (a.id, a) ).toDictionary();
    var nodesLookup = _frame.nodes.map( a => (a.id, a) ).toDictionary();

    var hingeConnection = connectionLookup[selectedHingeConnection];
    var hingeNode1 = nodesLookup[hingeConnection.nodeA];
    var hingeNode2 = nodesLookup[hingeConnection.nodeB];
    var otherHingeNode = hingeNode2.id == selectedNode ? hingeNode1 : hingeNode2;

    var otherHingeNodeScreen = RenderUtils.toScreen( worldToScreen, otherHingeNode.location );
    var handleSize = SupportRender.calculateSize( 0.2, worldToScreen ); // sync support render magic, 

    var host = hingeLocation - otherHingeNodeScreen;
    if( host.Magnitude != 0 ) {
      return host.Unit * handleSize + hingeLocation;
    }
    return hingeLocation;
  }
}

/// <summary>
/// Read by TemplateBeamActivity in viewWillAppear to tell the palette which frame collection and
/// design it belongs to.
/// </summary>
public struct beam_palette_activity_context { 
  public string frameCollection { get; set; }
  public string frameDesignId {get;set;}
}

/// <summary>
/// Runs TemplateBeamView as its own screen with a separate focus context, showing frame context
/// from beam_palette_activity_context and forwarding keys and back navigation.
/// </summary>
class TemplateBeamActivity : PortableController<TemplateBeamView>
{
  public override void create()
  {
    base.create();

    view = new TemplateBeamView( inputFocusController: null ) { // null/unused focus controller since we're on exclusive activity
      focusContext = new ("frame-design-view-focus-context"),
      userContext = userContext
    };
  }
  public override void initView()
  {
    base.initView();

    // No frame editor focus controller exists here, so the view's own focus context is entered
    // once the view is initialized.
    view.focusContext.enter();
  }
  public override void viewWillAppear()
  {
    base.viewWillAppear();

    var context = getContext<beam_palette_activity_context>();

    view.receiveProps( (context.frameCollection, context.frameDesignId, null) ); // apply file context to display frame id in title
    view.applyPropsThreadUnsafe(); // modal ui type view, isn't going to be hidden when created
  }
  public override void wireEvents()
  {
    base.wireEvents();
    // The palette's toolbar back action leaves the activity through the controller's back
    // handling.
    view.topToolbar.onGoBack = backButtonPressed;
  }

  public override void unwireEvents()
  {
    base.unwireEvents();
    view.topToolbar.onGoBack = null;
  }
  public override bool onKeyInput( string characters, SpecialKey? specialKey )
  {
    return view.onKeyInput( characters, specialKey );
  }
}

/*
 * Draws the translucent bar over the preview pane. It holds an edit button at the far right with
 * an export-link button to its left and, in plus builds only, an export-PDF button further left.
 * DesignListView sets documentHandle on each selection and wires the edit button's action. The
 * export actions read documentHandle when pressed, so they use whichever file was selected last.
 * Errors from the export buttons go through the shared controller's showErrorAlert, so controller
 * must be set before wireEvents runs.
 */
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.view;
using jalrofen.vectors;
using ixtaro;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.client;
using ixsavo.view.components;
using ixsavo.view.design;
using ixsavo.view.design.controller;


namespace ixsavo.view.home
{
	class HomeTopRightToolbar : APortableView
	{	
		
		public ExportLinkButton exportLinkButton;
		/// <summary>
		/// Null outside plus builds; every use below is guarded.
		/// </summary>
		public ExportPdfButton exportPdfButton;
		
		public RoundRectangleButtonUIViewEx editButton;
		
		public BeamDesignViewController controller { get; set; }
		public user_context userContext { get; set; }
		
		jalrofen.core.config.theme lightTheme => IxsavoPresentation.Current.lightThemeAlpha;
		jalrofen.core.config.theme blueTheme => IxsavoPresentation.Current.blueTheme;
		
		/// <summary>
		/// Identifies the previewed file as collection, file id, revision and title for the export
		/// buttons.
		/// </summary>
		public (string collection, string fileId, string revision, string title) documentHandle { get; set; }
		
		public override void create ()
		{	
			base.create ();
			
			editButton = new RoundRectangleButtonUIViewEx () { Caption = AppIcons.edit };
			
			exportLinkButton = new ExportLinkButton () { user = userContext };
			
			if ( App.Current.isPlus ) 
			{
				exportPdfButton = new ExportPdfButton () { user = userContext };
			}
			
			maybeAddSubviews ( exportLinkButton, exportPdfButton, editButton );
		}
		
		public override void style ()
		{	
			
			base.style ();
			
			var blue = blueTheme;
			var light = lightTheme;
			
			// Half transparent so that preview content scrolled under the bar stays faintly
			// visible.
			backgroundColor = light.solidBackground.withAlpha ( 0.5 );
		
			IconButtonUtils.styleClickable ( editButton, blue );
			
		}
		
		public override void wireEvents ()
		{	
					
			base.wireEvents ();
			
			exportLinkButton.alert = controller.showErrorAlert;
			exportLinkButton.actionAsync = () => exportLinkButton.exportLink ( documentHandle, exportLinkButton.nativeView );
			
			if ( exportPdfButton != null )
			{
				exportPdfButton.alert = controller.showErrorAlert;
				exportPdfButton.actionAsync = () => exportPdfButton.exportPdf ( documentHandle );
			}
		}
		
		public override void unwireEvents ()
		{
			base.unwireEvents ();
			
			exportLinkButton.alert = null;
			exportLinkButton.actionAsync = null;
			
			if ( exportPdfButton != null )
			{
				exportPdfButton.alert = null;
				exportPdfButton.actionAsync = null;
			}
		}
		
		public override void LayoutSubviews ()
		{
			
			base.LayoutSubviews ();
			var _frame = this.frame;
			
			var iconSize = Presentation.Current.RowHeight;
			var buttonIconSize = Presentation.Current.LargeButtonSize;
			var topMargin = UIFramework.Current.screenSafeAreaInsets.top;
			
			var variableMarginY = 0.5 * ( _frame.Height - topMargin - iconSize );
			
			// Places the large edit button one row height in from the right edge, vertically
			// centred below the inset. For example, with a width of 800, a row height of 44 and a
			// large button size of 56, it sits at x 700.
			editButton.frame = new rectangle ( _frame.Width - Presentation.Current.RowHeight - buttonIconSize,
				topMargin + 0.5 * ( _frame.Height - topMargin - buttonIconSize ),
				buttonIconSize, buttonIconSize );
				
			// A radius fraction of 0.5 turns the square button into a circle.
			editButton.radiusFraction = 0.5;
			
			// The export buttons step left from the edit button. For example, with the edit button
			// at x 700, an icon size of 44 and a margin of 16, the link button sits at x 640 and
			// the PDF button at x 580.
			exportLinkButton.frame = new rectangle ( 
				editButton.frame.Left - (iconSize + Presentation.Current.ButtonScreenMargin ), 
				topMargin + variableMarginY, iconSize, iconSize);
				
			if ( exportPdfButton != null )
			exportPdfButton.frame = new rectangle ( 
				editButton.frame.Left - 2 * (iconSize + Presentation.Current.ButtonScreenMargin ), 
				topMargin + variableMarginY, iconSize, iconSize);
			
		}
		
		/// <summary>
		/// Matches the left toolbar's height, so both bars line up in the desktop layout.
		/// </summary>
		public override Vector getMinimumSize ()
		{
			var height = UIFramework.Current.screenSafeAreaInsets.top + Presentation.Current.LargeButtonSize;
			return new Vector ( 0, height );
		}
		
	}
}

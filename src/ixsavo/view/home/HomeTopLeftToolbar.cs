/*
 * Draws the bar above the file list, with settings and help buttons on the right. In plus builds
 * only, it adds an open-file button on the left, and DesignListView wires that button's action.
 * The minimum height it reports is the top safe-area inset plus one large button size.
 * LayoutSubviews centres the row-height icons vertically in the space below that inset.
 */
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.view;
using jalrofen.vectors;
using ixtaro;
using ixsavo.view.app;
using ixsavo.view.client;
using ixsavo.view.components;
using ixsavo.view.design;
using ixsavo.view.design.controller;
using ixsavo.view.settings;

namespace ixsavo.view.home
{
	class HomeTopLeftToolbar : APortableView
	{
		
		/// <summary>
		/// Null outside plus builds, so every caller must check it before use.
		/// </summary>
		public RoundButtonUIViewEx openFileButton;
		
		public BeamDesignViewController designViewController { get; set; }
		public user_context userContext { get; set; }
		
		RoundButtonUIViewEx settingsButton;
		RoundButtonUIViewEx helpButton;
		
		jalrofen.core.config.theme lightTheme => IxsavoPresentation.Current.lightThemeAlpha;
		jalrofen.core.config.theme blueTheme => IxsavoPresentation.Current.blueTheme;
		
		public override void create ()
		{
			
			base.create ();
			
			settingsButton = new RoundButtonUIViewEx () { Caption = AppIcons.settings };
			
			helpButton = new RoundButtonUIViewEx () { Caption = "\uF059" };
			
			if ( App.Current.isPlus )
			{
				
				openFileButton = new RoundButtonUIViewEx () 
				{ 
					Caption = "\uF07C", 
					hapticStrength = HapticFeedback.soft
				};
				
			}
			
			
			maybeAddSubviews ( settingsButton, helpButton, openFileButton );
			
		}
		
		public override void style ()
		{
			base.style ();
			
			var blue = blueTheme;
			var light = lightTheme;
		
			backgroundColor = IxsavoPresentation.Current.useDesktopWorkflow ? 
				IxsavoPresentation.Current.applicationPanelBackground : IxsavoPresentation.Current.lightThemeAlpha.solidBackground;
			
			blue.iconStyle.Font.Size = 1.1 * Presentation.Current.XLargeFontAwesomeFont.Size;
			IconButtonUtils.style ( settingsButton, light );
			IconButtonUtils.style ( helpButton, light );
			if ( openFileButton != null ) IconButtonUtils.style ( openFileButton, light );
			
		}
		
		public override void wireEvents ()
		{
			base.wireEvents ();
			
			settingsButton.Action = _ =>
			{
				UIFrameworkUtils.leaveToController<DeflectionSettingsActivity> ( null, focusContext );
			};
			
			// Opens the help page through the platform's URL handler.
			helpButton.Action = _ => UIFramework.Current.openUrl ( "https://help.example" );
			
		}
		
		public override void unwireEvents ()
		{
			base.unwireEvents ();
			
			settingsButton.Action = null;
			helpButton.Action = null;
		}
		
		public override void LayoutSubviews ()
		{
			
			base.LayoutSubviews ();
			
			var _frame = this.frame.OfSameSize ();
			
			var iconSize = Presentation.Current.RowHeight;
			var topMargin = UIFramework.Current.screenSafeAreaInsets.top;
			var normalMargin = Presentation.Current.ButtonScreenMargin;
			
			// Centres the icons below the top inset. For example, with a height of 120, an inset
			// of 40 and an icon size of 44, the margin is 18 and the icons sit at y 58.
			var variableMarginY = 0.5 * ( _frame.Height - topMargin - iconSize );
			
			// Buttons step leftwards from the right edge by icon size plus margin. For example,
			// with a width of 300, an icon size of 44 and a margin of 16, settings sits at x 240
			// and help at x 180.
			settingsButton.frame = new rectangle ( 
				_frame.Right - (iconSize + normalMargin ), 
				topMargin + variableMarginY, iconSize, iconSize);
				
			helpButton.frame = new rectangle ( 
				_frame.Right - 2 * (iconSize + normalMargin), 
				topMargin + variableMarginY, 
				iconSize, iconSize);
				
			if ( openFileButton != null )
			openFileButton.frame = new rectangle ( 
				normalMargin, 
				topMargin + variableMarginY, 
				iconSize, iconSize);
		}
		
		/// <summary>
		/// Only the height matters; the parent sets the width.
		/// </summary>
		public override Vector getMinimumSize ()
		{
			var height = UIFramework.Current.screenSafeAreaInsets.top + Presentation.Current.LargeButtonSize;
			return new Vector ( 0, height );
		}
	}
}

/*
 * Shows the user's beam-analysis and frame-design files as one card list. In the desktop workflow
 * it also shows a read-only preview of the selected file beside the list; on mobile, tapping a
 * card opens the matching editor instead. The list comes from loading both kinds of file, ordering
 * them by the descending second field of the loaded tuples and reducing each to a (type, id) pair.
 * That pair is the key used for selecting, copying, deleting and opening a file. The selection
 * lives in the static CardListView.selectedModelId, which lets tryUpdateViewModel restore it after
 * a reload. create must run before wireEvents and layout, because both use the subviews it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.view;
using jalrofen.vectors;
using frame.view.client;
using frame.view.editor.view;
using frame.view.home;
using ixtaro;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.client;
using ixsavo.view.components;
using ixsavo.view.controllers;
using ixsavo.view.design;
using ixsavo.view.design.controller;
using ixsavo.view.design.editor;
using ixsavo.view.settings;


namespace ixsavo.view.home
{
    class DesignListView : PortableGroupView
    {
        /// <summary>
        /// Must be set before create, which copies this reference into every child view; assigning
        /// it later does not reach the children.
        /// </summary>
        public user_context userContext { get; set; }

        CardListView cardListView;

        HomeTopLeftToolbar homeTopLeftToolbar;
        HomeTopRightToolbar homeTopRightToolbar;

        ReadOnlyDesignView previewDesignView;
        FrameReadOnlyView frameReadOnlyView;

        /// <summary>
        /// The preview that last loaded a file. layoutDesktopView shows only this one, so while it
        /// is null both previews stay hidden.
        /// </summary>
        IPortableView activePreviewView;

        /// <summary>
        /// Set on every layout: true on mobile so that a later selection keeps both previews
        /// hidden, false on desktop.
        /// </summary>
        bool hidePreview;
        
        ErrorAlert errorAlert;

		public override void create ()
		{
			base.create ();
			
			cardListView = new CardListView () { focusContext = focusContext, userContext = userContext };
			
			// The controller built here is also handed to both toolbars below, so it must exist
			// before they are created.
			previewDesignView = new ReadOnlyDesignView () {
				        controller = new BeamDesignViewController (
				    true,
				    true,
				    null,
				    null,
				    true ),
				    focusContext = focusContext, 
				    userContext = userContext };

			frameReadOnlyView = new FrameReadOnlyView () {
				focusContext = focusContext,
				userContext = userContext
			};
			
			homeTopLeftToolbar = new HomeTopLeftToolbar () { userContext = userContext, designViewController = previewDesignView.controller, focusContext = focusContext };
			homeTopRightToolbar = new HomeTopRightToolbar () { userContext = userContext, controller = previewDesignView.controller, focusContext = focusContext };

			// One alert instance is reused for every import failure and caught exception in this
			// view.
			errorAlert = new ErrorAlert ( NLStrings.Current [NLAppMessages.internal_error].toLocalized() );

			addSubviews ( cardListView, previewDesignView, frameReadOnlyView, homeTopLeftToolbar, homeTopRightToolbar );
			
			// Gives the preview a model before any file is selected; handleDelete reads this
			// model's design id.
			previewDesignView.controller.setBlankModel ();
		}
		
		public override void style ()
		{
			base.style ();
			backgroundColor = IxsavoPresentation.Current.useDesktopWorkflow ? IxsavoPresentation.Current.applicationPanelBackground : IxsavoPresentation.Current.lightThemeAlpha.solidBackground;
		}
		
		public override void wireEvents ()
		{
			base.wireEvents ();
			
			cardListView.onDelete = handleDelete;
			// Copies through the client that matches the file type and returns the new id. An
			// unknown type returns null. The beam client returns a tuple whose first item holds
			// the copied file.
			cardListView.onCopy = ( a => {
				
				var (type, id) = a;
				
				switch (type)
				{
					case "frame-design": return FrameDesignFileClient.copyFile ( id, userContext ).id;
					case "beam-analysis": return DesignFileClient.copyFile  ( id, userContext ).Item1.id;
					default: return null;
				}
				
			});
			
			// Desktop previews the clicked file in place. Mobile first records the selection so it
			// can be restored on return, then leaves to the editor.
			cardListView.onRowClicked = (_, rowData) =>
			{
				var (type, id) = rowData;
							
				if ( IxsavoPresentation.Current.useDesktopWorkflow )
				{
					trySelectAndSetPreviewModel ( rowData );
				}
				else
				{
					CardListView.selectedModelId = rowData;
					openEditViewForModel ( type, id );
				}
				
			};
			
			homeTopRightToolbar.editButton.Action = _ =>
			{
				// Does nothing until a file has been selected.
				if ( !CardListView.selectedModelId.HasValue ) return;
				var (type, id) = CardListView.selectedModelId.Value;
				openEditViewForModel ( type, id );
			};
			
			// The button is created only in plus builds, so it can be null here.
			if ( homeTopLeftToolbar.openFileButton != null )
			{
				
				homeTopLeftToolbar.openFileButton.actionAsync = async () =>
				{
					
					// Any exception inside is caught and reported through errorAlert with an error
					// code instead of propagating out of the button action.
					await ExceptionFlow.ui.silenceAsync ( async () =>
					{
						
						var maybeResult = await PackageImportDialog.importFile ( userContext );
						
						// An empty result means no file was imported, so nothing happens.
						if ( !maybeResult.HasValue ) return;
						
						var (name, fileId, package, isCompatible) = maybeResult.Value;
						
						// This check must come before the null check: a package that was read but
						// has an incompatible version gets the version message, and only a package
						// that could not be read gets the generic import error.
						if ( package != null && !isCompatible )
						{
							
							errorAlert.show 
							(
								nl.strings / ixtaro.strings.app_file_import.incompatible_version_title,
								nl.strings / ixtaro.strings.app_file_import.incompatible_version_message
							);
							
							return;
						
						}
						
						if ( package == null ) 
						{
							errorAlert.show
							(
								nl.strings / ixtaro.strings.app_file_import.import_error_title,
								nl.strings / ixtaro.strings.app_file_import.import_error_message
							);
							return;
						}
						
						// Records the package revision under the file name, then opens the design
						// in the editor under the "external:" collection with the file name, id
						// and revision attached.
						if ( package.beam_design != null )
						{
							
							ExternalFileController.revisionOnDisk [name] = package.beam_design.revision;
						
							var edit = new edit_design_context()
							{
								externalFile = (name, fileId, package.beam_design.revision),
								beamDesign = ("external:beam-analysis", package.beam_design.id)
							};
								
							UIFrameworkUtils.leaveToController<DesignViewActivity> ( edit, focusContext );
						
						}
						
						// Checked independently of the beam branch, with the same revision record
						// and handoff, but into the frame editor.
						if ( package.frame_design != null )
						{
							
							ExternalFileController.revisionOnDisk [name] = package.frame_design.revision;
							
							var edit = new edit_frame_design_context()
							{
								externalFile = (name, fileId, package.frame_design.revision),
								collection = "external:frame-design",
								frameDesignId = package.frame_design.id
							};
							
							UIFrameworkUtils.leaveToController<FrameDesignViewActivity> ( edit, focusContext );
							
						}
						
			
					}, "dlv-we-148", errorCode => errorAlert.show ( (string) nl.strings [NLAppMessages.internal_error], errorCode ) );
				
				};
				
			}
			
			errorAlert.wireEvents ();		
			
		}
		
		/// <summary>
		/// Maps a (type, id) pair to its editor. An unknown type opens nothing, but the user-story
		/// event is still recorded.
		/// </summary>
		void openEditViewForModel ( string type, string id )
		{
			switch (type)
			{
				case "beam-analysis":
					var edit1 = new edit_design_context () { beamDesign = ("beam-analysis", id) };
					UIFrameworkUtils.leaveToController<DesignViewActivity> ( edit1, focusContext );
					break;
					
				case "frame-design":
					var edit2 = new edit_frame_design_context () { collection = "frame-design", frameDesignId = id };
					UIFrameworkUtils.leaveToController<FrameDesignViewActivity> ( edit2, focusContext );
					break;
			}
			
			UserStory.existingModelCard ( userContext );
		}
		
		public  override void unwireEvents ()
		{
			base.unwireEvents ();
			
			cardListView.onDelete = null;
			cardListView.onRowClicked = null;
			
			if ( homeTopLeftToolbar.openFileButton != null ) homeTopLeftToolbar.openFileButton.actionAsync = null;
			
			errorAlert.unwireEvents ();
		}
		
		/// <summary>
		/// Insets only the left and right safe areas. The toolbars handle the top inset through
		/// their own heights, and the desktop previews handle the bottom inset through padding.
		/// </summary>
		public override void LayoutSubviews ()
		{	
			
			var safeArea = UIFramework.Current.screenSafeAreaInsets;
			
			rectangle _frame = this.frame.OfSameSize ()
				.Inset ( new Padding () { left = safeArea.left, right = safeArea.right } );
				
			if ( IxsavoPresentation.Current.useDesktopWorkflow ) 
			{
				layoutDesktopView ( _frame );
			}
			else
				layoutMobileView ( _frame );
		
			base.LayoutSubviews ();
		}
		
		/// <summary>
		/// Stacks the left toolbar at the top and lets the card list fill the rest. For example,
		/// with a frame height of 800 and a toolbar ending at y 100, the list gets y 100 and height
		/// 700. Every preview and the right toolbar are hidden.
		/// </summary>
		void layoutMobileView ( rectangle _frame )
		{
			
			var yPos = VerticalStackLayout.layout ( 
				new List<IPortableView> () { homeTopLeftToolbar }, new Vector ( _frame.Left, 0 ), _frame.Width, 0 ).Y;
			
			cardListView.frame = new rectangle ( _frame.Left, yPos, _frame.Width, _frame.Bottom - yPos );
			
			homeTopRightToolbar.hidden = true;
			previewDesignView.hidden = true;
			frameReadOnlyView.hidden = true;
			hidePreview = true;
		}
		
		/// <summary>
		/// Splits the frame into a left column (toolbar over list) and a right pane (toolbar over
		/// preview). For example, with panelWidth 320, margin 4 and width 1200, the left column is
		/// 316 wide and the right pane starts at 324 and is 876 wide, leaving an 8-wide gap.
		/// </summary>
		void layoutDesktopView ( rectangle _frame )
		{	
			
			homeTopRightToolbar.hidden = false;
			
			hidePreview = false;
			
			var topLeftHeight = homeTopLeftToolbar.getMinimumSize().Y;
			var topRightHeight = homeTopRightToolbar.getMinimumSize().Y;
			
			var panelWidth = IxsavoPresentation.Current.panelWidthSmall;
			var panelMargin = Presentation.Current.fourScaled;
			
			var panelWidthForLeft = panelWidth - panelMargin;
			
			homeTopLeftToolbar.frame = new rectangle ( _frame.Left, 0, panelWidthForLeft, topLeftHeight );
			
			homeTopRightToolbar.frame = new rectangle ( 
				_frame.Left + panelWidth + panelMargin, 0, 
				_frame.Width - panelWidth - panelMargin, topRightHeight);
				
			var marginedFrameLeft = _frame.Left + panelWidth + panelMargin;
			var marginedFrameWidth = _frame.Width + (-panelWidth - panelMargin);
			
			cardListView.frame = new rectangle ( _frame.Left, topLeftHeight, panelWidthForLeft, _frame.Bottom - topLeftHeight );
			
			// Both previews share the same frame; only the active one is visible.
			previewDesignView.hidden = activePreviewView != previewDesignView;
			previewDesignView.frame = new rectangle ( marginedFrameLeft, _frame.Top, 
				marginedFrameWidth, _frame.Height);
							
			frameReadOnlyView.hidden = activePreviewView != frameReadOnlyView;
			frameReadOnlyView.frame = new rectangle ( marginedFrameLeft, _frame.Top, 
				marginedFrameWidth, _frame.Height);
				
			// Both previews start at the top of the frame, under the right toolbar, so their top
			// padding equals that toolbar's height to keep content clear of it.
			previewDesignView.contentScrollView.padding = new Padding () 
			  { 	
				  top = topRightHeight, 
				  left = 0.5 * Presentation.Current.RowHeight,
			      right = 0.5 * Presentation.Current.RowHeight, 
			      bottom = UIFramework.Current.screenSafeAreaInsets.bottom
			  };
			  
			frameReadOnlyView.frameEditor.padding = new Padding () 
			  { 	
				  top = topRightHeight, 
				  left = Presentation.Current.RowHeight,
			      right = Presentation.Current.RowHeight, 
			      bottom = UIFramework.Current.screenSafeAreaInsets.bottom
			  };
			
		}
		
		(string type, string id) [] _loadAllFiles () 
		{
			// In both loaders the first tuple item is the file id and the second is the sort key.
			// Each item is tagged with its type, the two lists are merged and sorted descending by
			// that key, and each item is reduced to (type, id).
			var beamDesignModels = DesignFileLoadClient.maybeLoadAllDesigns ( userContext ).map ( a => (a.Item1, a.Item2, type: "beam-analysis") ).toArray ();
			var frameDesignModels = FrameDesignLoadClient.maybeLoadAllDesigns ( userContext ).map ( a => (a.Item1, a.Item2, type: "frame-design") ).toArray ();
			
			return beamDesignModels.concat ( frameDesignModels )
					.OrderByDescending ( a => a.Item2 )
				.map ( a => (a.Item3, a.Item1) )
				.toArray ();
		}
		
		(string type, string id)? loadListFromDisk ( string lastSelectedId )
		{
			
			// Reloads the list and returns the entry to select: the one matching lastSelectedId,
			// otherwise the first.
			var allFiles = _loadAllFiles ();
			
			if ( allFiles.Length == 0 )
			{
				
				// With no files at all, a new beam-analysis file is saved from a random template
				// so the list always has an entry to select.
				var newModel = DesignFileClient.saveNewBeamAnalyisisFile ( DesignFileClient.createRandomTemplate (), userContext );
				allFiles = new [] { ( "beam-analysis", newModel.id ) };
			}
			
			cardListView.nativeInit ( () =>
			{
				// Each row is given an empty first field, the id, and the full (type, id) pair
				// that the click and delete handlers receive back.
				cardListView.nativeView.source = allFiles.map ( a => ( "", a.Item2, a ) ).toArray ();
				cardListView.nativeView.ReloadData ();
				cardListView.nativeView.scrollToTop ();
			});
			
			// A null lastSelectedId matches nothing, which falls back to the first entry.
			var lastSelected = allFiles.filter ( a => a.Item2 == lastSelectedId ).first ();
			
			return lastSelected == null ? allFiles.first () : lastSelected;
		}
		
		/// <summary>
		/// Deletes through the client that matches the type; an unknown type deletes nothing.
		/// </summary>
		void handleDelete ( (string type, string id) a )
		{
			var (type, id) = a;
			
			switch ( type )
			{
				case "frame-design":
					FrameDesignFileClient.deleteFile ( type, id, userContext );
					UserStory.designFileDeleted ( userContext );
					break;
				
				case "beam-analysis":
					DesignFileClient.deleteFile ( type, id, userContext );
					UserStory.designFileDeleted ( userContext );
					break;
					
			}
			
			// The deleted file was being previewed either as the beam model or as the selected
			// frame design. In that case the list is reloaded after the delete and its first entry
			// is selected; if nothing remains, the selection is left as it is.
			if ( id == previewDesignView.controller.model.design.id || ( activePreviewView == frameReadOnlyView && id == CardListView.selectedModelId?.Item2 ) )
			{
				var firstItem = _loadAllFiles ().first ();
				if ( firstItem != null ) trySelectAndSetPreviewModel ( firstItem.Value );
			}
			
		}
		
		/// <summary>
		/// Restores the stored selection by id after the list reloads, then scrolls to it without
		/// animation.
		/// </summary>
		protected override void tryUpdateViewModel ()
		{	
			base.tryUpdateViewModel ();
			
			var selectedFile = loadListFromDisk ( CardListView.selectedModelId?.Item2 );
			
			if ( selectedFile != null ) 
			{
				trySelectAndSetPreviewModel ( selectedFile.Value );
				 cardListView.scrollToRow ( selectedFile.Value.Item2, animated: false );
			}
			
		}
		
		/// <summary>
		/// Exceptions thrown while loading a preview are caught and reported instead of reaching
		/// the caller.
		/// </summary>
		void trySelectAndSetPreviewModel ( (string type, string id) selected ) => ExceptionFlow.ui.silence ( () => selectAndSetPreviewModel ( selected ), "unexpected error caught", "dlv-tsaspm-398" );
		
		void selectAndSetPreviewModel ( (string type, string id) selected )
		{	
			
			// The selection is stored before loading, so it stays set even if the load below
			// fails.
			CardListView.selectedModelId = selected;
			
			switch ( selected.type )
			{
				
				case "beam-analysis":
					
					var model = DesignFileLoadClient.maybeLoadBeamDesign ( userContext, ("beam-analysis", selected.id) );
						 
					// A beam file that fails to load leaves the current preview and the toolbar
					// handle unchanged.
					if ( model == null ) break;
					
					previewDesignView.controller.resume ( 
					    selected.type, 
					    model );
					  
					// hidePreview keeps the view hidden on mobile while still loading the model.
					previewDesignView.hidden = hidePreview;
					frameReadOnlyView.hidden = true;
					activePreviewView = previewDesignView;
					
					homeTopRightToolbar.documentHandle = ( selected.type, model.id, model.revision, model.title );
					
					break;
				
				case "frame-design":
					
					var wasSuccess = frameReadOnlyView.frameEditor.startEdit (
					    selected.type,  
					    selected.id );
					  
					// When startEdit fails, visibility and the active preview stay as they were,
					// but the toolbar handle below is still taken from the frame controller.
					if ( wasSuccess )
					{
						previewDesignView.hidden = true;
						frameReadOnlyView.hidden = hidePreview;
						activePreviewView = frameReadOnlyView;
					}
					
					homeTopRightToolbar.documentHandle = frameReadOnlyView.controller.documentHandle;
					
					break;
					
			}
			
		}
	}
}

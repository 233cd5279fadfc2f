/*
 * Hosts FrameDesignView as a portable controller. It builds the view with its own focus context
 * and enters that context once the view is initialised. On each appearance it starts editing the
 * design named by an edit_frame_design_context. Back navigation and key input are passed on to the
 * view.
 */
using System;
using System.Threading.Tasks;
using jalrofen.app;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.view.settings;
using ixsavo.view.menu;
using ixsavo.view.components;
using frame.view.editor.controller;

namespace frame.view.editor.view {
	/// <summary>
	/// Its three values are passed unchanged to startEdit; externalFile is null when no external
	/// file is attached.
	/// </summary>
	public struct edit_frame_design_context {
		public ValueTuple<string, string, string>? externalFile { get; set; }
		public string collection { get; set; }
		public string frameDesignId { get; set; }
	}

	class FrameDesignViewActivity : PortableController<FrameDesignView> {
		public override void create() {
			base.create();
			view = new FrameDesignView {
				focusContext = new FocusContext("frame-design-view-focus-context"),
				userContext = userContext
			};
		}

		public override void initView() {
			base.initView();
			view.focusContext.enter();
		}

		/// <summary>
		/// Runs on every appearance, so startEdit is called again each time the screen is shown.
		/// </summary>
		public override void viewWillAppear() {
			base.viewWillAppear();
			var args = getContext<edit_frame_design_context>();
			view.frameDesignViewController.startEdit(args.collection, args.frameDesignId, args.externalFile);
		}

		public override void wireEvents() {
			base.wireEvents();
			view.topToolbar.onGoBack = backButtonPressed;
		}

		public override void unwireEvents() {
			base.unwireEvents();
			view.topToolbar.onGoBack = null;
		}

		/// <summary>
		/// The pop goes ahead only when the view's back handling returns false.
		/// </summary>
		public async override Task<bool> isPopAllowed() {
			return !(await view.handleBackButton());
		}

		public override bool onKeyInput(string characters, SpecialKey? specialKey) {
			return view.onKeyInput(characters, specialKey);
		}
	}
}

/*
 * Controllers that host the design view. The abstract base enters the view's focus context and
 * routes toolbar back presses, shaking, key input and pop checks to the view. The concrete
 * controller builds the view with a beam-design controller, then starts editing when the view
 * appears, using the context it was given. The standalone variant chooses its own design in
 * initView: it takes the first reusable beam analysis it can load, or saves a new random template
 * if none is found, then stores a context for it and starts editing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.model.design;
using ixsavo.view.client;
using ixsavo.view.design.controller;
using ixsavo.view.design.editor;
using static jalrofen.util.collections.SystemCollectionsExtensions;

namespace ixsavo.view.design;

class AbstractDesignViewActivity : PortableController<DesignView> {
    public override void initView() {
	base.initView();
    	view.focusContext.enter();
    }
    
    public override void wireEvents() {
    	base.wireEvents();
    	view.topToolbar.onGoBack = backButtonPressed;
    }
    
    public override void unwireEvents() {
	base.unwireEvents();
	view.topToolbar.onGoBack = null;
    }
    
    public override void deviceShaken() {
	base.deviceShaken();
	view.shake();
    }
    
    /// <summary>
    /// Popping is allowed only when the view did not consume the back press itself.
    /// </summary>
    public override async Task<bool> isPopAllowed() => !await view.handleBackButton();

    public override bool onKeyInput(string characters, SpecialKey? specialKey) => view.onKeyInput(characters, specialKey);
}

class DesignViewActivity : AbstractDesignViewActivity {
    public override void create() {
	base.create();
	
	view = new DesignView {
	    controller = new BeamDesignViewController(true, true, null, null, true),
	    focusContext = new FocusContext("design-view-focus-context"),
	    userContext = userContext
	};
    }

    public override void viewWillAppear() {
	base.viewWillAppear();
	
	var getViewContext = getContext<edit_design_context>();

	view.controller.editStart(getViewContext.beamDesign, getViewContext.externalFile);
    }
}

class StandaloneDesignViewActivity : DesignViewActivity {
    public override void initView() {
	base.initView();
	
	// Open a reusable beam analysis for editing
	var bab = 
	    DesignFileLoadClient.maybeLoadAllDesigns(userContext)
	    .map(a => DesignFileLoadClient.maybeLoadBeamDesign(userContext, ("beam-analysis", a.Item1)))
	    .filter(a => (a as BeamAnalysisFile)?.isReusable ?? false)
	    .FirstOrDefault();
	
	// If no reusable analysis loads, a new one is created and saved, so editing always has a
	// design id.
	if(bab is null) {
	    bab = DesignFileClient.saveNewBeamAnalyisisFile(DesignFileClient.createRandomTemplate(), userContext);
	}

	var context = new edit_design_context {
	    beamDesign = ("beam-analysis", bab.id)
	};
	
	setContext(context);
	
	view.controller.editStart(context.beamDesign, context.externalFile);
    }
}

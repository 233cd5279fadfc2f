namespace ixsavo.view.results;

using System;
using ixtaro.pretext;
using jalrofen.utils;
using jalrofen.drawing;
using jalrofen.view;
using jalrofen.app;
using jalrofen.config;
using beamer.model.appdata;
using beamer.model.result;
using ixtaro.numerics;
using beamer.model.study;
using ixtaro.enums;
using ixtaro.units;
using ixtaro.strings;
using ixtaro.colors;
using ixsavo.model.appdata;
using ixsavo.results;
using ixsavo.results.crosssection;
using ixsavo.version;
using jalrofen.core.config;
using ixsavo.results.units;
using ixsavo.model.solver;
using ixsavo.model.design;
using ixsavo.view.design.notification;
using ixsavo.view.design.plot;
using jalrofen.geometry.lines;
using ixsavo.view.design.plot.ruler;
using ixsavo.model.equations;
using jalrofen.plot;
using jalrofen.core.code;
using jalrofen.system;
using jalrofen.util.coordinates;
using ixsavo.view.min.plot;
using ixsavo.model.plots;
using ixsavo.model.limits;
using ixsavo.limitchecks;
using ixsavo.results.limitchecks;
using ixsavo.model.design.ports.stressgrid;
using ixsavo.view.design.toolbar;
using ixsavo.view.design.bitmap;
using ixsavo.view.design.menu;
using jalrofen.core.model.serialization;
using jalrofen.core.model;
using jalrofen.geometry;
using jalrofen.core.markup;
using jalrofen.core.identifer;
using jalrofen.nativestub;
using ixsavo.view.buffer;
using ixsavo.results.context;
using ixsavo.results.snapshot;
using ixsavo.view.report.dialog;
using ixsavo.results.snapshot.partials;
using ixsavo.view.diagrams;
using frame.results;
using ixsavo.model.solver.fourier;
using ixsavo.view.design.controller;
using ixsavo.view.client;
using ixsavo.results.cli;
using jalrofen.sdkresources;
using ixsavo.results.report.pretext;
using jalrofen.utils.stopwatch;
using jalrofen.sound;
using jalrofen.apps.nls;
using ixsavo.view.material;
using ixsavo.view.app;
using jalrofen.view.identifiers;
using ixsavo.view.report.viewer;
using jalrofen.io;
using jalrofen.view.layouts.boxlayout;
using ixsavo.model.report;
using ixtaro.constants;
using ixtaro.structural.bitmap;
using ixtaro.markup;
using ixtaro.structural.profiles.cold_formed;
using materials.model.@enum;
using materials.icons;
using frame.model.@enum;
using ixtaro.structural;
using materials.model.timber;
using ixtaro.results.framework;
using ixtaro.results.framework.notation;
using ixtaro.algorithms.functions;
using ixtaro.results.framework.units;
using ixtaro.results.framework.model;
using jalrofen.app.resources;
using ixsavo.view.updates;
using ixtaro.results.framework.slides;
using frame.model.folder;
using jalrofen.ipc;
using ixsavo.nativestub;
using ixsavo.view.plus;
using frame.model.@file;
using ixsavo.nativestub.sharing;
using ixsavo.view.settings.folder;
using ixsavo.results.context.ui;
using frame.controller.folder;
using ixsavo.camera;
using ixsavo.results.context.ui.folder;
using ixsavo.tutorial;
using ixsavo.view.frame.folder;
using ixsavo.camera.cli.folder;
using ixsavo.view.design.elements.diagrams;
using ixsavo.results.support;
using ixsavo.view.design.resultspanel;
using ixsavo.support;
using ixsavo.view.support;
using ixsavo.view.settings;
using ixsavo.model.general.load_case;
using ixsavo.model.support_conditions.boundary_conditions;
using ixsavo.view.design.inspector;
using ixsavo.view.design.inspector.panel;
using jalrofen.view.layout;
using ixsavo.view.design.numpad;
using ixtaro.structural.channel;
using frame.nativestub;
using beamer.model.set;
using frame.view.camera;
using ixsavo.view.camera;
using jalrofen.view.layout.flow;
using ixsavo.camera.cli;
using ixsavo.view.crosssections.library;
using jalrofen.view.layout.vbox;
using ixsavo.view.colors;
using ixsavo.model.limitchecks;
using brush.model.simplify;
using adjustments.model;
using adjustments.model.algorithms;
using beamer.model.set.@params;
using beamer.model.set.@params.binding;
using ixsavo.tutorial.declarative.schema;
using ixsavo.view.crosssections.browse;
using ixtaro.precision;
using ixsavo.view.tutorial.emulations;
using ixsavo.view.report.toggletree;
using ixsavo.tutorial.declarative;
using ixsavo.view.checks;
using jalrofen.core;
using jalrofen.core.io;
using ixsavo.view.calculation;
using ixsavo.view.tutorial.emulations.interaction;
using ixtaro.results.framework.fields;
using ixsavo.view.tutorial.emulations.interaction.types;
using ixsavo.view.tutorial.emulations.interaction.gesture;
using ixsavo.view.tutorial.emulations.interaction.gestures.builder;
using ixsavo.view.crosssections.details;
using ixsavo.model.shapes;
using brush.model.key;
using brush.builder.command;
using ixsavo.trace;
using regionize.render;
using jalrofen.view.gestures;
using jalrofen.view.framework;
using frame.library.@calculation;
using ixsavo.view.design.elements.diagrams.minmax;
using ixsavo.view.min.pref;
using ixsavo.min.guest;
using jalrofen.apps.ui.jalrofen.view.gestures;
using ixsavo.model.solver.parameters;
using ixsavo.view.design.equations;
using jalrofen.config.ui.core.model;
using ixtaro.statics.calculation;
using ixsavo.view.tutorial;
using beamer.rm.model.wisdom.data;
using brush.model.key.parse;
using ixsavo.tutorial.declarative.gestures;
using ixsavo.view.tutorial.emulations.ui;
using ixsavo.view.tutorial.command;
using brush.gestures;
using jalrofen.view.animation;
using brush.model.wisdom.data;
using materials.model;
using beamer.model;
using ixtaro.structural.sections;
using jalrofen.core.ui;
using beamer.results.cli;
using ixsavo.results.signature;
using brush.gestures.builder;
using brush.emulate.ui;
using ixsavo.rm.model.license.entitlements;
using ixsavo.rm.model.license.abilities;
using ixsavo.rm.model.license.session;
using ixsavo.rm.sdk.folder;
using ixsavo.rm.sdk;
using jalrofen.util;
using jalrofen.animation;
using jalrofen.version;
using jalrofen.utils.config;
using jalrofen.pooledmemory;
using ixsavo.license;
using ixsavo.license.central.service;

internal struct results_activity_context
{
    public String viewName { get; set; }
    public String collection { get; set; }
    public String designId { get; set; }
    public String revisionId { get; set; }
    public (String, String, String)? frameHandle { get; set; }
}

internal class ResultsActivity : PortableController<ResultsActivityView>
{
    private BeamDesignViewController designViewController;

    public override void create()
    {
        base.create();
        designViewController = new BeamDesignViewController(supportsSaving: true, supportsToggleMode: true, userContext: null, isMinForGuest: null, isDeckAsset: true)
        {
            userContext = this.userContext,
        };
        var initialTheme = IxsavoPresentation.Current.lightThemeAlpha;
        this.view = new ResultsActivityView()
        {
            controller = designViewController,
            backgroundColor = initialTheme.solidBackground,
        };
    }
    public override void initView()
    {
        base.initView();
        var context = this.maybeGetContext<results_activity_context>().Value;
        this.view.displayPage(context.viewName, animate: true);
    }
    public override void onUpdateViewModel()
    {
        base.onUpdateViewModel();
        var context = this.maybeGetContext<results_activity_context>().Value;
        designViewController.viewRevisionStart(context.collection, context.designId, context.revisionId, context.frameHandle);

        designViewController.copyModelSettingsToControllers();
        var length_units = designViewController.userUnits["length"];
        designViewController.verticalRulerModel = new RulerPseudoModel() { position = new value_with_units(0, length_units), rightSideDisplayUnits = length_units };
    }

    public override void wireEvents()
    {
        this.view.onGoBack = backButtonPressed;

        designViewController.propagateToEquations.fireImmediate();
        designViewController.propagateToResultsPanel.fireImmediate();
        designViewController.updateRulerInResultsPanel.fireImmediate();
        designViewController.updateVerticalDiagramsInResultsPanel.fireImmediate();
        designViewController.propagateVerticalDiagramRulerToResultsPanel.fireImmediate();

        designViewController.propagateToEquations.callback = this.view.receivePropsUpdate;
        designViewController.propagateToResultsPanel.callback = this.view.receivePropsUpdate;
        designViewController.updateRulerInResultsPanel.callback = this.view.receivePropsUpdate;
        designViewController.updateVerticalDiagramsInResultsPanel.callback = this.view.receivePropsUpdate;
        designViewController.propagateVerticalDiagramRulerToResultsPanel.callback = this.view.receivePropsUpdate;

        base.wireEvents();
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        this.view.onGoBack = null;
        designViewController.propagateToEquations.callback = null;
        designViewController.propagateToResultsPanel.callback = null;
        designViewController.updateRulerInResultsPanel.callback = null;
    }

    public override bool onKeyInput(string? characters, SpecialKey? specialKey)
    {
        return view.onKeyInput(characters, specialKey);
    }
}

internal class ResultsActivityView : ResultsPanel
{
    HookableNumpadView numpad;

    public override void create()
    {
        base.create();

        numpad = new HookableNumpadView()
        {
            hidden = true,
        };

        this.addSubviews(numpad);
    }

    public override void wireEvents()
    {
        base.wireEvents();
        this.controller.inputFocusController.numpad = this.numpad;
        this.controller.inputFocusController.updateNumpadLayout = handleNumpadLayoutRequest;
        this.controller.inputFocusController.requestViewsToClearInteraction = this.triggerClearInteractionConditionally;
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        this.controller.inputFocusController.numpad = null!;
        this.controller.inputFocusController.updateNumpadLayout = null;
        this.controller.inputFocusController.requestViewsToClearInteraction = null;
    }

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();

        rectangle all_bounds = this.frame.OfSameSize();
        NumpadLayout.layoutNumpad(this.numpad, all_bounds, this.controller.inputFocusController.isNumpadMode, BeamDesignViewController.isHorizontalPhoneWithRightEdgeNumpad);

        var selectedPage = this.selectedPage;
        if (this.controller.inputFocusController.isNumpadMode && selectedPage != null)
        {
            var existingBounds = selectedPage.frame;
            selectedPage.frame = new rectangle(X: existingBounds.X, Y: existingBounds.Y, width: existingBounds.Width, height: existingBounds.Height - this.numpad.frame.Height);
        }
    }

    private void handleNumpadLayoutRequest()
    {
        // Suppress animation on Android because Android's animation engine doesn't match ours.
        if (Platform.Current.Device.platform == DevicePlatform.Android || Platform.Current.Device.platform == DevicePlatform.Desktop)
        {
            relayout();
        }
        else
        {
            Promise.Nothing.animateUIView(LayoutSubviews).executeAsync();
        }
    }

    public override void onClearPortableFocus(FocusableView sender)
    {
        this.triggerClearInteractionConditionally(sender);
        this.controller.inputFocusController.clearPortableFocus(sender);
    }

    public bool onKeyInput(string? characters, SpecialKey? specialKey)
    {
        return this.controller.handleKeypress(characters, specialKey);
    }
}

namespace ixsavo.view.material;

using System;
using System.Linq;
using beamer.model.material;
using beamer.model.set;
using brush.b2d;
using frame.model.file;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.utils;
using ixsavo.model.design;
using ixsavo.model.limitchecks;
using ixsavo.model.material;
using ixsavo.model.plots.progressive;
using ixsavo.support.instrumentation;
using ixsavo.view.app;
using ixsavo.view.calculation;
using ixsavo.view.client;
using ixsavo.view.client.dao;
using ixsavo.view.crosssections.library;
using ixsavo.view.design.controller;
using ixsavo.view.design.plot.renderers;
using ixsavo.view.frame.client;
using jalrofen.view;
using jalrofen.util.colors;
using jalrofen.util.collections;
using materials.model;
using materials.model.catalog;
using ixsavo.view.design.toolbar;
using materials.model.file;
using ixsavo.support;
using materials.model.@enum;
using materials.icons;
using ixsavo.view.updates;
using jalrofen.input;
using jalrofen.app;
using jalrofen.core.db.files;
using jalrofen.util;
using ixtaro.structural;
using ixtaro.structural.material;
using beamer.model.material.resources;
using ixtaro.strings.localization;
using ixtaro.units.spelling;
using beamer.model;
using ixtaro.colors;
using materials.model.timber;
using jalrofen.config;
using ixtaro.numerics;
using ixsavo.model.limits;
using beamer.model.appdata;
using ixtaro.strings;
using ixsavo.model.solver;
using ixsavo.view.report.window;
using jalrofen.view.transitions;
using ixsavo.tutorial;
using ixsavo.view.design.inspector.panel;
using ixsavo.view.buffer;
using ixsavo.model.support_conditions.profiles;
using ixsavo.results.crosssection;
using ixsavo.results.crosssection.calculation;
using ixsavo.model.solver.fourier;
using ixsavo.model.ipc;
using jalrofen.exception;
using jalrofen.util.bindable;
using jalrofen.ipc;
using beamer.model.report.cli;
using ixsavo.results.context;
using ixsavo.results.limitchecks;
using ixsavo.view.design.resultspanel;
using frame.model.model;
using ixsavo.view.frame.model;
using jalrofen.geometry;
using ixsavo.view.design.menu;
using jalrofen.view.framework;
using jalrofen.drawing.styling;
using ixsavo.results.detail;
using ixtaro.structural.profiles.channel;
using ixsavo.model.solver.algorithms;
using ixtaro.structural.profiles.ishape;
using ixtaro.structural.profiles.inverted_tee;
using ixtaro.structural.profiles.layered;
using ixtaro.structural.profiles.point_cloud;
using ixtaro.structural.profiles.section_cloud;
using ixtaro.structural.profiles.simple_wood_section;
using frame.library.@import.ast.node.statement.markup;
using frame.library.@import.file;
using ixtaro.algorithms.functions;
using materials.model.catalog.ibc;
using jalrofen.nativestub;
using ixsavo.view.material.ast;
using materials.model.ast.parser;
using ixtaro.strings.localization.db;
using materials.model.scripting.ast;
using materials.model.scripting.script.eval;
using ixsavo.view.results;
using ixsavo.view.support;
using materials.model.declarative.index;
using beamer.model.material.localization;
using automata_grid.model;
using automata_grid.model.folder;
using jalrofen.sdk.exception;
using jalrofen.animation.curves;
using ixtaro.enums;
using ixtaro.precision;
using beamer.model.solver;
using ixsavo.model.shapes;
using brush.definition;
using ixtaro.structural.bitmap.point;
using beamer.model.appdata.grid;
using ixsavo.model.solver.parameters;
using brush.definition.folder;
using jalrofen.geometry.day;
using ixtaro.structural.bitmap.converter.channel;
using brush.model;
using ixtaro.structural.bitmap.converter.channel.generic;
using brush.model.operation;
using frame.model.@file;
using ixsavo.view.design.expando;
using brush.model.folder;
using brush.builder;
using ixtaro.structural.bitmap.converter;
using brush.definition.model_reader.symbol_reader;
using beamer.model.solver.state;
using brush.model.operation.shears;
using brush.model.operation.coincidence;
using brush.model.operation.section;
using brush.model.operation.layer;
using brush.model.operation.amplitude;
using brush.model.operation.boundary;
using brush.model.key.proxy;
using frame.model;
using brush.model.command;
using brush.model.key.excavation;
using brush.definition.resource;
using jalrofen.exception.arguments;
using ixsavo.trace;
using jalrofen.view.gestures;
using brush.model.image;
using ixsavo.view.settings;
using frame.model.support;
using frame.model.script.ast;
using frame.model.stability;
using frame.model.loads;
using beamer.model.properties;
using beamer.model.inspection.generic;
using beamer.model.wisdom.data;
using adjustments.model.transform;
using wisdom_graphs.model.wisdom.graph;
using adjustments.model.transform.parameters;
using jalrofen.apps.ui.jalrofen.view.gestures;
using brush.emulate.ui.explorer;
using ixsavo.view.plus;
using ixtaro.appdata.issue;
using jalrofen.io;
using ixsavo.model.diagnostic;
using ixtaro.results.framework.fields;
using jalrofen.builder;
using ixsavo.view.design.horizontalruler;
using ixsavo.results.calculation;
using jalrofen.rpc;
using ixsavo.model.results;
using ixsavo.nativestub;
using ixsavo.tutorial.declarative.execution;
using ixsavo.view.tutorial.emulations.ui;
using ixsavo.view.design.equations;
using ixsavo.view.tutorial.command;
using ixsavo.tutorial.declarative;
using ixsavo.model.style;
using ixsavo.results.calculation.parameters;
using ixsavo.report2.model.ast;
using ixsavo.report2.model;
using ixsavo.report2.runtime;

internal struct material_activity_context
{
    public (String, String, String)? frameId { get; set; }
    public (String, String) designId { get; set; }
    public String materialId { get; set; }
    public Boolean isPalette { get; set; }
}

internal class MaterialActivity : PortableController<MaterialActivityView>
{
    public override void create()
    {
        base.create();
        var context = this.getContext<material_activity_context>();

        this.view = new MaterialActivityView()
        {
            context = context,
            userContext = this.userContext,
            focusContext = new FocusContext("material-library-focus-context"),
            backgroundColor = IxsavoPresentation.Current.applicationPanelBackground,
            headerBackgroundColor = IxsavoPresentation.Current.applicationPanelBackground.modulateAlpha(0.9),
            isFrameBeam = context.frameId != null,
            controller = new MaterialLibraryController()
            {
                isPalette = context.isPalette,
            },
        };
    }

    public override void viewWillAppear()
    {
        base.viewWillAppear();

        var context = this.getContext<material_activity_context>();
        var loaded_design = FrameDesignLoadClientProxy.maybeLoadBeamAndFrame(this.userContext, context.designId, null, context.frameId);
        Conditions.assert.notNull(loaded_design, "Expected not null");
        var (design, section, frame) = loaded_design.Value;

        view.controller.file = ((BeamAnalysisModel)design, section, frame);
        view.materialListView.updateView(refreshMaterials: false);
        view.receiveProps(context.designId, context.materialId);
        view.initializeView();
    }

    public override void initView()
    {
        base.initView();
        this.view.focusContext.enter();
    }

    public override void wireEvents()
    {
        base.wireEvents();
        view.onMaterialSelected = material =>
        {
            this.view.nativeView?.performHapticFeedback(HapticFeedback.soft);
            onMaterialSelected(material);
            UserStory.libraryMaterialSelected(userContext, material);
            pop(null);
        };
        view.onBack = backButtonPressed;
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        view.onMaterialSelected = null!;
        view.onBack = null!;
    }

    private void onMaterialSelected(material_list_view_row info)
    {
        var context = this.getContext<material_activity_context>();
        if (context.isPalette == false)
        {
            if (context.frameId != null)
            {
                frame.view.client.FrameDesignEditClient.setMaterial(this.userContext, context.frameId.Value, context.designId, info.record);
                return;
            }
        }
        DesignFileEditClient.setMaterial(this.userContext, context.designId, info.record);
    }
}

internal class MaterialActivityView : MaterialLibraryView
{
    public Action onBack { get; set; } = null!;

    public color headerBackgroundColor { get; set; }

    public override void style()
    {
        base.style();

        this.materialListView.headerBackgroundColor = this.headerBackgroundColor;
    }

    public override void wireEvents()
    {
        base.wireEvents();
        this.toolbar.onGoBack = () => onBack();
        this.toolbar.settingsButton.Action = _ =>
        {
            var settingsParams = new document_settings_context()
            {
                documentHandle = this.context.designId
            };
            UIFrameworkUtils.leaveToController<ixsavo.view.settings.DeflectionSettingsActivity>(
                settingsParams,
                this.focusContext
            );
        };
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        this.toolbar.onGoBack = null!;
        this.toolbar.settingsButton.Action = null!;
    }
}

internal class MaterialCell : PortableCellView
{
    private color unselectedBackground;
    internal volatile String? id = null;
    private check_percentages? scores = null;
    private Boolean? isBold;

    public override void create()
    {
        base.create();
        this.AdjustsFontSizeToFitWidth = true;
        nativeView.separatorInset = new Padding()
        {
            left = Presentation.Current.Margin,
            right = Presentation.Current.RowHeight,
        };
    }

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();
        this.padding = new Padding() { left = ScoreIndicatorRender.barWidth };
    }

    public override void paint(IGraphics g)
    {
        base.paint(g);
        var mask = this.frame.OfSameSize();
        ScoreIndicatorRender.renderHeatMap(g, mask, this.scores);
    }

    public void receiveProps(
        string? id,
        string label,
        bool _isSelected,
        Boolean? isADefault)
    {
        if (this.id != id)
        {
            this.id = null;
            this.DetailText = "...";
            this.isSelected = false;
            scores = null;
            unselectedBackground = default;
            this.isBold = false;
        }
        this.id = id;
        this.Text = label;
        this.isSelected = _isSelected;
        this.isBold = isADefault;
        this.style();
    }

    public void receiveProps(
        material_model model,
        material_strength_lookup strength,
        check_percentages scores,
        LightweightUserUnitsFacade userUnits,
        number_display_formatting notation)
    {
        if (App.Current.isPlus)
        {
            this.scores = scores;
        }
        var formatted_elastic_strength = DisplayUtils.valueInPreferredUnits(model.elasticModulus, "elastic_modulus", userUnits, notation);
        var _ultimateStrengthTension = strength.ultimateStrengthTension switch
        {
            { } value => DisplayUtils.valueInPreferredUnits(value.Item1, "pressure", userUnits, notation),
            _ => null
        };
        var _ultimateStrengthCompression = strength.ultimateStrengthCompression switch
        {
            { } value => DisplayUtils.valueInPreferredUnits(value, "pressure", userUnits, notation),
            _ => null
        };
        var formatted_ultimate_strength = _ultimateStrengthTension != null || _ultimateStrengthCompression != null ?
            string.Join("/", new[] { _ultimateStrengthTension, _ultimateStrengthCompression }.notNull().distinct()) : null;
        var formatted_yield_strength = model.yieldStrength
            .map2(a => DisplayUtils.valueInPreferredUnits(a, "pressure", userUnits, notation))
            .SingleOrDefault();
        var formatted_bending_strength = model.bendingStrength.
            map2(a => DisplayUtils.valueInPreferredUnits(a, "pressure", userUnits, notation))
            .SingleOrDefault();
        var formatted_negative_bending_strength = model.negativeBendingStrength.
            map2(a => DisplayUtils.valueInPreferredUnits(a, "pressure", userUnits, notation))
            .SingleOrDefault();
        var is_wood = model.renderHint == "wood";
        var is_glulam = model.renderHint == "glulam";
        var is_steel = model.renderHint == "steel";
        var is_other = is_wood == false && is_glulam == false && is_steel == false;
        this.DetailText = string.Join(", ", new[] { is_wood || is_other ? formatted_elastic_strength : null, is_glulam ? formatted_bending_strength : null, is_glulam ? formatted_negative_bending_strength : null, is_steel ? formatted_yield_strength : null, is_steel ? formatted_ultimate_strength : null }.notNull());
        this.invalidate();
    }

    public override void setSelected(bool value)
    {
        base.setSelected(value);
        this.style();
    }

    public override void setHover(bool value)
    {
        base.setHover(value);
        this.style();
    }

    public override void style()
    {
        var theme = IxsavoPresentation.Current.lightThemeAlpha;
        var stylesheet = this.isSelected ? theme.selected : isBold == false ? theme.subtle : theme.none;
        TextColor = stylesheet.foreground;
        this.Font = isBold == true ? Presentation.Current.MediumFontBold : Presentation.Current.MediumFont;
        this.DetailTextColor = this.isSelected ? theme.selected.foreground : theme.subtle.foreground;

        this.backgroundColor = !this.isHover ?
            (!this.isSelected ? this.unselectedBackground : (theme.selected.background ?? colors.Transparent)) :
            (!this.isSelected ? (theme.highlighted.background ?? colors.Transparent) : (theme.selectedHighlighted.background ?? colors.Transparent));
    }
}

internal class MaterialLibraryController
{
    public BeamDesignViewController? controller { get; set; }
    public (BeamAnalysisModel design, PersistedCrossSectionModel? section, FrameViewModel frame) file { get; set; }
    public Boolean isPalette { get; set; }

    public BeamAnalysisFile getDesign()
    {
        return (BeamAnalysisFile)(this.controller?.model.design ?? this.file.design);
    }

    public FrameViewModel? maybeGetFrame()
    {
        return this.controller?.model.frame ?? this.file.frame;
    }

    private PersistedCrossSectionModel? maybeGetSection()
    {
        return this.controller?.model.maybeCrossSectionModel ?? this.file.section;
    }

    public (material_model model, material_strength_lookup lookup, check_percentages percentages) evaluateMaterial(material_db_record record)
    {
        var design = getDesign();
        var maybeFrame = maybeGetFrame();
        var section = maybeGetSection();
        (LightweightUserUnitsFacade userUnits, number_display_formatting notation) = getFormat(design, maybeFrame);
        var (model, lookup, percentages) = CalculationClient.evaluateMaterial(
            session: design,
            crossSection: section,
            record: record,
            userUnits: userUnits,
            frame: maybeFrame,
            applyMinimumStrain: isPalette == false);
        return (model, lookup, percentages);
    }

    public static (LightweightUserUnitsFacade userUnits, number_display_formatting notation) getFormat(BeamAnalysisFile? design, FrameViewModel? maybeFrame)
    {
        var formatting = maybeFrame?.frame.format ?? design?.format;
        return FormatModelController.readFormatting(formatting.Value);
    }
}

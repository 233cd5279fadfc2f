/*
 * Runs the material library screen. The activity reads its navigation context, loads the beam
 * design (and the frame, when one is named) and hands them to the library view, whose cells show
 * each material's key strengths and an optional check-score heat map. Picking a row writes the
 * material back to the frame or the design, records the choice and pops the screen.
 * MaterialLibraryController evaluates materials against an attached design controller when there
 * is one, and otherwise against the loaded file tuple, so that tuple must be set before the list
 * is updated. Formatting follows the frame's settings ahead of the design's.
 */
namespace ixsavo.view.material;

using System;
using System.Linq;
using beamer.model.material;
using frame.model.file;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.utils;
using ixsavo.model.design;
using ixsavo.model.limitchecks;
using ixsavo.model.material;
using ixsavo.view.app;
using ixsavo.view.client;
using ixsavo.view.client.dao;
using ixsavo.view.crosssections.library;
using ixsavo.view.design.controller;
using jalrofen.view;
using jalrofen.util.collections;
using jalrofen.app;
using jalrofen.util;
using beamer.model;
using jalrofen.config;
using ixtaro.numerics;
using ixtaro.strings;
using ixsavo.model.solver;
using ixsavo.view.design.resultspanel;
using ixsavo.view.results;
using frame.model.@file;
using frame.model;
using ixsavo.view.settings;
using ixsavo.view.design.equations;

/// <summary>
/// Navigation arguments for the material screen. A non-null frameId marks a beam inside a frame,
/// which sets the view's frame-beam mode and decides where a chosen material is written.
/// </summary>
internal struct material_activity_context
{
    public (String, String, String)? frameId { get; set; }
    public (String, String) designId { get; set; }
    public String materialId { get; set; }
    public Boolean isPalette { get; set; }
}

internal class MaterialActivity : PortableController<MaterialActivityView>
{
    /// <summary>
    /// Builds the view once and copies the context values into it: the header uses the panel
    /// background at 90% alpha, and isFrameBeam is fixed by whether a frameId was supplied.
    /// </summary>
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

    /// <summary>
    /// Reloads the design each time the screen appears. The loaded tuple is stored on the library
    /// controller before the list update and props, because material evaluation falls back to that
    /// tuple when no design controller is attached. A null load fails the assertion and does not
    /// continue.
    /// </summary>
    public override void viewWillAppear()
    {
        base.viewWillAppear();

        var context = this.getContext<material_activity_context>();
        var loaded_design = FrameDesignLoadClientProxy.maybeLoadBeamAndFrame(this.userContext, context.designId, null, context.frameId);
        Conditions.assert.notNull(loaded_design, "Expected not null");
        var (design, section, frame) = loaded_design.Value;

        view.controller.file = ((BeamAnalysisModel)design, section, frame);
        view.materialListView.updateView(false);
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
        // On selection the steps run in this order: haptic tick, write the material, log the user
        // story, then pop with a null result.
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
        // Handlers are cleared so the view stops calling into this controller once it is unwired.
        view.onMaterialSelected = null!;
        view.onBack = null!;
    }

    /// <summary>
    /// Routes the write. Only a non-palette selection that has a frameId goes to the frame edit
    /// client. A palette selection, or any selection without a frame, goes to the design edit
    /// client. For example, isPalette true with a frameId still writes to the design.
    /// </summary>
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

        // Forwards the colour assigned at creation to the list view each time the view is
        // restyled.
        this.materialListView.headerBackgroundColor = this.headerBackgroundColor;
    }

    public override void wireEvents()
    {
        base.wireEvents();
        this.toolbar.onGoBack = () => onBack();
        // Opens the deflection settings screen for this design, passing the design handle and this
        // view's focus context to the navigation call.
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

/// <summary>
/// Row for one material. The first receiveProps sets identity, label, selection and boldness; the
/// second fills the detail text and scores once the material has been evaluated. The scores feed
/// the heat map that paint draws.
/// </summary>
internal class MaterialCell : PortableCellView
{
    private color unselectedBackground;
    /// <summary>
    /// Compared in receiveProps to tell when the cell has been given a different material.
    /// </summary>
    internal volatile String? id = null;
    private check_percentages? scores = null;
    /// <summary>
    /// Three states: true selects the bold font, false the subtle colours, and null the plain
    /// style.
    /// </summary>
    private Boolean? isBold;

    public override void create()
    {
        base.create();
        this.AdjustsFontSizeToFitWidth = true;
        // The separator starts at the margin and stops one row height short of the right edge.
        nativeView.separatorInset = new Padding()
        {
            left = Presentation.Current.Margin,
            right = Presentation.Current.RowHeight,
        };
    }

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();
        // Leaves a left padding equal to the score bar width, so the text does not overlap the
        // indicator.
        this.padding = new Padding() { left = ScoreIndicatorRender.barWidth };
    }

    public override void paint(IGraphics g)
    {
        base.paint(g);
        var mask = this.frame.OfSameSize();
        // Scores may be null here, either after a reset or whenever the app is not Plus.
        ScoreIndicatorRender.renderHeatMap(g, mask, this.scores);
    }

    /// <summary>
    /// When the id changes, detail, selection, scores, background and boldness are cleared first,
    /// so the previous material's values do not show. The detail reads "..." until the second
    /// receiveProps supplies it. An unchanged id keeps the existing detail and scores.
    /// </summary>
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

    /// <summary>
    /// Builds the detail line according to the render hint. Wood and any unrecognised hint show the
    /// elastic modulus, glulam shows bending and negative bending strength, and steel shows yield
    /// and ultimate strength. Missing values are dropped and the rest are joined with ", ".
    /// </summary>
    public void receiveProps(
        material_model model,
        material_strength_lookup strength,
        check_percentages scores,
        LightweightUserUnitsFacade userUnits,
        number_display_formatting notation)
    {
        // Scores are stored only in the Plus app. Otherwise the field keeps its prior value, which
        // is null after a reset.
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
        // Tension and compression are joined with "/" after duplicates are removed. Two identical
        // formatted strings "A" collapse to "A", while "A" and "B" give "A/B". The result is null
        // when both are missing.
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
        // Requests a repaint so the new detail and scores are drawn.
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
        // Selection decides the foreground first. Otherwise isBold false gives subtle text, and
        // true or null give the default style.
        var stylesheet = this.isSelected ? theme.selected : isBold == false ? theme.subtle : theme.none;
        TextColor = stylesheet.foreground;
        this.Font = isBold == true ? Presentation.Current.MediumFontBold : Presentation.Current.MediumFont;
        this.DetailTextColor = this.isSelected ? theme.selected.foreground : theme.subtle.foreground;

        // Four background cases: a plain cell uses the stored unselected background, while
        // selected, hovered and selected-hovered cells use theme colours, falling back to
        // transparent when the theme has none.
        this.backgroundColor = !this.isHover ?
            (!this.isSelected ? this.unselectedBackground : (theme.selected.background ?? colors.Transparent)) :
            (!this.isSelected ? (theme.highlighted.background ?? colors.Transparent) : (theme.selectedHighlighted.background ?? colors.Transparent));
    }
}

/// <summary>
/// Supplies the design, frame and section for material evaluation. It prefers the attached design
/// controller's live model and falls back to the file tuple set by the activity.
/// </summary>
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

    /// <summary>
    /// Evaluates one database record against the current design, section and frame in the design's
    /// display units. The minimum strain rule applies except in palette mode.
    /// </summary>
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

    /// <summary>
    /// Frame formatting takes precedence over the design's. At least one of them must supply a
    /// format, because .Value is read unconditionally and throws on an empty nullable.
    /// </summary>
    public static (LightweightUserUnitsFacade userUnits, number_display_formatting notation) getFormat(BeamAnalysisFile? design, FrameViewModel? maybeFrame)
    {
        var formatting = maybeFrame?.frame.format ?? design?.format;
        return FormatModelController.readFormatting(formatting.Value);
    }
}

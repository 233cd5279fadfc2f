/*
 * Edits one beam load inside a list cell through five numeric inputs (two positions, two
 * magnitudes and an angle). The inputs are built once and then rebound to each model that
 * applyModel receives. For a LoadModel only the first position and magnitude are shown, and the
 * angle is shown only for force loads; a LoadModelEx shows all four inputs. Each input reads its
 * value through an onReadValue closure and writes back through onValueChanged, which updates the
 * model and notifies the controller. create must run before wireEvents, applyModel and layout,
 * because they all use the inputs it builds.
 */
namespace ixsavo.view.design.loadlist;

using System;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.view;
using ixtaro.numerics;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.view.app;
using ixsavo.view.beam.controller.edit;
using ixsavo.view.beam.labelicon;
using ixsavo.view.design.numpad;
using ixsavo.view.numpad;

class LoadCellView : BaseCellView
{
    /// <summary>
    /// When false, categoryDropdown stays null: create never builds it, the null is filtered out of
    /// the subviews, and layout and applyModel skip every dropdown step.
    /// </summary>
    static bool enableLoadGroups = false;
    /// <summary>
    /// Static initializer, so it is computed once from the row height when the type is first used;
    /// with RowHeight 40 it is Math.Round(28.0) = 28.
    /// </summary>
    static double ctrlHeight = Math.Round(0.7 * jalrofen.app.Presentation.Current.RowHeight);

    /// <summary>
    /// Category keys offered by the dropdown; each key becomes an option whose two parts are both
    /// the key itself.
    /// </summary>
    readonly string[] availableCategories =
    [
        "structural_self_weight",
        "non_structural_self_weight",
        "category_a",
        "category_b",
        "category_c",
        "category_d",
        "category_e",
        "category_f",
        "category_g",
        "category_h",
        "snow_higher_than_1000",
        "snow_lower_than_1000",
        "wind",
        "temperature_non_fire"];

    private ValueWithUnitsInputView position1;
    private ValueWithUnitsInputView position2;
    private ValueWithUnitsInputView angle;
    private ValueWithUnitsInputView magnitude1;
    private ValueWithUnitsInputView magnitude2;
    private Dropdown categoryDropdown;

    /// <summary>
    /// Read on every access, so position limits follow the current beam length.
    /// </summary>
    private BeamAnalysisModel beamModel => controller.model.design;

    /// <summary>
    /// An explicit _baseStyle wins; otherwise the input gets the read-only style if either it or
    /// the whole cell is read-only.
    /// </summary>
    private void applyInputStyle(ValueWithUnitsInputView input, jalrofen.config.stylesheet? _baseStyle = null)
    {
        input.style = _baseStyle ?? (input.isReadOnly || isReadOnly ? readOnlyStyle : editableStyle);
        input.subtleStyle = default(jalrofen.config.stylesheet).with(theme.subtle);
    }

    private jalrofen.config.stylesheet editableStyle => IxsavoPresentation.editableLabelStyle;
    private jalrofen.config.stylesheet readOnlyStyle => IxsavoPresentation.readOnlyLabelStyle;

    /// <summary>
    /// Minimum cell height is one full row, one control-height row and a margin; with RowHeight 40
    /// and Margin 8 that is 40 + 28 + 8 = 76.
    /// </summary>
    private static double slimRowHeight => jalrofen.app.Presentation.Current.RowHeight + ctrlHeight + jalrofen.app.Presentation.Current.Margin;

    /// <summary>
    /// The cell counts as focused while the numpad adapter of any position or magnitude input is
    /// hooked.
    /// </summary>
    public override bool hasFocus =>
        position1.adapter.isHooked ||
        position2.adapter.isHooked ||
        magnitude1.adapter.isHooked ||
        magnitude2.adapter.isHooked;

    /// <summary>
    /// Controls both the angle input's visibility and its layout weight.
    /// </summary>
    private bool isAngleInputEnabled => jalrofen.app.App.Current.isPlus;

    public override void create()
    {
        base.create();

        // Every input shares the focus controller and persist callback; the read and write
        // closures are attached later, in applyModel.
        position1 = new()
        {
            numpadController = controller.inputFocusController,
            onPersist = controller.viewModelController.persist,
        };

        position2 = new()
        {
            numpadController = controller.inputFocusController,
            onPersist = controller.viewModelController.persist,
        };

        // The angle and both magnitudes can flip sign, while the positions are bounded below by
        // zero in applyModel.
        angle = new()
        {
            numpadController = controller.inputFocusController,
            onPersist = controller.viewModelController.persist,
            enableFlipSignButton = true,
        };

        magnitude1 = new()
        {
            numpadController = controller.inputFocusController,
            onPersist = controller.viewModelController.persist,
            enableFlipSignButton = true,
        };

        magnitude2 = new()
        {
            numpadController = controller.inputFocusController,
            onPersist = controller.viewModelController.persist,
            enableFlipSignButton = true,
        };

        if (enableLoadGroups)
        {
            categoryDropdown = new()
            {
                options = availableCategories
                    .map(a => (a.ToString(), a.ToString()))
                    .toArray(),
            };
        }

        // notNull removes categoryDropdown when load groups are disabled.
        addSubviews(new IPortableView[]
        {
                position1,
                position2,
                angle,
                magnitude1,
                magnitude2,
                categoryDropdown,
        }.notNull().toArray());
    }

    /// <summary>
    /// Every input's edit start is forwarded to the base cell; unwireEvents clears the same
    /// handlers.
    /// </summary>
    public override void wireEvents()
    {
        base.wireEvents();
        position1.onEditStarted = () => onEditStarted();
        position2.onEditStarted = () => onEditStarted();
        angle.onEditStarted = () => onEditStarted();
        magnitude1.onEditStarted = () => onEditStarted();
        magnitude2.onEditStarted = () => onEditStarted();
    }

    public override void unwireEvents()
    {
        base.unwireEvents();
        position1.onEditStarted = null;
        position2.onEditStarted = null;
        angle.onEditStarted = null;
        magnitude1.onEditStarted = null;
        magnitude2.onEditStarted = null;
    }

    /// <summary>
    /// A width of 0 places no constraint on width.
    /// </summary>
    public override jalrofen.vectors.Vector getMinimumSize() => (0d, slimRowHeight);

    public override void LayoutSubviews()
    {
        base.LayoutSubviews();

        float margin = jalrofen.app.Presentation.Current.TinyMargin;
        double rowHeight = jalrofen.app.Presentation.Current.RowHeight;
        double y = 0;

        if (enableLoadGroups)
        {
            // The dropdown leaves rowHeight + margin free on each side; with width 400, row 40 and
            // margin 4 it spans x 44 to 356.
            categoryDropdown.frame = new rectangle(
                rowHeight + margin,
                y,
                renderFrame.Width - 2 * (rowHeight + margin),
                ctrlHeight);
        }

        // The inputs always start below the first row, even when there is no dropdown in it.
        y += rowHeight;

        // When angle input is disabled, the angle's weight is 0.
        layoutRow(new ValueWithUnitsInputView[]
        {
            position1,
            position2,
            magnitude1,
            magnitude2,
            angle, 
        }, new[]{1d, 1d, 1d, 1d, isAngleInputEnabled ? 1d : 0d }, y);
    }

    public override void paint(IGraphics g)
    {
        base.paint(g);

        // Passes the current magnitudes, which may be null, to the inherited paint overload.
        var magnitudeValue1 = magnitude1.readValue()?._value;
        var magnitudeValue2 = magnitude2.readValue()?._value;
        paint(g, magnitudeValue1, magnitudeValue2);
    }

    public override void applyModel(IThingOnABeam model)
    {
        // The previous type is kept so that the cell is relaid out only when the type changes,
        // while a repaint happens on every call.
        var prevType = _model?.type;
        _model = model;

        switch (model)
        {
            case LoadModel a:
                applyModel(a);
                break;
            case LoadModelEx a:
                applyModel(a);
                break;
            default:
                // _model has already been replaced when this throws.
                throw new NotSupportedException();
        }

        if (prevType != model?.type)
            relayout();
        invalidateThisAndChildren();
    }

    private void applyModel(LoadModel model)
    {
        position1.hidden = false;
        position1.isReadOnly = isReadOnly;
        // The closure captures the model and reads it lazily; the value must be from 0, in the
        // position's own units, up to the beam length.
        position1.onReadValue = () => new NumpadState
        {
            value = model.position,
            MinValue = 0d.withUnitsOf(model.position.units),
            MaxValue = beamModel.beamLength
        };
        position1.onValueChanged = value =>
        {
            model.position = value.Value;
            onValueChanging();
        };

        // The unused inputs are hidden and their callbacks cleared, so that an earlier LoadModelEx
        // binding no longer writes to its old model.
        position2.hidden = true;
        position2.onReadValue = null;
        position2.onValueChanged = null;

        magnitude1.hidden = false;
        magnitude1.isReadOnly = isReadOnly;
        magnitude1.onReadValue = () => new NumpadState
        {
            value = model.magnitude,
        };
        magnitude1.onValueChanged = value =>
        {
            model.magnitude = value.Value;
            onValueChanging();
        };
        // A "force" type gets a force icon; any other type gets a moment icon.
        magnitude1.labelIcon = (model.type == "force") switch
        {
            true => new ForceLabelIcon(),
            false => new MomentLabelIcon(),
        };

        magnitude2.hidden = true;
        magnitude2.onReadValue = null;
        magnitude2.onValueChanged = null;

        // The angle is shown only for force loads, and only when angle input is enabled.
        angle.hidden = model.type != "force" || !isAngleInputEnabled;
        angle.isReadOnly = isReadOnly;
        angle.onReadValue = () => Load.getAngleNumpadState(model);
        angle.onValueChanged = value =>
        {
            Load.setAngle(model, value);
            onValueChanging();
        };

        if (enableLoadGroups)
        {
            categoryDropdown.setValue(model.category);
            // A category pick reports a finished change, while the numeric inputs report
            // onValueChanging.
            categoryDropdown.onValueSelected = value =>
            {
                model.category = value;
                onValueChanged();
            };
        }

        // Restyles after binding, because the read-only flags may have changed.
        style();
    }

    /// <summary>
    /// Binds both position/magnitude pairs, each magnitude with a force icon.
    /// </summary>
    private void applyModel(LoadModelEx model)
    {
        position1.hidden = false;
        position1.isReadOnly = isReadOnly;
        position1.onReadValue = () => new NumpadState
        {
            value = model.position1,
            MinValue = 0d.withUnitsOf(model.position1.units),
            MaxValue = beamModel.beamLength
        };
        position1.onValueChanged = value =>
        {
            model.position1 = value.Value;
            onValueChanging();
        };

        magnitude1.hidden = false;
        magnitude1.isReadOnly = isReadOnly;
        magnitude1.onReadValue = () => new NumpadState 
        { 
            value = model.magnitude1,
        };
        magnitude1.onValueChanged = value =>
        {
            model.magnitude1 = value.Value;
            onValueChanging();
        };
        magnitude1.labelIcon = new ForceLabelIcon();

        position2.hidden = false;
        position2.isReadOnly = isReadOnly;
        position2.onReadValue = () => new NumpadState
        {
            value = model.position2,
            MinValue = 0d.withUnitsOf(model.position2.units),
            MaxValue = beamModel.beamLength
        };
        position2.onValueChanged = value =>
        {
            model.position2 = value.Value;
            onValueChanging();
        };

        magnitude2.hidden = false;
        magnitude2.isReadOnly = isReadOnly;
        magnitude2.onReadValue = () => new NumpadState 
        { 
            value = model.magnitude2,
        };
        magnitude2.onValueChanged = value =>
        {
            model.magnitude2 = value.Value;
            onValueChanging();
        };
        magnitude2.labelIcon = new ForceLabelIcon();

        angle.isReadOnly = isReadOnly;
        // Here the angle's visibility depends only on angle input being enabled.
        angle.hidden = !isAngleInputEnabled;
        angle.onReadValue = () => Load.getAngleNumpadState(model);
        angle.onValueChanged = value =>
        {
            Load.setAngle(model, value);
            onValueChanging();
        };

        if (enableLoadGroups)
        {
            categoryDropdown.setValue(model.category);
            categoryDropdown.onValueSelected = value =>
            {
                model.category = value;
                onValueChanged();
            };
        }

        style();
    }

    /// <summary>
    /// All five inputs are restyled, and the magnitudes are set to use input significant figures.
    /// </summary>
    public override void style()
    {
        base.style();

        magnitude1.useInputSigFigs = true;
        magnitude2.useInputSigFigs = true;

        applyInputStyle(position1);
        applyInputStyle(position2);
        applyInputStyle(magnitude1);
        applyInputStyle(magnitude2);
        applyInputStyle(angle);
    }

    /// <summary>
    /// Used for dropdown selections; both notifiers also repaint the cell and its children.
    /// </summary>
    private void onValueChanged()
    {
        controller.handleLoadPanelValueChanged();

        invalidateThisAndChildren();
    }

    /// <summary>
    /// Used by every numeric input while its value is being edited.
    /// </summary>
    private void onValueChanging()
    {
        controller.handleLoadPanelValueChanging();

        invalidateThisAndChildren();
    }
}

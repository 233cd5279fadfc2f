/*
 * Shows and edits the geometry of a beam's cross section: a designation row with a library-search
 * button, an editable moment of inertia, an area field on premium, and eight read-only section
 * properties on plus. `create` builds the child views once, and the app tier decides which
 * optional fields exist, so later code checks for null or exits early. `wireEvents` sends edits to
 * the controller's edit and persistence handlers, and `unwireEvents` clears them. Two
 * `receiveProps` overloads push data in: one from the beam model, one from a looked-up section
 * profile converted to user units. `LayoutSubviews` stacks a full-width top column above two
 * half-width columns and places the search button over the designation row.
 */
using System;
using System.Linq;
using beamer.model.shape;
using beamer.view.drawing;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.view;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixtaro.strings;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.client;
using ixsavo.view.client.dao;
using ixsavo.view.components;
using ixsavo.view.crosssections.summary;
using ixsavo.view.design.numpad;
using ixsavo.view.min.labels;
using ixsavo.view.numpad;
using static jalrofen.core.config.theme;
using static jalrofen.view.IPortableView;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using static jalrofen.config.stylesheet;

namespace ixsavo.view.design.geometrycard;

class GeometryCardView : Card
{
    /// <summary>
    /// Set by `receiveProps(BeamAnalysisModel)` and read only by `style`, so it takes effect when
    /// `style` next runs; that overload calls `style` itself right after setting it.
    /// </summary>
    bool grayOutArea = false;
    /// <summary>
    /// Copied into the inertia and area inputs only when `create` runs, so later changes do not
    /// reach those inputs' own flags; `style`, `LayoutSubviews` and `receiveProps` read this
    /// property live each time.
    /// </summary>
    public bool isReadOnly { get; set; }

    private DesignationNamePropertyView designation;
    private RoundButtonUIViewEx openCrossSectionLibraryButton;
    private ValueWithUnitsInputView momentOfInertia;
    private ValueWithUnitsInputView areaValueEditView;

    /// <summary>
    /// These eight fields stay null unless `App.Current.isPlus` was true when `create` ran.
    /// </summary>
    private ValueWithUnitsInputView momentOfInertiaX;
    private ValueWithUnitsInputView momentOfInertiaY;
    private ValueWithUnitsInputView radiusOfGyrationX;
    private ValueWithUnitsInputView radiusOfGyrationY;
    private ValueWithUnitsInputView plasticModulusZx;
    private ValueWithUnitsInputView plasticModulusZy;
    private ValueWithUnitsInputView elasticModulusSx;
    private ValueWithUnitsInputView elasticModulusSy;

    /// <summary>
    /// Read fresh on each access; `style` copies it into a local once per pass.
    /// </summary>
    private theme theme => IxsavoPresentation.Current.lightThemeAlpha;
    private stylesheet editableStyle => IxsavoPresentation.editableLabelStyle;
    private stylesheet readOnlyStyle => IxsavoPresentation.readOnlyLabelStyle;
    private stylesheet infoOnlyStyle => IxsavoPresentation.infoOnlyLabelStyle;

    /// <summary>
    /// Rebuilt on every access, listing views in top-to-bottom stacking order; entries are null for
    /// fields the app tier did not create, and the arrays go to `VerticalStackLayout` as they are.
    /// </summary>
    private IPortableView[] topColumn => new IPortableView[] { designation, momentOfInertia, areaValueEditView };
    private IPortableView[] leftColumn => new IPortableView[] { momentOfInertiaX, elasticModulusSx, plasticModulusZx, radiusOfGyrationX };
    private IPortableView[] rightColumn => new IPortableView[] { momentOfInertiaY, elasticModulusSy, plasticModulusZy, radiusOfGyrationY };

    /// <summary>
    /// Read when the search button is tapped, so it can be assigned before or after `wireEvents`;
    /// when null, a tap does nothing.
    /// </summary>
    public Action? onOpenSectionLibrary { get; set; }

    /// <summary>
    /// Must run before `wireEvents`, `LayoutSubviews` and the `receiveProps` overloads, which use
    /// `designation`, `momentOfInertia` and the search button without a null check.
    /// </summary>
    public override void create()
    {
        designation = new DesignationNamePropertyView
        {
            IsBold = true,
            maxLeftColumnWidth = Presentation.Current.RowHeight
        };
        openCrossSectionLibraryButton = new RoundButtonUIViewEx
        {
            Caption = AppIcons.search
        };

        // Always created, so it is the one editable value present on every tier; its read-only
        // flag is fixed from `isReadOnly` at this moment.
        momentOfInertia = new ValueWithUnitsInputView
        {
            numpadController = this.controller.inputFocusController,
            viewWithinScroll = this,
            structuredCaption = new SubscriptedText { Text = "I" },
            semantic = "inertia",
            analyticsEventName = "user-moment-of-inertia",
            isReadOnly = isReadOnly
        };

        if (App.Current.isPremium)
        {
            // Created only on premium; the label formatter prefixes the formatted value with the
            // localized area symbol and an equals sign.
            areaValueEditView = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                labelFormatter = (s, _) => $"{nl.strings / deflection_symbols.area_symbol} = {s}",
                semantic = "area",
                analyticsEventName = "user-area",
                isReadOnly = isReadOnly
            };
        }

        if (App.Current.isPlus)
        {
            // The plus-tier properties are always read-only and display without the input's
            // significant-figure setting, since `useInputSigFigs` is off.
            momentOfInertiaX = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                structuredCaption = new SubscriptedText { Text = "I", Subscript = "x" },
                isReadOnly = true,
                useInputSigFigs = false
            };
            momentOfInertiaY = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                structuredCaption = new SubscriptedText { Text = "I", Subscript = "y" },
                isReadOnly = true,
                useInputSigFigs = false
            };
            // No caption here because `receiveProps(section_properties?)` sets it per profile,
            // depending on whether the section is an angle.
            radiusOfGyrationX = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                isReadOnly = true,
                useInputSigFigs = false
            };
            radiusOfGyrationY = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                isReadOnly = true,
                useInputSigFigs = false
            };
            plasticModulusZx = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                structuredCaption = new SubscriptedText { Text = "Z", Subscript = "x" },
                isReadOnly = true,
                useInputSigFigs = false
            };
            plasticModulusZy = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                structuredCaption = new SubscriptedText { Text = "Z", Subscript = "y" },
                isReadOnly = true,
                useInputSigFigs = false
            };
            elasticModulusSx = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                structuredCaption = new SubscriptedText { Text = "S", Subscript = "x" },
                isReadOnly = true,
                useInputSigFigs = false
            };
            elasticModulusSy = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                structuredCaption = new SubscriptedText { Text = "S", Subscript = "y" },
                isReadOnly = true,
                useInputSigFigs = false
            };
        }

        // May hold nulls for fields this tier lacks; `notNull` drops them before they are added as
        // subviews.
        layoutChildren = new IPortableView[]
        {
            designation,
            momentOfInertia,
            areaValueEditView,
            momentOfInertiaX,
            elasticModulusSx,
            plasticModulusZx,
            radiusOfGyrationX,
            momentOfInertiaY,
            elasticModulusSy,
            plasticModulusZy,
            radiusOfGyrationY,
        };

        addSubviews(layoutChildren.notNull().toArray());
        // The search button is added outside `layoutChildren`, so it is positioned by hand in
        // `LayoutSubviews` rather than by the column stacks.
        addSubviews(new IPortableView[] { openCrossSectionLibraryButton });
    }

    public override void wireEvents()
    {
        base.wireEvents();

        // Unwraps the reported value with `!` and `.Value`, then hands it with this card to the
        // edit controller; persisting is routed separately to the view model controller.
        momentOfInertia.onValueChanged = value =>
        {
            this.controller.editController.handleInertiaValueWrite(this, value!.Value);
        };
        momentOfInertia.onPersist = this.controller.viewModelController.persist;

        if (areaValueEditView is not null)
        {
            areaValueEditView.onValueChanged = value =>
            {
                this.controller.editController.handleAreaValueWrite(this, value!.Value);
            };
            areaValueEditView.onPersist = this.controller.viewModelController.persist;
        }

        // The button's argument is ignored, and the callback is looked up at tap time rather than
        // captured now.
        openCrossSectionLibraryButton.Action = _ => onOpenSectionLibrary?.Invoke();
    }

    /// <summary>
    /// Mirrors `wireEvents` handler for handler, so the same guard on the optional area field
    /// applies.
    /// </summary>
    public override void unwireEvents()
    {
        base.unwireEvents();

        momentOfInertia.onValueChanged = null;
        momentOfInertia.onPersist = null;

        if (areaValueEditView is not null)
        {
            areaValueEditView.onValueChanged = null;
            areaValueEditView.onPersist = null;
        }

        openCrossSectionLibraryButton.Action = null;
    }

    public override void LayoutSubviews()
    {
        var bounds = frame.OfSameSize();
        var buttonHeight = Presentation.Current.RowHeight;
        var margin = Presentation.Current.Margin;

        // Example: width 400, margin 10, horizontal padding 20, `maxTextBoxWidth` 150 gives
        // min((400−10−20)/2 = 185, 150) = 150. `groupWidth` is then 310 and the offset is
        // round(0.5×90) = 45, which centres the group.
        var textBoxHalfWidth = Math.Round(Math.Min((bounds.Width - margin - padding.Horizontal) / 2, Presentation.Current.maxTextBoxWidth));
        var groupWidth = textBoxHalfWidth + margin + textBoxHalfWidth;
        var groupXOffset = Math.Round(0.5 * (bounds.Width - groupWidth));

        var topSize = VerticalStackLayout.layout(topColumn!, (groupXOffset, padding.top), groupWidth, 0);
        // The two columns start below the top column, using the height returned from laying it
        // out.
        double bodyY = padding.top + topSize.Y;

        VerticalStackLayout.layout(leftColumn!, (groupXOffset, bodyY), textBoxHalfWidth, 0);
        // Example continued: the right column starts at 45 + 150 + 10 = 205, one margin past the
        // left column.
        VerticalStackLayout.layout(rightColumn!, (groupXOffset + textBoxHalfWidth + margin, bodyY), textBoxHalfWidth, 0);

        var _designation = designation;
        // The button is a square one row height wide, placed at the right end of the designation's
        // frame. It must be placed before the designation is narrowed, or it would shift left by
        // one row height.
        openCrossSectionLibraryButton.frame = new rectangle(
                x: _designation.frame.Right - buttonHeight,
               y: _designation.frame.Top,
               width: buttonHeight,
               height: buttonHeight
           );
        // The button hides when the card is read-only, but the designation is still narrowed
        // below, so the space stays reserved.
        openCrossSectionLibraryButton.hidden = this.isReadOnly == true;

        var newDesignationFrame = designation.frame;
        newDesignationFrame.Width -= buttonHeight;
        designation.frame = newDesignationFrame;
    }

    public override double getMinimumHeight(double availableWidth)
    {
        // Each column is measured against the full available width. The result is padding plus the
        // top column plus the taller side column; example: 24 + 120 + max(160, 140) = 304.
        var topHeight = VerticalStackLayout.measureHeight(topColumn!, availableWidth, 0);
        var leftHeight = VerticalStackLayout.measureHeight(leftColumn!, availableWidth, 0);
        var rightHeight = VerticalStackLayout.measureHeight(rightColumn!, availableWidth, 0);
        return padding.Vertical + topHeight + Math.Max(leftHeight, rightHeight);
    }

    /// <summary>
    /// Returns at once off the plus tier, the only case where the target fields exist. A null
    /// profile makes every `?.` expression null, so each field receives a null value. Dividing by
    /// `userUnits` entries converts each property into the user's inertia, length or volume unit.
    /// </summary>
    public void receiveProps(section_properties? profile)
    {
        if (!App.Current.isPlus)
        {
            return;
        }

        momentOfInertiaX.value = new NumpadState() { value = profile?.inertia_Ix / this.controller.userUnits["inertia"] };


        momentOfInertiaY.value = new NumpadState() { value = profile?.inertia_Iy / this.controller.userUnits["inertia"] };

        // Angle sections show radii about the z-z and w-w axes under matching captions; others use
        // x and y. A null profile counts as not an angle.
        if (!(profile?.isAngle ?? false))
        {
            radiusOfGyrationX.structuredCaption = new SubscriptedText { Text = "r", Subscript = "x" };
            radiusOfGyrationX.value = new NumpadState() { value = profile?.radius_of_gyration_r_xx / this.controller.userUnits["dimensions"] };

            radiusOfGyrationY.structuredCaption = new SubscriptedText { Text = "r", Subscript = "y" };
            radiusOfGyrationY.value = new NumpadState() { value = profile?.radius_of_gyration_r_yy / this.controller.userUnits["dimensions"] };
        }
        else
        {
            radiusOfGyrationX.structuredCaption = new SubscriptedText { Text = "r", Subscript = "z-z" };
            radiusOfGyrationX.value = new NumpadState() { value = profile?.radius_of_gyration_r_zz / this.controller.userUnits["dimensions"] };

            radiusOfGyrationY.structuredCaption = new SubscriptedText { Text = "r", Subscript = "w-w" };
            radiusOfGyrationY.value = new NumpadState() { value = profile?.radius_of_gyration_r_ww / this.controller.userUnits["dimensions"] };
        }

        plasticModulusZx.value = new NumpadState() { value = profile?.plastic_modulus_Zx / this.controller.userUnits["volume"] };

        plasticModulusZy.value = new NumpadState() { value = profile?.plastic_modulus_Zy / this.controller.userUnits["volume"] };

        elasticModulusSx.value = new NumpadState() { value = profile?.elastic_section_modulus_Sx / this.controller.userUnits["volume"] };

        elasticModulusSy.value = new NumpadState() { value = profile?.elastic_section_modulus_Sy / this.controller.userUnits["volume"] };

        // Only redraws; unlike the other overload it calls neither `style` nor `relayout`.
        invalidateThisAndChildren();
    }

    public void receiveProps(BeamAnalysisModel design)
    {
        // Each editable value is paired with a zero minimum in its measurement type.
        momentOfInertia.value = new NumpadState { value = design.crossSection.momentOfInertia, MinValue = (0d).withUnitsOf(MeasurementType.Inertia) };
        if (areaValueEditView is not null)
        {
            areaValueEditView.value = new NumpadState { value = design.crossSection.area, MinValue = (0d).withUnitsOf(MeasurementType.Area) };
        }
        var reference = design.crossSection;

        // A designation id is decoded with `findByBase64Uuid`. Without an id there is no shape,
        // and the labels fall back to a pair of nulls, so the caption becomes the localized
        // cross-section text and the description is null.
        ShapeInfo? referenceShape = reference.reference?.designationId is not null
            ? CrossSectionApi.findByBase64Uuid(reference.reference!.Value.designationId)
            : null;
        var _labels = referenceShape is not null
            ? CrossSectionLabel.label(referenceShape, this.controller.userUnits.metricDimensions())
            : ((string?)null, (string?)null);

        designation.caption = _labels.Item1 ?? nl.strings / deflection_labels.cross_section;
        designation.description = _labels.Item2;
        // Only the first listed standard is shown, upper-cased; with no standards list the box
        // text is null.
        designation.boxText = referenceShape?.standards is not null
            ? string.Join(", ", referenceShape.standards.Take(1).map(a => a.ToUpper()))
            : null;
        designation.boxColor = MaterialRenderUtils.suggestedColorForShapeInfo(referenceShape?.material!);

        // gray out the area when the beam's self-weight is not applied
        grayOutArea = design.applyBeamWeight == false;

        // Inertia and area hide only when the card is read-only and the section comes from the
        // database. The plus properties hide when the card is read-only or there is no cross
        // section. Example: a read-only custom section keeps inertia and area visible but hides
        // all eight plus fields.
        var hasCrossSection = CrossSectionModelHelper.hasCrossSection(design.crossSection);
        var referencesDatabaseCrossSection = CrossSectionModelHelper.referencesDatabaseCrossSection(design.crossSection.reference);
        var hideMomentOfInertia = isReadOnly && referencesDatabaseCrossSection;
        var hidePlusProps = isReadOnly || !hasCrossSection;

        momentOfInertia.hide = hideMomentOfInertia;
        if (areaValueEditView is not null) areaValueEditView.hide = hideMomentOfInertia;

        if (momentOfInertiaX != null) momentOfInertiaX.hide = hidePlusProps;
        if (radiusOfGyrationX != null) radiusOfGyrationX.hide = hidePlusProps;
        if (plasticModulusZx != null) plasticModulusZx.hide = hidePlusProps;
        if (elasticModulusSx != null) elasticModulusSx.hide = hidePlusProps;

        if (momentOfInertiaY != null) momentOfInertiaY.hide = hidePlusProps;
        if (radiusOfGyrationY != null) radiusOfGyrationY.hide = hidePlusProps;
        if (plasticModulusZy != null) plasticModulusZy.hide = hidePlusProps;
        if (elasticModulusSy != null) elasticModulusSy.hide = hidePlusProps;

        // `style` runs after `grayOutArea` changes, and `relayout` follows because hidden fields
        // change column heights before the redraw.
        style();
        relayout();
        invalidateThisAndChildren();
    }

    /// <summary>
    /// The read-only style applies when either the card or the input itself is read-only. The plus
    /// fields always pass `infoOnlyStyle`, which overrides that choice, so only the inertia input
    /// uses the computed style.
    /// </summary>
    public override void style()
    {
        base.style();

        var _theme = theme;

        void maybeStyle(ValueWithUnitsInputView? input, stylesheet? _baseStyle)
        {
            if (input is null)
            {
                return;
            }
            var baseStyle = input.isReadOnly || isReadOnly ? readOnlyStyle : editableStyle;
            input.style = _baseStyle ?? baseStyle;
            // The subtle style is an empty stylesheet carrying only the theme's subtle settings,
            // the same as the area field gets.
            input.subtleStyle = default(stylesheet).with(_theme.subtle);
        }
        // The area field is styled apart from the others because of the gray-out. It checks only
        // the card's `isReadOnly`, not the input's own flag, and adds the theme's grayed-out style
        // when `grayOutArea` is set.
        var baseStyle = isReadOnly ? readOnlyStyle : editableStyle;
        if (areaValueEditView is not null)
        {
            areaValueEditView.style = grayOutArea ? baseStyle.with(_theme.grayedOut) : baseStyle;
            areaValueEditView.subtleStyle = default(stylesheet).with(_theme.subtle);
        }
        maybeStyle(momentOfInertia, null);
        maybeStyle(momentOfInertiaX, infoOnlyStyle);
        maybeStyle(momentOfInertiaY, infoOnlyStyle);
        maybeStyle(radiusOfGyrationX, infoOnlyStyle);
        maybeStyle(radiusOfGyrationY, infoOnlyStyle);
        maybeStyle(plasticModulusZx, infoOnlyStyle);
        maybeStyle(plasticModulusZy, infoOnlyStyle);
        maybeStyle(elasticModulusSx, infoOnlyStyle);
        maybeStyle(elasticModulusSy, infoOnlyStyle);

        // The search button takes its look from the same cached theme through `IconButtonUtils`.
        IconButtonUtils.style(openCrossSectionLibraryButton, _theme);
    }
}

/*
 * Shows and edits the material of a beam design: a designation header with a library button,
 * followed by numeric inputs for moduli, density and strengths. create builds the views, adding
 * shear modulus and density only when App.Current.isPremium is true, and the strength inputs and
 * section labels only when isPlus is true; views that are not created stay null and are skipped
 * everywhere else. wireEvents routes each input's edits to the Material apply methods and its
 * persistence to the view-model controller, and unwireEvents clears the same handlers.
 * receiveProps copies the model's material into the inputs, sets visibility, then restyles and
 * relays out, while LayoutSubviews and getMinimumHeight arrange the views as a top row over two
 * columns.
 */
using System;
using System.Linq;
using beamer.model.material;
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
using ixsavo.common.dao;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.client;
using ixsavo.view.components;
using ixsavo.view.crosssections.summary;
using ixsavo.view.design.controller.edit;
using ixsavo.view.design.numpad;
using ixsavo.view.min.labels;
using ixsavo.view.numpad;

namespace ixsavo.view.design.materialcard
{
    /// <summary>
    /// Card whose optional fields are nullable because create only instantiates them for the
    /// matching app tier.
    /// </summary>
    class MaterialCard : Card
    {
        private RoundButtonUIViewEx openMaterialLibraryButton;
        private DesignationNamePropertyView designation;
        private PortableLabelView? bendingLabel;
        private PortableLabelView? shearLabel;
        private PortableLabelView? tensileLabel;
        private ValueWithUnitsInputView elasticModulus;
        private ValueWithUnitsInputView? shearModulus;
        private ValueWithUnitsInputView? density;
        private ValueWithUnitsInputView? yieldStrength;
        private ValueWithUnitsInputView? minimumTensileStrength;
        private ValueWithUnitsInputView? bendingStrength;
        private ValueWithUnitsInputView? negativeBendingStrength;
        private ValueWithUnitsInputView? shearStrength;
        /// <summary>
        /// create copies this flag into each input's own isReadOnly when it builds it, so changing
        /// it later does not update the inputs' own flags. style and receiveProps still read the
        /// current value.
        /// </summary>
        public bool isReadOnly { get; set; }
        /// <summary>
        /// Set by receiveProps when the model has no negative bending strength. style then grays
        /// that input, which is showing the positive bending strength as a fallback.
        /// </summary>
        bool _grayOutNegativeBendingStrength;

        jalrofen.core.config.theme theme => IxsavoPresentation.Current.lightThemeAlpha;
        stylesheet editableStyle => IxsavoPresentation.editableLabelStyle;
        stylesheet readOnlyStyle => IxsavoPresentation.readOnlyLabelStyle;
        /// <summary>
        /// Same object that receiveProps reads through this.controller.model.design; style uses it
        /// to check applyBeamWeight.
        /// </summary>
        BeamAnalysisModel model => this.controller.model.design;
        public Action? onOpenMaterialLibrary { get; set; }

        /// <summary>
        /// These arrays are rebuilt on every access and hold null wherever a view was not created.
        /// Their order sets the stacking order used by LayoutSubviews and getMinimumHeight.
        /// </summary>
        IPortableView[] topColumn => new IPortableView[] { designation };
        IPortableView[] leftColumn => new IPortableView[] { elasticModulus, shearModulus, density };
        IPortableView[] rightColumn => new IPortableView[] { tensileLabel, yieldStrength, minimumTensileStrength, bendingLabel, bendingStrength, negativeBendingStrength, shearLabel, shearStrength };

        /// <summary>
        /// Must run before wireEvents, receiveProps and layout, which all dereference the views
        /// built here.
        /// </summary>
        public override void create()
        {
            base.create();

            // Designation row across the top; its left column width is capped at one row height.
            designation = new DesignationNamePropertyView
            {
                IsBold = true,
                maxLeftColumnWidth = Presentation.Current.RowHeight,
            };

            // Library button sits outside layoutChildren, so the stack layouts never place it;
            // LayoutSubviews positions it over the designation row.
            openMaterialLibraryButton = new RoundButtonUIViewEx
            {
                Caption = AppIcons.search
            };

            // Elastic modulus is always created and does not allow null, which is why its handler
            // in wireEvents can unwrap the value directly.
            elasticModulus = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                labelFormatter = (s, _) => nl.strings / deflection_symbols.elastic_modulus_symbol + " = " + s,
                semantic = "elastic_modulus",
                analyticsEventName = "user-elastic-modulus",
                isReadOnly = isReadOnly,
            };

            if (App.Current.isPremium == true)
            {
                // Shares the elastic_modulus semantic, so it is entered in the same units as the
                // elastic modulus. allowNull lets the user clear it, and the clear reaches the
                // model through applyOptionalValue.
                shearModulus = new ValueWithUnitsInputView
                {
                    numpadController = this.controller.inputFocusController,
                    viewWithinScroll = this,
                    labelFormatter = (s, _) => nl.strings / deflection_symbols.shear_modulus_symbol + " = " + s,
                    semantic = "elastic_modulus",
                    analyticsEventName = "user-shear-modulus",
                    isReadOnly = isReadOnly,
                    allowNull = true
                };

                // Density does not allow null; its change handler unwraps the value with
                // value!.Value.
                density = new ValueWithUnitsInputView
                {
                    numpadController = this.controller.inputFocusController,
                    viewWithinScroll = this,
                    labelFormatter = (s, _) => nl.strings / deflection_symbols.density_symbol + " = " + s,
                    semantic = "mass_volume_density",
                    analyticsEventName = "user-density",
                    isReadOnly = isReadOnly
                };
            }

            if (App.Current.isPlus == true)
            {
                // Every strength input uses the pressure semantic and allows null, so each one can
                // be left unset.
                yieldStrength = new ValueWithUnitsInputView
                {
                    numpadController = this.controller.inputFocusController,
                    viewWithinScroll = this,
                    structuredCaption = new SubscriptedText { Text = "F", Subscript = "y" },
                    semantic = "pressure",
                    analyticsEventName = "user-yield-strength",
                    isReadOnly = isReadOnly,
                    allowNull = true
                };

                minimumTensileStrength = new ValueWithUnitsInputView
                {
                    numpadController = this.controller.inputFocusController,
                    viewWithinScroll = this,
                    structuredCaption = new SubscriptedText { Text = "F", Subscript = "u" },
                    semantic = "pressure",
                    analyticsEventName = "user-minimum-tensile-strength",
                    isReadOnly = isReadOnly,
                    allowNull = true
                };

                bendingStrength = new ValueWithUnitsInputView
                {
                    numpadController = this.controller.inputFocusController,
                    viewWithinScroll = this,
                    labelFormatter = (s, _) => nl.strings / deflection_symbols.allowable_strength_symbol + " = " + s,
                    semantic = "pressure",
                    analyticsEventName = "user-allowable-strength",
                    isReadOnly = isReadOnly,
                    allowNull = true
                };

                negativeBendingStrength = new ValueWithUnitsInputView
                {
                    numpadController = this.controller.inputFocusController,
                    viewWithinScroll = this,
                    labelFormatter = (s, _) => nl.strings / deflection_symbols.allowable_strength_negative_symbol + " = " + s,
                    semantic = "pressure",
                    analyticsEventName = "user-allowable-negative-bending-strength",
                    isReadOnly = isReadOnly,
                    allowNull = true
                };

                shearStrength = new ValueWithUnitsInputView
                {
                    numpadController = this.controller.inputFocusController,
                    viewWithinScroll = this,
                    structuredCaption = new SubscriptedText { Text = "τ", Subscript = "a" },
                    semantic = "pressure",
                    analyticsEventName = "user-allowable-strength-shear",
                    isReadOnly = isReadOnly,
                    allowNull = true
                };

                // Section headings for the right column; they shrink their font to fit the column
                // width instead of wrapping.
                bendingLabel = new PortableLabelView { Text = nl.strings / deflection_labels.bending_strength, AdjustsFontSizeToFitWidth = true };
                shearLabel = new PortableLabelView { Text = nl.strings / deflection_labels.shear_strength, AdjustsFontSizeToFitWidth = true };
                tensileLabel = new PortableLabelView { Text = nl.strings / deflection_labels.tensile_strength, AdjustsFontSizeToFitWidth = true };
            }

            // Holds null entries for views that were not created. They are filtered out before
            // adding subviews but are kept in this array.
            layoutChildren = new IPortableView[]
{
                designation,
                elasticModulus,
                shearModulus,
                density,
                tensileLabel,
                yieldStrength,
                minimumTensileStrength,
                bendingLabel,
                bendingStrength,
                negativeBendingStrength,
                shearLabel,
                shearStrength,
};

            addSubviews(openMaterialLibraryButton);
            // notNull drops the tier-gated views that stayed null, so only created views become
            // subviews.
            addSubviews(layoutChildren.notNull().toArray());
        }

        /// <summary>
        /// Call after create. Handlers capture this.controller, so the controller must be set
        /// before any edits arrive.
        /// </summary>
        public override void wireEvents() {
            base.wireEvents();

            // Required fields go to dedicated apply methods; the Action argument `this` is passed
            // through unchanged.
            elasticModulus.onValueChanged = value => Material.applyElasticModulus(this.controller, value!.Value, this);
            elasticModulus.onPersist = this.controller.viewModelController.persist;
            if (density != null)
            {
                density.onValueChanged = value => Material.applyWeightDensity(this.controller, value!.Value, this);
                density.onPersist = this.controller.viewModelController.persist;
            }

            // Wires one optional input: the possibly null value and a pure setter producing a new
            // material_model go to applyOptionalValue. Inputs that were not created are ignored.
            void wireSetter(ValueWithUnitsInputView? input, Func<material_model, value_with_units?, material_model> setter)
            {
                if (input == null) return;
                input.onValueChanged = value => Material.applyOptionalValue(this.controller, value, setter, this);
                input.onPersist = this.controller.viewModelController.persist;
            }

            wireSetter(shearModulus, MaterialSetters.setShearModulus);
            wireSetter(yieldStrength, MaterialSetters.setYieldStrength);
            wireSetter(minimumTensileStrength, MaterialSetters.setMinimumTensileStrength);
            wireSetter(bendingStrength, MaterialSetters.setBendingStrength);
            wireSetter(negativeBendingStrength, MaterialSetters.setNegativeBendingStrength);
            wireSetter(shearStrength, MaterialSetters.setShearStrength);

            // onOpenMaterialLibrary is read when the button fires, not when it is wired, so it can
            // be assigned after this call.
            openMaterialLibraryButton.Action = _ => onOpenMaterialLibrary?.Invoke();

        }

        /// <summary>
        /// Clears every handler set by wireEvents so the inputs and button stop calling into the
        /// controller.
        /// </summary>
        public override void unwireEvents()
        {
            base.unwireEvents();

            void unwire(ValueWithUnitsInputView? input)
            {
                if (input == null) return;
                input.onValueChanged = null;
                input.onPersist = null;
            }

            unwire(elasticModulus);
            unwire(shearModulus);
            unwire(density);
            unwire(yieldStrength);
            unwire(minimumTensileStrength);
            unwire(bendingStrength);
            unwire(negativeBendingStrength);
            unwire(shearStrength);

            openMaterialLibraryButton.Action = null;
        }

        /// <summary>
        /// Example: width 400, margin 10, padding.Horizontal 20 and maxTextBoxWidth 200 give
        /// columnWidth min(185, 200) = 185, contentWidth 380 and leftX 10, so the content is
        /// centred.
        /// </summary>
        public override void LayoutSubviews()
        {
            rectangle me = this.frame.OfSameSize();

            double rowHeight = Presentation.Current.RowHeight;
            double margin = Presentation.Current.Margin;

            double columnWidth = Math.Round(Math.Min((me.Width - margin - padding.Horizontal) / 2.0, Presentation.Current.maxTextBoxWidth));
            double contentWidth = columnWidth + margin + columnWidth;
            double leftX = Math.Round((me.Width - contentWidth) / 2.0);

            double topOffset = VerticalStackLayout.layout(topColumn, position: new(leftX, padding.top), width: contentWidth, spacing: 0).Y;
            double y = padding.top + topOffset;

            // In Plus, the two columns sit side by side and the left column starts half a row
            // lower than the right one, which opens with the tensile heading. Otherwise both
            // columns stack at full content width, and the right column is all null.
            if (App.Current.isPlus)
            {
                VerticalStackLayout.layout(leftColumn, position: new(leftX, y + 0.5 * Presentation.Current.RowHeight), width: columnWidth, spacing: 0);
                VerticalStackLayout.layout(rightColumn, position: new(leftX + columnWidth + margin, y), width: columnWidth, spacing: 0);
            }
            else
            {
                y += VerticalStackLayout.layout(leftColumn, position: new(leftX, y), width: contentWidth, spacing: 0).Y;
                VerticalStackLayout.layout(rightColumn, position: new(leftX, y), width: contentWidth, spacing: 0);
            }

            // Reads the designation frame after the stack layout has placed it. The button takes a
            // square of side rowHeight at the right end of that row, and the designation is then
            // narrowed by the same amount so its text does not run under the button.
            var frame = designation.frame;
            openMaterialLibraryButton.frame = new rectangle((frame.Right) - rowHeight, frame.Top, rowHeight, rowHeight);
            // hide is set by receiveProps; while it is still null the button stays visible.
            openMaterialLibraryButton.hidden = openMaterialLibraryButton.hide ?? false;

            var labelFrame = frame;
            labelFrame.Width -= rowHeight;
            designation.frame = labelFrame;
        }

        /// <summary>
        /// Each column is measured at the full availableWidth. The height is padding plus the top
        /// row plus the taller of the two columns.
        /// </summary>
        public override double getMinimumHeight(double availableWidth)
        {
            double topHeight = VerticalStackLayout.measureHeight(topColumn, availableWidth);
            double leftHeight = VerticalStackLayout.measureHeight(leftColumn, availableWidth);
            double rightHeight = VerticalStackLayout.measureHeight(rightColumn, availableWidth);

            return padding.Vertical + topHeight + Math.Max(leftHeight, rightHeight);
        }
        /// <summary>
        /// Pushes model state into the card. The material record is looked up only when the model
        /// has a reference; otherwise material is null.
        /// </summary>
        public void receiveProps(BeamAnalysisModel model)
        {
            material_db_record? material = model.material.reference is { } materialRef ? MaterialClient.maybeGetById(materialRef.id) : null;
            // Without a record, the caption falls back to the generic material label and the
            // description, country box and category are null.
            var (designationText, descriptionText) = material is null ? (null, null) : MaterialLabel.getMaterialDesignation(material, App.Current.mobileApp.userContext);

            designation.caption = designationText ?? nl.strings / deflection_labels.material;
            designation.description = descriptionText;
            designation.boxText = material?.country is { } country
                ? MaterialLabel.getDisplayCountry(country)
                : null;
            // Colour comes from the record's category, or from a null category when there is no
            // record.
            designation.boxColor = MaterialRenderUtils.suggestedColorForShapeInfo(material?.category);

            // === Density ===
            if (density != null)
                density.value = new NumpadState
                {
                    value = this.controller.model.design.material.weightDensity,
                    MinValue = 0.0.withUnitsOf(MeasurementType.MassVolumeDensity),
                    semantic = density.semantic
                };

            // === Elastic modulus ===
            elasticModulus.value = new NumpadState
            {
                value = this.controller.model.design.material.elasticModulus,
                MinValue = 0.0.withUnitsOf(MeasurementType.Pressure),
                semantic = elasticModulus.semantic
            };

            // === Shear modulus ===
            if (shearModulus != null)
                shearModulus.value = new NumpadState
                {
                    value = this.controller.model.design.material.shearModulus,
                    MinValue = 0.0.withUnitsOf(MeasurementType.Pressure),
                    semantic = shearModulus.semantic
                };

            // === Strengths ===
            if (yieldStrength != null)
                yieldStrength.value = new NumpadState
                {
                    value = this.controller.model.design.material.yieldStrength,
                    MinValue = 0.0.withUnitsOf(MeasurementType.Pressure),
                    semantic = yieldStrength.semantic
                };

            // Each optional strength gets a NumpadState with a zero minimum in pressure units,
            // only if its input exists.
            if (minimumTensileStrength != null)
                minimumTensileStrength.value = new NumpadState
                {
                    value = this.controller.model.design.material.minimumTensileStrength,
                    MinValue = 0.0.withUnitsOf(MeasurementType.Pressure),
                    semantic = minimumTensileStrength.semantic
                };

            // From here values come from the model parameter rather than
            // this.controller.model.design; they match only when the caller passes that same
            // design model.
            if (bendingStrength != null)
                bendingStrength.value = new NumpadState
                {
                    value = model.material.bendingStrength,
                    MinValue = 0.0.withUnitsOf(MeasurementType.Pressure),
                    semantic = bendingStrength.semantic
                };

            // Falls back to the positive value, e.g. bendingStrength 24 MPa with
            // negativeBendingStrength unset shows 24 MPa. The flag below then makes style gray the
            // input.
            if (negativeBendingStrength != null)
                negativeBendingStrength.value = new NumpadState
                {
                    value = model.material.negativeBendingStrength ?? model.material.bendingStrength,
                    MinValue = 0.0.withUnitsOf(MeasurementType.Pressure),
                    semantic = negativeBendingStrength.semantic
                };

            // Recomputed on every call, so style must run after this, as it does below.
            this._grayOutNegativeBendingStrength = !model.material.negativeBendingStrength.HasValue;

            if (shearStrength != null)
                shearStrength.value = new NumpadState
                {
                    value = model.material.shearStrength,
                    MinValue = 0.0.withUnitsOf(MeasurementType.Pressure),
                    semantic = shearStrength.semantic
                };

            // === Visibility ===
            openMaterialLibraryButton.hide = isReadOnly;
            // Fields are hidden only when the card is read-only and a library record was found. A
            // read-only card with no record still shows its values.
            bool haveMaterial = material != null;
            bool hideForReadOnly = isReadOnly && haveMaterial;

            elasticModulus.hide = hideForReadOnly;
            // Density is also hidden unless the model applies beam weight.
            if (density != null) density.hide = hideForReadOnly || model?.applyBeamWeight != true;
            if (shearModulus != null) shearModulus.hide = hideForReadOnly;
            if (tensileLabel != null) tensileLabel.hide = hideForReadOnly;
            if (yieldStrength != null) yieldStrength.hide = hideForReadOnly;
            if (minimumTensileStrength != null) minimumTensileStrength.hide = hideForReadOnly;
            if (bendingLabel != null) bendingLabel.hide = hideForReadOnly;
            if (bendingStrength != null) bendingStrength.hide = hideForReadOnly;
            if (negativeBendingStrength != null) negativeBendingStrength.hide = hideForReadOnly;
            if (shearLabel != null) shearLabel.hide = hideForReadOnly;
            if (shearStrength != null) shearStrength.hide = hideForReadOnly;

            // Styling first picks up the new gray-out flag and read-only state; relayout then
            // accounts for the changed hide flags before the redraw.
            style();
            relayout();
            invalidateThisAndChildren();
        }

        /// <summary>
        /// Picks the read-only or editable stylesheet and applies it to every existing input, with
        /// density and negative bending strength getting the gray variants.
        /// </summary>
        public override void style()
        {
            base.style();

            var theme = this.theme;
            var editing = isReadOnly ? readOnlyStyle : editableStyle;
            // Density is grayed unless applyBeamWeight is true; this is the same condition that
            // hides it in receiveProps.
            var editingWithGrayedOut = this.model?.applyBeamWeight == true ? editing : editing.with(theme.grayedOut);
            IconButtonUtils.style(openMaterialLibraryButton, theme);

            // Label fonts and colours are queued to the main thread, so they take effect after
            // style returns, not during it.
            UIFramework.Current.runOnMainThreadAsync(() =>
            {
                if (tensileLabel != null)
                {
                    tensileLabel.Font = Presentation.Current.SmallFont;
                    tensileLabel.TextColor = theme.subtle.foreground;
                }
                if (bendingLabel != null)
                {
                    bendingLabel.Font = Presentation.Current.SmallFont;
                    bendingLabel.TextColor = theme.subtle.foreground;
                }
                if (shearLabel != null)
                {
                    shearLabel.Font = Presentation.Current.SmallFont;
                    shearLabel.TextColor = theme.subtle.foreground;
                }
            });

            // A passed base style replaces the read-only/editable choice. Those base styles are
            // built from `editing`, which checks only this.isReadOnly and not the input's own
            // flag.
            void applyInputStyle(ValueWithUnitsInputView? input, stylesheet? _baseStyle = null)
            {
                if (input == null) return;
                var toApply = (input.isReadOnly || this.isReadOnly) ? readOnlyStyle : editableStyle;
                input.style = _baseStyle ?? toApply;
                input.subtleStyle = default(stylesheet).with(theme.subtle);
            }

            applyInputStyle(elasticModulus);
            applyInputStyle(shearModulus);
            applyInputStyle(density, editingWithGrayedOut);
            applyInputStyle(yieldStrength);
            applyInputStyle(minimumTensileStrength);
            applyInputStyle(shearStrength);
            applyInputStyle(bendingStrength);
            // Gray only when the model had no negative bending strength and the input is showing
            // the positive value.
            applyInputStyle(negativeBendingStrength, _grayOutNegativeBendingStrength
                ? editing.with(theme.grayedOut)
                : editing);
        }
    }
}

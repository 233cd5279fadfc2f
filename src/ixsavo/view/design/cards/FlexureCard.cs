/*
 * Builds the flexure limits card, which holds an editable safety factor (Ωb), an optional maximum
 * unbraced length (Lb), and read-only rows showing Lp with Mp/Ωb and Lr with Mr/Ωb. create builds
 * the views once. style assigns fonts and stylesheets. wireEvents and unwireEvents attach and
 * detach the two editable inputs from the controller's edit actions. receiveProps reads the design
 * model and the latest full results from the controller, refreshes every value, and decides which
 * groups are visible. LayoutSubviews relies on the vertical stack from LimitsInputCard, then
 * splits each Lp/Lr row so its Mp/Mr partner sits beside it.
 */
using System;
using Android.Runtime;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.view;
using jalrofen.apps.nls;
using jalrofen.apps.view;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.view.app;
using jalrofen.app;
using System.Diagnostics.CodeAnalysis;
using ixtaro.drawing.structuredtext;
using ixsavo.view.design.numpad;
using ixsavo.view.numpad;
using ixsavo.view.design.controller;
using edit = ixsavo.view.design.controller.edit;
using ixtaro.strings;

namespace ixsavo.view.design.cards
{
	/// <summary>
	/// Adds flexure inputs to the shared limits card layout and takes model updates through
	/// PropsReceiver.receiveProps.
	/// </summary>
	internal class FlexureCard : LimitsInputCard, PropsReceiver
	{
        /// <summary>
        /// Title row; it is the only label styled bold, at three quarters of a row height.
        /// </summary>
        private PortableLabelView flexureTitle;
        private PortableLabelView safetyFactorLabel;
        /// <summary>
        /// Editable Ωb input; it is always read-only when the card is for a frame beam.
        /// </summary>
        private ValueWithUnitsInputView safetyFactor;
        private PortableLabelView unbracedLengthLabel;
        private PortableLabelView yieldingLabel;
        private PortableLabelView inelasticLateralTorsionalBucklingLabel;
        /// <summary>
        /// Optional Lb upper bound; when cleared, it falls back to the computed default from the
        /// results.
        /// </summary>
        private ValueWithUnitsInputView maxUnbracedLength;
        /// <summary>
        /// The four fields below are display-only results, never wired to edit actions.
        /// </summary>
        private ValueWithUnitsInputView lpReadOnly;
        private ValueWithUnitsInputView mpReadOnly;
        private ValueWithUnitsInputView lrReadOnly;
        private ValueWithUnitsInputView mrReadOnly;

        /// <summary>
        /// Both flags are read in create to fix each input's own read-only state, so they take
        /// effect on the inputs only if set before create runs.
        /// </summary>
        public bool isReadOnly { get; set; }

        public bool isFrameBeam { get; set; }

        private theme theme => ShafterPresentation.Current.lightThemeAlpha;

		private stylesheet editableStyle => ShafterPresentation.editableLabelStyle;

		private stylesheet readOnlyStyle => ShafterPresentation.readOnlyLabelStyle;

        /// <summary>
        /// Set in receiveProps from the results; it decides whether the yielding and inelastic LTB
        /// rows are shown.
        /// </summary>
        private bool displayLTBFields { get; set; }

        /// <summary>
        /// True only when the results use an unbraced length and the LTB rows are shown as well.
        /// </summary>
        private bool displayUnbracedLength { get; set; }

		public override void create()
		{
			base.create();
			this.flexureTitle = new PortableLabelView
			{
                Text = nl.strings / ixtaro.strings.deflection_limits.flexure_title,
				AdjustsFontSizeToFitWidth = true,
			};
            this.safetyFactorLabel = new PortableLabelView
            {
                Text = nl.strings / ixtaro.strings.deflection_limits.safety_factor,
                AdjustsFontSizeToFitWidth = true,
            };
            // allowNull lets the user clear the factor, in which case the computed default set in
            // receiveProps is shown.
            this.safetyFactor = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                structuredCaption = new SubscriptedText { Text = "Ω", Subscript = "b", },
                semantic = "dimensionless",
                analyticsEventName = "user-flexure-safety-factor",
                isReadOnly = this.isReadOnly || this.isFrameBeam,
                allowNull = true,
            };
            this.unbracedLengthLabel = new PortableLabelView
            {
                Text = nl.strings / ixtaro.strings.deflection_limits.unbraced_length,
                AdjustsFontSizeToFitWidth = true,
            };
            this.yieldingLabel = new PortableLabelView
            {
                Text = nl.strings / ixtaro.strings.deflection_limits.plastic_yielding_limit,
                AdjustsFontSizeToFitWidth = true,
            };
            this.inelasticLateralTorsionalBucklingLabel = new PortableLabelView
            {
                Text = nl.strings / ixtaro.strings.deflection_limits.inelastic_limit,
                AdjustsFontSizeToFitWidth = true,
            };
            // When no value is set, the caption labels the shown default as Lp and the empty
            // placeholder reads "span length".
            this.maxUnbracedLength = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                viewWithinScroll = this,
                emptyValue = "span length",
                labelFormatter = (string s, bool isSet) => isSet ? "Lb ≤ " + s
                                                                 : "Lb ≤ Lp = " + s,
                semantic = "length",
                analyticsEventName = "user-max-unbraced-length",
                isReadOnly = this.isReadOnly,
                allowNull = true,
            };

            // The read-only fields turn off input significant figures because they show computed
            // results, not user entries.
            this.lpReadOnly = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                structuredCaption = new SubscriptedText { Text = "L", Subscript = "p" },
                semantic = "length",
                isReadOnly = true,
                useInputSigFigs = false,
            };
            this.mpReadOnly = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                structuredCaption = new SubscriptedTextRatio {
                    Numerator = new SubscriptedText { Text = "M", Subscript = "p" },
                    Denominator = new SubscriptedText { Text = "Ω", Subscript = "b" },
                },
                semantic = "moment",
                isReadOnly = true,
                useInputSigFigs = false,
            };
            this.lrReadOnly = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                structuredCaption = new SubscriptedText { Text = "L", Subscript = "r" },
                semantic = "length",
                isReadOnly = true,
                useInputSigFigs = false,
            };
            this.mrReadOnly = new ValueWithUnitsInputView
            {
                numpadController = this.controller.inputFocusController,
                structuredCaption = new SubscriptedTextRatio
                {
                    Numerator = new SubscriptedText { Text = "M", Subscript = "r" },
                    Denominator = new SubscriptedText { Text = "Ω", Subscript = "b" },
                },
                semantic = "moment",
                isReadOnly = true,
                useInputSigFigs = false,
            };
            // mpReadOnly and mrReadOnly are left out of the stacked children; LayoutSubviews
            // places each one beside its Lp or Lr partner instead.
            this.layoutChildren = new IPortableView[] {
                this.flexureTitle,
                this.safetyFactorLabel,
                this.safetyFactor,
                this.unbracedLengthLabel,
                this.maxUnbracedLength,
                this.yieldingLabel,
                this.lpReadOnly,
                this.inelasticLateralTorsionalBucklingLabel,
                this.lrReadOnly,
            };
            this.addSubviews(this.layoutChildren);
            // They are still added as subviews so they draw, even though the vertical stack does
            // not position them.
            this.addSubviews(this.mpReadOnly, this.mrReadOnly);
        }

        public override void style()
        {
            base.style();
            var _theme = this.theme;
			styleLabel(flexureTitle);
            styleAuxLabel(safetyFactorLabel);
            // Editable inputs pass no base style, so styleInput picks the read-only or editable
            // style from their flags.
            styleInput(safetyFactor);
            styleAuxLabel(unbracedLengthLabel);
            styleInput(maxUnbracedLength);
            styleAuxLabel(yieldingLabel);
            // The result fields always get the read-only style, whatever the card's flags.
            styleInput(lpReadOnly, readOnlyStyle);
            styleInput(mpReadOnly, readOnlyStyle);
            styleAuxLabel(inelasticLateralTorsionalBucklingLabel);
            styleInput(lrReadOnly, readOnlyStyle);
            styleInput(mrReadOnly, readOnlyStyle);

            void styleLabel(PortableLabelView label)
            {
                label.Font = Presentation.Current.MediumFontBold;
                label.TextColor = _theme.none.foreground;
                label.desiredSize = (0, 0.75 * Presentation.Current.RowHeight);
            }
            void styleAuxLabel(PortableLabelView label)
            {
                label.Font = Presentation.Current.SmallFont;
                label.TextColor = _theme.subtle.foreground;
            }
            void styleInput(ValueWithUnitsInputView input, stylesheet? _baseStyle = null)
            {
                // An explicit base style wins; otherwise the read-only style is used if either the
                // input or the whole card is read-only.
                input.style = _baseStyle ?? (input.isReadOnly || this.isReadOnly
                                                  ? this.readOnlyStyle
                                                  : this.editableStyle);
                input.subtleStyle = default(stylesheet).with(_theme.subtle);
            }
        }

        public override void wireEvents()
        {
            void wire(ValueWithUnitsInputView input,
                      Action<FlexureCard, BeamDesignViewController, value_with_units?> setter)
            {
                // The setter is an edit action that gets the card, the controller and the new
                // value, which may be null when the field is cleared.
                input.onValueChanged = (value) => setter(this, this.controller, value);
                // Persisting is delegated to the view model controller, so each committed edit can
                // be saved.
                input.onPersist = this.controller.viewModelController.persist;
            }

            // Do NOT set the order of these. This must symmetric to unwireEvents().
            base.wireEvents();
            wire(safetyFactor, edit.Limits.setFlexureSafetyFactor);
            wire(maxUnbracedLength, edit.Limits.setUnbracedLengthValueWrite);
        }

        public override void unwireEvents()
        {
            void unwire(ValueWithUnitsInputView input)
            {
                // Both handlers are cleared, so a detached card no longer forwards edits or
                // persists through the controller.
                input.onValueChanged = null;
                input.onPersist = null;
            }

            base.unwireEvents();
            unwire(safetyFactor);
            unwire(maxUnbracedLength);
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            
            double gap = Presentation.Current.Margin;
            // Splits a's stacked frame into two halves with a gap between them; for example, a
            // width of 300 and a gap of 10 give each half round(145) = 145, with b starting at X +
            // 155.
            void layoutOnSameRow(APortableView a, APortableView b)
            {
                rectangle aFrame = a.frame;
                a.frame = new rectangle(aFrame.X, aFrame.Y,
                                        Math.Round(0.5 * (aFrame.Width - gap)), aFrame.Height);
                b.frame = new rectangle(Math.Round(aFrame.Right - 0.5 * (aFrame.Width - gap)),
                                        aFrame.Y, 
                                        Math.Round(0.5 * (aFrame.Width - gap)), aFrame.Height);
                // b is outside the stacked children, so its visibility is applied here from hide
                // whenever hide has a value.
                if (b.hide != null) b.hidden = b.hide.Value;
            }
            layoutOnSameRow(lpReadOnly, mpReadOnly);
            layoutOnSameRow(lrReadOnly, mrReadOnly);
        }

        public void receiveProps()
        {
            // The design model supplies the user's entries; calc is null until full results exist,
            // so every derived value below must handle null.
            var design = this.controller.model.design;
            full_results? calc = this.controller.state.full;

            // Safety factor.
            safetyFactor.value = new NumpadState
            {
                value = ((double?)design.limits.flexureSafetyFactor)
                            * DimensionlessUnits.Dimensionless,
                MinValue = ValueWithUnitsExtensions.withUnitsOf(1.0, MeasurementType.Dimensionless),
                MaxValue = ValueWithUnitsExtensions.withUnitsOf(10.0, MeasurementType.Dimensionless),
                semantic = "dimensionless",
            };
            // The computed safety factor is the fallback that is shown when the user leaves the
            // field empty.
            safetyFactor.defaultValue = calc?.flexure.safetyFactor
                .withUnitsOf(MeasurementType.Dimensionless);

            // Maximum unbraced length.
            maxUnbracedLength.value = new NumpadState
            {
                value = design.limits.unbracedLength,
                MinValue = ValueWithUnitsExtensions.withUnitsOf(0.0, MeasurementType.Length),
                minValueIsExclusive = true,
                MaxValue = calc?.flexure.maxSpanLength
                                                ?.withUnitsOf(MeasurementType.Length),
                semantic = "length",
            };
            maxUnbracedLength.defaultValue = calc?.flexure.unbracedLength
                                                          ?.withUnitsOf(MeasurementType.Length);

            // Yielding check info.
            lpReadOnly.value = new NumpadState
            {
                value = calc?.flexure.ltb?.Lp / this.controller.userUnits["length"],
                semantic = "length",
            };
            mpReadOnly.value = new NumpadState
            {
                value = calc?.flexure.Mp_allowed / this.controller.userUnits["moment"],
                semantic = "moment",
            };

            // Inelastic lateral-torsional buckling check info.
            lrReadOnly.value = new NumpadState
            {
                value = calc?.flexure.ltb?.Lr / this.controller.userUnits["length"],
                semantic = "length",
            };
            mrReadOnly.value = new NumpadState
            {
                value = calc?.flexure.Mr_allowed / this.controller.userUnits["moment"],
                semantic = "moment",
            };

            // Hide and show the check part of the card as needed.
            this.displayLTBFields = calc?.flexure.usesLTB ?? false;
            // Unbraced length is shown only inside the LTB group; for example, usesUnbracedLength
            // true with usesLTB false keeps it hidden.
            this.displayUnbracedLength = (calc?.flexure.usesUnbracedLength ?? false)
                                            && this.displayLTBFields;
            #pragma warning disable CS0618 // Type or member is obsolete
            // The safety factor stays visible for an LTB check, or when the results include a
            // flexure limit plot.
            bool limit = this.displayLTBFields
                            || calc?.limitPlots?.flexureLimit != null;
            #pragma warning restore CS0618 // Type or member is obsolete
            this.safetyFactorLabel.hide = !limit;
            this.safetyFactor.hide = !limit;

            this.yieldingLabel.hide = !this.displayLTBFields;
            this.lpReadOnly.hide = !this.displayLTBFields;
            this.mpReadOnly.hide = !this.displayLTBFields;
            this.inelasticLateralTorsionalBucklingLabel.hide = !this.displayLTBFields;
            this.lrReadOnly.hide = !this.displayLTBFields;
            this.mrReadOnly.hide = !this.displayLTBFields;

            this.unbracedLengthLabel.hide = !this.displayUnbracedLength;
            this.maxUnbracedLength.hide = !this.displayUnbracedLength;

            // Values and visibility have both changed, so the whole card and its children are
            // redrawn.
            invalidateThisAndChildren();
        }

	}
}

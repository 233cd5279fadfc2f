/*
 * Builds an editable card for the tension limit inputs: the yielding safety factor Ωt, the rupture
 * safety factor Ωtr and the effective net area factor U·An/Ag. The rupture factor and area factor
 * sit under a rupture subtitle. create builds the labels and inputs, and style applies fonts and
 * read-only or editable styles. wireEvents connects each input to its Limits edit setter and to
 * persist, and unwireEvents clears those handlers. receiveProps loads values, bounds and result
 * defaults into the inputs. It shows the yielding row only when results include an allowed
 * yielding limit, and shows the whole rupture section only when they include an allowed rupture
 * limit.
 */
using jalrofen.app;
using jalrofen.view;
using ixsavo.view.design.numpad;
using System;
using core = jalrofen.core;
using config = jalrofen.config;
using drawing = ixtaro.drawing;
using strings = ixtaro.strings;
using nls = jalrofen.apps.nls.nl;
using ixtaro.numerics;
using jalrofen.config;

namespace ixsavo.view.design.cards;

class TensionCard : LimitsInputCard, jalrofen.apps.view.PropsReceiver
{
	/// <summary>
	/// Both flags are read in create, so they must be set before create; later changes only affect
	/// styling.
	/// </summary>
	public bool isReadOnly { get; set; }
	public bool isFrameBeam { get; set; }

	PortableLabelView tensionTitle;
	PortableLabelView yieldingSafetyFactorLabel;
    ValueWithUnitsInputView yieldingSafetyFactor;
	PortableLabelView ruptureTitle;
	PortableLabelView ruptureSafetyFactorLabel;
    ValueWithUnitsInputView ruptureSafetyFactor;
	PortableLabelView effectiveNetAreaFactorLabel;
	ValueWithUnitsInputView effectiveNetAreaFactor;

	core.config.theme theme => app.IxsavoPresentation.Current.lightThemeAlpha;
	config.stylesheet editableStyle => app.IxsavoPresentation.editableLabelStyle;
	config.stylesheet readOnlyStyle => app.IxsavoPresentation.readOnlyLabelStyle;

	public override void create()
	{
		base.create();

		tensionTitle = new PortableLabelView
			{Text = nls.strings / strings.deflection_limits.tension_title, AdjustsFontSizeToFitWidth = true};
		yieldingSafetyFactorLabel = new PortableLabelView
			{Text = nls.strings / strings.deflection_limits.safety_factor, AdjustsFontSizeToFitWidth = true };

		// A frame beam makes both safety factors read-only even on an editable card.
		yieldingSafetyFactor = new ValueWithUnitsInputView()
		{
			numpadController = controller.inputFocusController,
			viewWithinScroll = this,
			structuredCaption = new drawing.structuredtext.SubscriptedText
				{Text = "Ω", Subscript = "t"},
			semantic = "dimensionless",
			analyticsEventName = "user-tension-yielding-safety-factor",
			isReadOnly = isReadOnly || isFrameBeam,
			allowNull = true,
		};

		ruptureTitle = new PortableLabelView
			{Text = nls.strings / strings.deflection_limits.rupture_title, AdjustsFontSizeToFitWidth = true};
		ruptureSafetyFactorLabel = new PortableLabelView
			{Text = nls.strings / strings.deflection_limits.safety_factor, AdjustsFontSizeToFitWidth = true};

		ruptureSafetyFactor = new ValueWithUnitsInputView()
		{
			numpadController = controller.inputFocusController,
			viewWithinScroll = this,
			structuredCaption = new drawing.structuredtext.SubscriptedText
				{ Text = "Ω", Subscript = "tr" },
			semantic = "dimensionless",
			analyticsEventName = "user-tension-rupture-safety-factor",
			isReadOnly = isReadOnly || isFrameBeam,
			allowNull = true,
		};

		effectiveNetAreaFactorLabel = new PortableLabelView
			{Text = nls.strings / strings.deflection_limits.effective_net_area_factor, AdjustsFontSizeToFitWidth = true};

		// This input follows isReadOnly alone, so it stays editable on a frame beam.
		effectiveNetAreaFactor = new ValueWithUnitsInputView
		{
			numpadController = controller.inputFocusController,
			labelFormatter = (s, _) => "U*An/Ag = " + s,
			semantic = "dimensionless",
			analyticsEventName = "user-effective-net-area-factor",
			isReadOnly = isReadOnly,
			allowNull = true,
		};

		layoutChildren = new IPortableView []
		{
			tensionTitle,
			yieldingSafetyFactorLabel,
			yieldingSafetyFactor,
			ruptureTitle,
			ruptureSafetyFactorLabel,
			ruptureSafetyFactor,
			effectiveNetAreaFactorLabel,
			effectiveNetAreaFactor,
		};
		addSubviews(layoutChildren);
	}

	public override void style()
	{
		base.style();

		var (theme, dmy) = ( this.theme, this );

		void styleTitle(PortableLabelView label)
		{
			label.Font = Presentation.Current.MediumFontBold;
			label.TextColor = theme.none.foreground;
			label.desiredSize = ( 0, 0.75f * Presentation.Current.RowHeight );
		}

		// A subtitle is smaller than the title but uses the same reduced row height, which sets
		// the rupture section apart under the tension title.
		void styleSubtitle(PortableLabelView label)
		{
			label.Font = Presentation.Current.SmallFontBold;
			label.TextColor = theme.subtle.foreground;
			label.desiredSize = ( 0, 0.75f * Presentation.Current.RowHeight );
		}

		void styleLabel(PortableLabelView label)
		{
			label.Font = Presentation.Current.SmallFont;
			label.TextColor = theme.subtle.foreground;
		}

		// Any input that is read-only, or any input on a read-only card, gets readOnlyStyle; no
		// call here passes _baseStyle.
		void styleInput(ValueWithUnitsInputView input, config.stylesheet? _baseStyle = null )
		{
			var baseStyle = input.isReadOnly || dmy.isReadOnly ? dmy.readOnlyStyle : dmy.editableStyle;
			input.style = _baseStyle ?? baseStyle;
			input.subtleStyle = new config.stylesheet().with( theme.subtle );
		}

		styleTitle( tensionTitle );
		styleLabel( yieldingSafetyFactorLabel );
		styleInput( yieldingSafetyFactor );
		styleSubtitle( ruptureTitle );
		styleLabel( ruptureSafetyFactorLabel );
		styleInput( ruptureSafetyFactor );
		styleLabel( effectiveNetAreaFactorLabel );
		styleInput( effectiveNetAreaFactor );
	}

    public override void wireEvents()
	{
		base.wireEvents();

        // The setter receives the card, the controller at the moment of change and the new value,
        // which may be null because the inputs allow null.
        void wire(ValueWithUnitsInputView input, Action<TensionCard, controller.BeamDesignViewController, ixtaro.numerics.value_with_units?> setter)
		{
			input.onValueChanged = value => setter( this, controller, value );
			input.onPersist = controller.viewModelController.persist;
		}

		wire( yieldingSafetyFactor, design.controller.edit.Limits.setTensionYieldingSafetyFactor );
		wire( ruptureSafetyFactor, design.controller.edit.Limits.setTensionRuptureSafetyFactor );
		wire( effectiveNetAreaFactor, design.controller.edit.Limits.setEffectiveNetAreaFactor );
    }

    public override void unwireEvents()
	{
		base.unwireEvents();

        // Nulling both handlers detaches all three inputs from the edit setters and persist.
        void unwire(ValueWithUnitsInputView input)
		{
			input.onValueChanged = null;
			input.onPersist = null;
		}

		unwire( yieldingSafetyFactor );
		unwire( ruptureSafetyFactor );
		unwire( effectiveNetAreaFactor );
	}

	public void receiveProps()
    {
		// results may be null, and the ?. chains below turn that into null defaults and hidden
		// rows.
		var (data, results) = ( controller.model.design, controller.state.full );

		// The yielding and rupture factors share the same 1 to 10 bounds.
		yieldingSafetyFactor.value = new view.numpad.NumpadState()
		{
			value = ((double?)data.limits.tensionYieldingSafetyFactor) * ixtaro.numerics.DimensionlessUnits.Dimensionless,
			MinValue = 1.0.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ),
			MaxValue = 10.0.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ),
            semantic = "dimensionless",
        };
		// The pattern variables tensionY and tensionR are scoped to the whole method, so they need
		// distinct names.
		yieldingSafetyFactor.defaultValue = results?.tension is { } tensionY ? tensionY.yieldingSafetyFactor.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ) : null;

		ruptureSafetyFactor.value = new view.numpad.NumpadState()
		{
			value = ((double?)data.limits.tensionRuptureSafetyFactor) * ixtaro.numerics.DimensionlessUnits.Dimensionless,
			MinValue = 1.0.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ),
			MaxValue = 10.0.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ),
            semantic = "dimensionless",
        };
		ruptureSafetyFactor.defaultValue = results?.tension is { } tensionR ? tensionR.ruptureSafetyFactor.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ) : null;

		// The minimum of 0 is exclusive and the maximum is 1, so 0 is rejected, while 0.85 and 1
		// are accepted.
		effectiveNetAreaFactor.value = new view.numpad.NumpadState()
		{
			value = ((double?)data.limits.effectiveNetAreaFactor) * ixtaro.numerics.DimensionlessUnits.Dimensionless,
			MinValue = 0.0.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ),
			MaxValue = 1.0.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ),
			minValueIsExclusive = true,
			semantic = "dimensionless",
        };
		// The default is the area factor from the tension results, or null when results or tension
		// are missing.
		effectiveNetAreaFactor.defaultValue = ((double?)results?.tension?.effectiveNetAreaFactor) * ixtaro.numerics.DimensionlessUnits.Dimensionless;

		// Example: a tension limit with allowedYielding but no allowedRupture shows the yielding
		// row and hides the rupture subtitle, its factor and the net area factor; the tension
		// title is always shown.
		var (anyLimitYielding, anyLimitRupture) = (
			results?.limitPlots?.tensionLimit?.allowedYielding != null,
			results?.limitPlots?.tensionLimit?.allowedRupture != null );
		yieldingSafetyFactorLabel.hide = !anyLimitYielding;
		yieldingSafetyFactor.hide = !anyLimitYielding;
		ruptureTitle.hide = !anyLimitRupture;
		ruptureSafetyFactorLabel.hide = !anyLimitRupture;
		ruptureSafetyFactor.hide = !anyLimitRupture;
		effectiveNetAreaFactorLabel.hide = !anyLimitRupture;
		effectiveNetAreaFactor.hide = !anyLimitRupture;

		// The redraw is requested once, after all values and visibility flags have been set.
		invalidateThisAndChildren();
    }
}

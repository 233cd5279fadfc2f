/*
 * Builds an editable card for the two shear limit inputs: a dimensionless safety factor Ωv and a
 * transverse stiffener spacing length. create builds the labels and inputs, and style applies
 * fonts, colours and read-only or editable styles. wireEvents sends each input change through a
 * Limits edit setter along with the card and controller, and unwireEvents removes those handlers.
 * receiveProps copies the design's limit values, bounds and result defaults into the inputs. It
 * also hides each row when the results don't call for it.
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

class ShearCard : LimitsInputCard
{
	/// <summary>
	/// Both flags are read in create when the inputs are built, so they must be set before create;
	/// the inputs' own read-only state won't follow later changes, though style re-reads
	/// isReadOnly.
	/// </summary>
	public bool isReadOnly { get; set; }
	public bool isFrameBeam { get; set; }

	PortableLabelView shearTitle;
    PortableLabelView safetyFactorLabel;
	ValueWithUnitsInputView safetyFactor;
	PortableLabelView transverseStiffenerSpacingLabel;
	ValueWithUnitsInputView stiffenerClearDistance;

	core.config.theme theme => app.IxsavoPresentation.Current.lightThemeAlpha;
	config.stylesheet editableStyle => app.IxsavoPresentation.editableLabelStyle;
    config.stylesheet readOnlyStyle => app.IxsavoPresentation.readOnlyLabelStyle;

	public override void create()
	{
		base.create();

		shearTitle = new PortableLabelView
			{Text = nls.strings / strings.deflection_limits.shear_title, AdjustsFontSizeToFitWidth = true};
		safetyFactorLabel = new PortableLabelView
			{Text = nls.strings / strings.deflection_limits.safety_factor, AdjustsFontSizeToFitWidth = true };

		// A frame beam makes the safety factor read-only even when the card itself is editable.
		safetyFactor = new ValueWithUnitsInputView()
		{
			numpadController = controller.inputFocusController,
			viewWithinScroll = this,
			structuredCaption = new drawing.structuredtext.SubscriptedText
				{Text = "Ω", Subscript = "v"},
			semantic = "dimensionless",
			analyticsEventName = "user-shear-safety-factor",
			isReadOnly = isReadOnly || isFrameBeam,
			allowNull = true,
        };

		transverseStiffenerSpacingLabel = new PortableLabelView
			{Text = nls.strings / strings.deflection_limits.transverse_stiffener_spacing, AdjustsFontSizeToFitWidth = true};

		// Unlike the safety factor, this input is read-only only through isReadOnly, not for frame
		// beams.
		stiffenerClearDistance = new ValueWithUnitsInputView
		{
			numpadController = controller.inputFocusController,
			viewWithinScroll = this,
			labelFormatter = (s, _) => "a = " + s,
			semantic = "length",
			analyticsEventName = "user-stiffener-clear-distance",
			isReadOnly = isReadOnly,
			allowNull = true,
		};

		layoutChildren = new IPortableView []
		{
			shearTitle,
			safetyFactorLabel,
			safetyFactor,
			transverseStiffenerSpacingLabel,
			stiffenerClearDistance,
		};
		addSubviews(layoutChildren);
	}

	public override void style()
	{
		base.style();

		// The theme and the card are captured in locals so the local style functions below can use
		// them.
		var (theme, dms) = ( this.theme, this );

		void styleTitle(PortableLabelView label)
		{
			label.Font = Presentation.Current.MediumFontBold;
			label.TextColor = theme.none.foreground;
			label.desiredSize = (0, 0.75f * Presentation.Current.RowHeight);
		}

		void styleLabel(PortableLabelView label)
		{
			label.Font = Presentation.Current.SmallFont;
			label.TextColor = theme.subtle.foreground;
		}

		// An explicit _baseStyle overrides the choice; no call here passes one.
		void styleInput(ValueWithUnitsInputView input, config.stylesheet? _baseStyle = null)
		{
			// Example: a frame beam on an editable card gets readOnlyStyle for the safety factor
			// but editableStyle for the stiffener distance.
			var baseStyle = input.isReadOnly || dms.isReadOnly ? dms.readOnlyStyle : dms.editableStyle;
			input.style = _baseStyle ?? baseStyle;
			input.subtleStyle = new config.stylesheet().with( theme.subtle );
		}

		styleTitle( shearTitle );
		styleLabel( safetyFactorLabel );
		styleInput( safetyFactor );
		styleLabel( transverseStiffenerSpacingLabel );
		styleInput( stiffenerClearDistance );
	}

    public override void wireEvents()
	{
		base.wireEvents();

        // The lambda reads controller each time a value changes, while onPersist is bound to the
        // viewModelController present at wiring time.
        void wire(ValueWithUnitsInputView input, Action<ShearCard, controller.BeamDesignViewController, ixtaro.numerics.value_with_units?> setter)
		{
			input.onValueChanged = value => setter( this, controller, value );
			input.onPersist = controller.viewModelController.persist;
		}

		wire( safetyFactor, design.controller.edit.Limits.setShearSafetyFactor );
		wire( stiffenerClearDistance, design.controller.edit.Limits.setStiffenerClearDistance );
    }

    public override void unwireEvents()
	{
		base.unwireEvents();

        // Clearing both handlers stops the inputs from calling the edit setters or persist after
        // unwiring.
        void unwire(ValueWithUnitsInputView input)
		{
			input.onValueChanged = null;
			input.onPersist = null;
		}

		unwire( safetyFactor );
		unwire( stiffenerClearDistance );
	}

	public void receiveProps()
    {
		// results may be null, so every read from it below goes through ?. and yields null rather
		// than throwing.
		var (data, results) = ( controller.model.design, controller.state.full );

		// The factor is cast to double? before the unit is applied, and the entry is bounded to 1
		// through 10.
		safetyFactor.value = new view.numpad.NumpadState()
		{
			value = ((double?)data.limits.shearSafetyFactor) * ixtaro.numerics.DimensionlessUnits.Dimensionless,
			MinValue = 1.0.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ),
			MaxValue = 10.0.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ),
            semantic = "dimensionless",
        };
		// The default shown for an empty input is the safety factor from the shear results, or
		// null when there are none.
		safetyFactor.defaultValue = results?.shear is { } shear ? shear.safetyFactor.withUnitsOf( ixtaro.numerics.MeasurementType.Dimensionless ) : null;

		// The spacing is already a unit value; its minimum of 0 is exclusive, so 0 is rejected,
		// and there is no maximum.
		stiffenerClearDistance.value = new view.numpad.NumpadState()
		{
			value = data.limits.transverseStiffenerSpacing,
			MinValue = 0.0.withUnitsOf( ixtaro.numerics.MeasurementType.Length ),
			minValueIsExclusive = true,
			semantic = "length",
        };
		// The default comes from the results' stiffener spacing and the user's "length" unit, and
		// is null when results or shear are missing.
		stiffenerClearDistance.defaultValue = ((double?)results?.shear?.stiffenerSpacing) / controller.userUnits[ "length" ];

		// The `== true` treats a missing shear result the same as false.
		var (anyLimit, displayStiffenerSpacing) = (
			results?.limitPlots?.shearLimit != null,
			results?.shear?.displayStiffenerSpacing == true );
		// The safety factor row shows only when results contain a shear limit plot, and the
		// spacing row only when results ask to display it.
		safetyFactorLabel.hide = !anyLimit;
		safetyFactor.hide = !anyLimit;
		transverseStiffenerSpacingLabel.hide = !displayStiffenerSpacing;
		stiffenerClearDistance.hide = !displayStiffenerSpacing;

		invalidateThisAndChildren();
    }
}

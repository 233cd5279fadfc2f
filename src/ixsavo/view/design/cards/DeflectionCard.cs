/*
 * Builds an input card for the deflection limit, entered as the denominator n of L/n. create
 * builds a title, a label and one input; style applies fonts and the editable or read-only look;
 * wireEvents sends each edit to the edit controller. receiveProps copies the design's current
 * denominator into the input, with a minimum of 10. create must run before the other methods,
 * since they use the views it assigns.
 */
using jalrofen.app;
using jalrofen.apps;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.design.controller;
using ixsavo.view.design.controller.edit;
using ixsavo.view.design.numpad;
using ixsavo.view.numpad;
using strings = ixtaro.strings.deflection_beam_properties;
using symbols = ixtaro.strings.deflection_symbols;
using labels = ixtaro.strings.deflection_labels;

namespace ixsavo.view.design.cards
{
	class DeflectionCard : LimitsInputCard
	{
		/// <summary>
		/// Read in create and in style, so it must be set before create to make the input
		/// read-only.
		/// </summary>
		public bool isReadOnly { get; set; }

		private PortableLabelView cardTitle;
		private PortableLabelView deflectionLimitLabel;
		private ValueWithUnitsInputView deflectionLimitDenominatorInput;

		private jalrofen.core.config.theme theme => IxsavoPresentation.Current.lightThemeAlpha;
		private jalrofen.config.stylesheet editableStyle => IxsavoPresentation.editableLabelStyle;
		private jalrofen.config.stylesheet readOnlyStyle => IxsavoPresentation.readOnlyLabelStyle;

		public override void create()
		{
			base.create();

			cardTitle = new PortableLabelView { Text = nl.strings / labels.deflection, AdjustsFontSizeToFitWidth = true };

			deflectionLimitLabel = new PortableLabelView { Text = nl.strings / strings.deflection_limit, AdjustsFontSizeToFitWidth = true };
			deflectionLimitDenominatorInput = new ValueWithUnitsInputView
			{
				numpadController = controller.inputFocusController,
				viewWithinScroll = this,
				labelFormatter = (s, n) => nl.strings / symbols.delta_limit_symbol + " = L/" + s,
				semantic = "dimensionless",
				analyticsEventName = "user-deflection-limit-denominator",
				isReadOnly = isReadOnly,
				allowNull = true
			};

			layoutChildren = new IPortableView[]
			{
				cardTitle,
				deflectionLimitLabel, deflectionLimitDenominatorInput
			};
			addSubviews(layoutChildren);
		}

		public override void style()
		{
			base.style();

			var _theme = theme;
			void style(PortableLabelView label)
			{
				label.Font = Presentation.Current.MediumFontBold;
				label.TextColor = _theme.none.foreground;
				label.desiredSize = new Vector(0, 0.75 * Presentation.Current.RowHeight);
			}
			void subtleStyle(PortableLabelView label) { label.Font = Presentation.Current.SmallFont; label.TextColor = _theme.subtle.foreground; }
			// A style passed in wins; otherwise the read-only style applies if either the input or
			// the card is read-only.
			void styleInput(ValueWithUnitsInputView input, jalrofen.config.stylesheet? _baseStyle = null)
			{
				var baseStyle = (input.isReadOnly || isReadOnly) ? readOnlyStyle : editableStyle;
				input.style = _baseStyle ?? baseStyle;
				input.subtleStyle = default(jalrofen.config.stylesheet).with(_theme.subtle);
			}

			style(cardTitle);
			subtleStyle(deflectionLimitLabel);
			styleInput(deflectionLimitDenominatorInput);
		}

		public override void wireEvents()
		{
			base.wireEvents();

			// Only the value in default units is passed on, as a plain number or null, along with
			// this card as the source of the write.
			deflectionLimitDenominatorInput.onValueChanged = value =>
				controller.editController.handleDeflectionLimitDenominatorWrite(value?.ValueInDefaultUnits, this);
			deflectionLimitDenominatorInput.onPersist = this.controller.viewModelController.persist;
		}

		public override void unwireEvents()
		{
			base.unwireEvents();
			// Both callbacks are cleared so the input keeps no reference to the controller after
			// unwiring.
			deflectionLimitDenominatorInput.onValueChanged = null;
			deflectionLimitDenominatorInput.onPersist = null;
		}


		public void receiveProps(BeamAnalysisModel design)
		{
			// A null denominator stays null through the ?. call, so an empty limit reaches the
			// input unchanged. No maximum is set, only a minimum of 10.
			deflectionLimitDenominatorInput.value = new()
			{
				value = ((double?)design.limits.deflectionLimitDenominator)?.withUnitsOf(MeasurementType.Dimensionless),
				semantic = "dimensionless",
				MinValue = 10.0.withUnitsOf(MeasurementType.Dimensionless)
			};

			invalidateThisAndChildren();
		}
	}
}

/*
 * Shows a beam's length, optional angle and an optional beam-weight toggle with read-only linear
 * and total weight readouts, and sends user edits back through the controller. create builds the
 * views, but angle views exist only when App.Current.isPlus and weight views only when
 * App.Current.isPremium, so later methods null-check those fields. style, wireEvents and
 * LayoutSubviews then act on whichever views exist, while receiveProps copies values from
 * controller.state and the model into the inputs, sets visibility and triggers a relayout.
 * isReadOnly and isFrameBeam are read inside create, so they must be set before it runs.
 */
using System;
using System.Linq;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.components;
using ixsavo.view.design.controller.edit;
using ixsavo.view.design.numpad;
using ixsavo.view.numpad;
using jalrofen;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using jalrofen.view;
using nl = jalrofen.apps.nls.nl;

namespace ixsavo.view.design.cards
{
	class BeamCard : Card
	{
		public bool isReadOnly { get; set; }
		/// <summary>
		/// When set, the length and angle inputs become read-only in create, but the weight toggle
		/// stays enabled unless isReadOnly is also set.
		/// </summary>
		public bool isFrameBeam { get; set; }
		/// <summary>
		/// Applied only in receiveProps, where it also hides the weight readouts.
		/// </summary>
		public bool hideLengthAndAngle { get; set; }

		PortableLabelView beamLengthLabel;
		PortableLabelView beamAngleLabel;
		ValueWithUnitsInputView beamLengthInput;
		ValueWithUnitsInputView beamAngleInput;
		MenuButton enableWeightButton;
		ValueWithUnitsInputView totalWeight;
		ValueWithUnitsInputView linearWeight;

		theme theme => ShafterPresentation.Current.lightThemeAlpha;
		stylesheet editableStyle => ShafterPresentation.editableLabelStyle;
		stylesheet readOnlyStyle => ShafterPresentation.readOnlyLabelStyle;

		/// <summary>
		/// Treated as off when the model has no design.
		/// </summary>
		bool applyBeamWeight => controller.model.design?.applyBeamWeight ?? false;

		/// <summary>
		/// Both arrays are rebuilt on each access and can hold null entries for views that create
		/// skipped; they drive the two-column layout and its height measurement.
		/// </summary>
		IPortableView[] leftColumn =>
			new IPortableView[] { beamLengthLabel, beamLengthInput, beamAngleLabel, beamAngleInput };
		IPortableView[] rightColumn =>
			new IPortableView[] { enableWeightButton, linearWeight, totalWeight };

		public override void create()
		{
			base.create();

			// Label for beam length
			beamLengthLabel = new PortableLabelView
			{
				Text = nl.strings / ixtaro.strings.deflection_beam_properties.beam_length,
				AdjustsFontSizeToFitWidth = true,
			};

			// NumberInput for beam length
			beamLengthInput = new ValueWithUnitsInputView
			{
				numpadController = controller.inputFocusController,
				viewWithinScroll = this,
				labelFormatter = (string s, bool _) => nl.strings / ixtaro.strings.deflection_symbols.length_symbol + " = " + s,
				semantic = "length",
				analyticsEventName = "user-beam-length",
				isReadOnly = isReadOnly || isFrameBeam,
				allowNull = false,
			};

			if (App.Current.isPlus) {
				// Label for beam angle
				beamAngleLabel = new PortableLabelView
				{
					Text = nl.strings / ixtaro.strings.deflection_beam_properties.beam_angle,
					AdjustsFontSizeToFitWidth = true,
				};

				// NumberInput for beam angle
				beamAngleInput = new ValueWithUnitsInputView
				{
					numpadController = controller.inputFocusController,
					viewWithinScroll = this,
					labelFormatter = (string s, bool _) =>
						nl.strings / ixtaro.strings.deflection_symbols.angle_symbol + " = " + s,
					semantic = "angle",
					analyticsEventName = "user-beam-angle",
					isReadOnly = isReadOnly || isFrameBeam,
					allowNull = true,
					enableFlipSignButton = true
				};
			}

			if (App.Current.isPremium) {
				enableWeightButton = new MenuButton
				{
					disabled = isReadOnly,
					hapticStrength = HapticFeedback.click,
					leftIcon = "\uF14A",
					Caption = nl.strings / ixtaro.strings.deflection_ctas.apply_beam_weight,
					paddingH = 0,
					spacing = Presentation.Current.Margin,
					autoIconWidth = true
				};

				// Display-only readouts filled by receiveProps; useInputSigFigs is turned off for
				// both.
				linearWeight = new ValueWithUnitsInputView
				{
					numpadController = controller.inputFocusController,
					structuredCaption = new SubscriptedText { Text = "W" },
					isReadOnly = true,
					useInputSigFigs = false
				};
				totalWeight = new ValueWithUnitsInputView
				{
					numpadController = controller.inputFocusController,
					structuredCaption = new SubscriptedText { Text = "W", Subscript = "total" },
					isReadOnly = true,
					useInputSigFigs = false
				};
			}

			// This order is the single-column stacking order; entries may be null, so only
			// non-null views are added as subviews.
			layoutChildren = new IPortableView[] {
				beamLengthLabel,
				beamLengthInput,
				beamAngleLabel,
				beamAngleInput,
				enableWeightButton,
				linearWeight,
				totalWeight
			};
			addSubviews(layoutChildren.notNull().toArray());
		}

		public override void style()
		{
			base.style();

			var _theme = theme;

			// Beam length style helper
			void _styleLabel(PortableLabelView label) {
				label.Font = Presentation.Current.SmallFont;
				label.TextColor = _theme.subtle.foreground;
			}
			void _styleInput(
				ValueWithUnitsInputView input,
				stylesheet? _baseStyle)
			{
				// An input gets the read-only look if either it or the whole card is read-only,
				// unless a base style is passed, which always wins.
				var style = input.isReadOnly || isReadOnly
					? readOnlyStyle
					: editableStyle;
				input.style = _baseStyle ?? style;
				input.subtleStyle = default(stylesheet).with(_theme.subtle);
			}

			// Beam length
			if (beamLengthInput != null) {
				_styleLabel(beamLengthLabel);
				_styleInput(beamLengthInput, null);
			}

			// Beam angle
			if (beamAngleInput != null) {
				_styleLabel(beamAngleLabel);
				_styleInput(beamAngleInput, null);
			}

			// Enable weight
			if (enableWeightButton != null) {
				var style = _theme.baseStyle;
				style.Font = Presentation.Current.SmallFont;
				enableWeightButton.style(_theme, style, default, normalStyle: _theme.subtle);

				// Total weight
				_styleInput(linearWeight, readOnlyStyle);
				_styleInput(totalWeight, readOnlyStyle);
			}
		}

		public override void wireEvents()
		{
			base.wireEvents();

			// Beam length input handler
			beamLengthInput.onValueChanged = (value_with_units? value) => {
				Beam.handleBeamLengthWrite(value!.Value, controller, this);
			};
			beamLengthInput.onPersist = controller.viewModelController.persist;

			// Beam angle input handler
			if (beamAngleInput != null) {
				beamAngleInput.onValueChanged = (value_with_units? value) => {
					Beam.handleBeamAngleWrite(value, controller, this);
				};
				beamAngleInput.onPersist = controller.viewModelController.persist;
			}

			// Beam weight handlers
			if (enableWeightButton != null) {
				enableWeightButton.Action = (IPortableView _) => {
					Beam.applyEnableWeightToggle(controller, this);
				};
			}
		}

		public override void unwireEvents() {
			base.unwireEvents();

			// Mirrors wireEvents, using the same null checks for the tier-gated views.
			beamLengthInput.onValueChanged = null;
			beamLengthInput.onPersist = null;

			if (beamAngleInput != null) {
				beamAngleInput.onValueChanged = null;
				beamAngleInput.onPersist = null;
			}

			if (enableWeightButton != null) {
				enableWeightButton.Action = null;
			}
		}

		public override void LayoutSubviews()
		{
			// Enable weight layout
			if (enableWeightButton != null) {
				enableWeightButton.desiredSize = (0, 0.5 * Presentation.Current.RowHeight);
				enableWeightButton.margin = new Padding { bottom = Presentation.Current.MarginHalf };
			}

			// Desired size is full width, margined with gutters and margins
			var availableFrame = frame.OfSameSize();
			var gutter = Presentation.Current.Margin;
			// Example: frame width 400, Margin 16, horizontal padding 32 and maxTextBoxWidth 200
			// give fullWidth 384 and a column width of min(176, 200) = 176.
			var fullWidth = availableFrame.Width - gutter;
			var textInputWidth = Math.Round(Math.Min(
				(fullWidth - padding.Horizontal) / 2,
				Presentation.Current.maxTextBoxWidth
			));
			// Centers two columns plus the gutter; with the numbers above, xPos = round(0.5 * (400
			// - 352 - 16)) = 16.
			var xPos = Math.Round(0.5 * (availableFrame.Width - 2 * textInputWidth - gutter));

			// Two columns need both a frame wider than the extra-small breakpoint and the premium
			// tier; otherwise everything stacks in one column as wide as both columns plus the
			// gutter.
			if (frame.Width > Presentation.Current.xSmallScreenBreakpoint && App.Current.isPremium) {
				var columnWidth = Math.Round(textInputWidth);
				var yPos = padding.top;

				VerticalStackLayout.layout(
					leftColumn,
					(xPos, yPos),
					columnWidth
				);
				VerticalStackLayout.layout(
					rightColumn,
					(xPos + columnWidth + gutter, yPos),
					columnWidth
				);
			} else {
				// Single column
				var columnWidth = textInputWidth + gutter + textInputWidth;
				VerticalStackLayout.layout(
					layoutChildren ?? Array.Empty<IPortableView>(),
					(xPos, padding.top),
					columnWidth
				);
			}
		}

		/// <summary>
		/// Picks one or two columns from the width alone, then adds vertical padding to the stacked
		/// height, or to the taller column.
		/// </summary>
		public override double getMinimumHeight(double availableWidth)
		{
			// Single column
			if (availableWidth <= Presentation.Current.xSmallScreenBreakpoint) {
				// Relies on create having set layoutChildren.
				var rowHeight = VerticalStackLayout.measureHeight(layoutChildren!, availableWidth);
				return padding.Vertical + rowHeight;
			}

			// Columns
			var leftColumnHeight = VerticalStackLayout.measureHeight(leftColumn, availableWidth);
			var rightColumnHeight = VerticalStackLayout.measureHeight(rightColumn, availableWidth);
			return padding.Vertical + Math.Max(leftColumnHeight, rightColumnHeight);
		}

		public void receiveProps()
		{
			var length = controller.state.input?.beamLength;
			var angle = controller.state.input?.beamAngle;

			beamLengthInput.value = new NumpadState {
				value = length,
				semantic = "length",
				MinValue = controller.state.cross_section_calc_state?.minimumBeamLength ?? 0d.withUnitsOf(MeasurementType.Length)
			};

			if (beamAngleInput != null) {
				// Limits the angle to ±π/2 radians, converted into the current angle's units, or
				// kept in radians when there is no angle yet; in degrees that range is ±90.
				beamAngleInput.value = new NumpadState {
					value = angle,
					semantic = "angle",
					MinValue = (-Math.PI / 2 * AngleUnits.Radian).ConvertUnits(angle?.units ?? AngleUnits.Radian.key),
					MaxValue = (Math.PI / 2 * AngleUnits.Radian).ConvertUnits(angle?.units ?? AngleUnits.Radian.key)
				};
			}

			if (enableWeightButton != null) {
				// Switches between two glyphs to mirror whether beam weight is applied.
				enableWeightButton.leftIcon = applyBeamWeight ? "\uF14A" : "\uF0C8";

				var userUnits = controller.userUnits;
				var linearWeightDensity = controller.state.input?.linearWeightDensity;
				// Multiplies the raw density magnitude by the model's beam length, e.g. 2 × 5 =
				// 10, and stays null if either is missing; the result is then tagged as a force
				// and converted to the user's force unit.
				var totalWeightMagnitude =
					linearWeightDensity is double m && controller.model.design?.beamLength is { } beamLength
						? m * (double)beamLength
						: null as double?;

				linearWeight.value = new NumpadState
				{
					value = linearWeightDensity?
						.withUnitsOf(MeasurementType.ForceDensity)
						.ConvertUnits(userUnits["force_density"])
				};
				totalWeight.value = new NumpadState {
					value = totalWeightMagnitude?
						.withUnitsOf(MeasurementType.Force)
						.ConvertUnits(userUnits["force"])
				};
			}

			beamLengthLabel.hide = hideLengthAndAngle;
			beamLengthInput.hide = hideLengthAndAngle;
			if (beamAngleInput != null) {
				beamAngleLabel.hide = hideLengthAndAngle;
				beamAngleInput.hide = hideLengthAndAngle;
			}
			if (enableWeightButton != null) {
				// The weight readouts show only while weight is applied and length and angle are
				// not hidden.
				linearWeight.hide = !applyBeamWeight || hideLengthAndAngle;
				totalWeight.hide = !applyBeamWeight || hideLengthAndAngle;
			}

			// Needed so the new values and hide flags take effect in drawing and layout.
			invalidateThisAndChildren();
			relayout();
		}
	}
}

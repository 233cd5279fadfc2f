/*
 * Provides numeric entry for a bound label. Digit, decimal-separator, sign and backspace input,
 * from on-screen buttons or from keys, edits a NumberController. Each edit then runs
 * commitUserValue, which writes the parsed value to the model through labelBinding, rereads the
 * model into ModelState, and refreshes the focused label's captions, the ruler scroller and the
 * unit buttons. In horizontal mode only the ruler scroller is shown, below a title row; otherwise
 * the buttons are placed on a bottom-anchored grid through NumpadLayout.gridRect. NumpadLayout
 * also sizes buttons from the window and places the whole numpad along the parent's right edge or
 * bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalrofen.app;
using jalrofen.view;
using ixsavo.view.numpad;
using jalrofen.config;
using jalrofen.drawing;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.util.collections;
using ixsavo.view.beam;
using ixtaro.numerics;
using static ixsavo.view.design.numpad.NumpadLayout;

namespace ixsavo.view.design.numpad;

/// <summary>
/// Subclasses supply IsHorizontalNumpadMode and must set unitSettings, and labelBinding for any
/// input to reach the model; most refresh paths dereference them without a check.
/// </summary>
internal abstract class NumpadEditPortableView : PortableDraggableTouchContainer
{
	private NumpadButton button0;
	private NumpadButton button1;
	private NumpadButton button2;
	private NumpadButton button3;
	private NumpadButton button4;
	private NumpadButton button5;
	private NumpadButton button6;
	private NumpadButton button7;
	private NumpadButton button8;
	private NumpadButton button9;
	private NumpadButton buttonDot;
	private NumpadButton buttonBack;
	private NumpadButton buttonFlipSign;
	
	private RulerScroller rulerScroller;
	/// <summary>
	/// Measurement type the current unit buttons were built for; updateUnitButtons rebuilds the
	/// buttons only when the active units report a different type.
	/// </summary>
	private MeasurementType? currentUnitButtonType;

	protected abstract bool IsHorizontalNumpadMode { get; }

	private readonly NumpadStyles styles = new();
	/// <summary>
	/// Snapshot returned by labelBinding.readFromModel; it becomes null when there is no binding,
	/// and updateViewStateFromModelState then returns early.
	/// </summary>
	private NumpadState ModelState = new();

	private NumberController controller { get; } = new();

	private readonly List<UnitsNumpadButton> unitButtons = new();
	/// <summary>
	/// Refreshed from the binding on every view update; it gates both the button's visibility and
	/// onFlipSign, so the "+" and "-" keys are ignored too when it is false.
	/// </summary>
	private bool isFlipSignButtonEnabled = true;

	// user-specified fallback units for when the model doesn't specify units of its own
	private unit_info? units;
	
	/// if true, use "desktop mode," where we give a numpad spanning the whole width of the screen
	public bool useDesktopWorkflow { get; set; }
	
	/// <summary>
	/// With no binding the sign button is disallowed.
	/// </summary>
	bool allowFlipSignButton() => labelBinding?.enableFlipSignButton ?? false;
	
	protected BindableLabelController labelBinding { get; set; }
	
	Label FocusedLabel { get; set; }
	
	protected LightweightUserUnitsFacade unitSettings { get; set; }


	/// <summary>
	/// Creates the fixed buttons and the ruler; unit buttons are built later, once the active
	/// units' measurement type is known.
	/// </summary>
	public override void create()
	{
		base.create();
		buttonFlipSign = new NumpadButton("±", default, (styles.NumpadButtonStyle, styles.NumpadHighlightedButtonStyle)) { fitFontSize = false };
		buttonBack = new NumpadButton("\uF55A", default, (styles.NumpadIconButtonStyle, styles.NumpadIconHighlightedButtonStyle));
		buttonBack.deconfigureDraggableTouch(); // prevent inadvertent drag while using the numpad
		(stylesheet, stylesheet) buttonStyles = (styles.NumpadButtonStyle, styles.NumpadHighlightedButtonStyle);
		buttonDot = new NumpadButton($"{DisplayUtils.unsafeDecimalSeparator()}", default, buttonStyles);
		button3 = new NumpadButton("3", Digit._3, buttonStyles);
		button6 = new NumpadButton("6", Digit._6, buttonStyles);
		button9 = new NumpadButton("9", Digit._9, buttonStyles);
		button0 = new NumpadButton("0", Digit._0, buttonStyles);
		button2 = new NumpadButton("2", Digit._2, buttonStyles);
		button5 = new NumpadButton("5", Digit._5, buttonStyles);
		button8 = new NumpadButton("8", Digit._8, buttonStyles);
		button1 = new NumpadButton("1", Digit._1, buttonStyles);
		button4 = new NumpadButton("4", Digit._4, buttonStyles);
		button7 = new NumpadButton("7", Digit._7, buttonStyles);

		rulerScroller = new RulerScroller();
		
		addSubviews(
			rulerScroller,
			buttonDot,
			button3,
			button6,
			button9,

			button0,
			button2,
			button5,
			button8,

			buttonBack,
			button1,
			button4,
			button7,
			buttonFlipSign);

		// Starts the ruler at zero with no bounds; clearPicker is true so setValue is really
		// applied rather than only invalidating.
		setPickerValue(value: 0, minValue: null, maxValue: null, clearPicker: true, usingFps: false);

	}

	public override void style()
	{
		base.style();

		backgroundColor = NumpadStyles.theme.solidBackground;

		rulerScroller.theme = NumpadStyles.rulerTheme;
	}

	/// <summary>
	/// All ten digit buttons share onNumberClick, which reads the digit from the sender. Unit
	/// buttons that already exist are wired here; ones built later are wired by _createUnitButtons.
	/// </summary>
	public override void wireEvents()
	{
		base.wireEvents();

		buttonFlipSign.Action = _ => onFlipSign();
		buttonDot.Action = _ => onDecimalSeparator();
		buttonBack.Action = _ => onBackButton();

		button0.Action = onNumberClick;
		button1.Action = onNumberClick;
		button2.Action = onNumberClick;
		button3.Action = onNumberClick;
		button4.Action = onNumberClick;
		button5.Action = onNumberClick;
		button6.Action = onNumberClick;
		button7.Action = onNumberClick;
		button8.Action = onNumberClick;
		button9.Action = onNumberClick;

		wireUnitButtonEvents();

		// when using RulerScroller, we have no palete that can be committed,
		// so we update ViewState and rebuild ModelState every time the value changes
		if (rulerScroller != null)
		{
			wireRulerScroller();
		}
	}

	/// <summary>
	/// Returns true when the key was consumed. Both "+" and "-" toggle the sign rather than set it,
	/// and "," is treated like "." as the decimal separator.
	/// </summary>
	public bool handleKeyInput(string s, SpecialKey? keyCode)
	{
		if (labelBinding == null)
		{
			return false;
		}
		switch (s)
		{
			case ".":
				onDecimalSeparator();
				return true;
			case ",":
				// "comma" button is a proxy for things like the decimal separator on the numeric keypad.
				onDecimalSeparator();
				return true;
			case "+":
				onFlipSign();
				return true;
			case "-":
				onFlipSign();
				return true;
		}

		Digit? d = parseDigit(s);
		if (d != null)
		{
			_onDigitInput(d.Value);
			return true;
		}
		if (keyCode == SpecialKey.backspace)
		{
			onBackButton();
			return true;
		}
		return false;
	}

	static Digit? parseDigit(string s)
	{
		int v;
		// Only a single digit passes: "12" or "-3" parse as integers but fail the 0–9 range check,
		// so they yield null.
		if (int.TryParse(s, out v) && v >= 0 && v <= 9)
		{
			return NumberController.getDigit(v);
		}
		return null;
	}

	void wireUnitButtonEvents()
	{

		foreach (UnitsNumpadButton button in unitButtons)
		{
			// Each foreach iteration has its own loop variable, so every handler receives its own
			// button.
			button.Action = _ => unitButtonClick(button);
		}
	}

	void wireRulerScroller()
	{
		// A ruler value replaces the controller's content outright; committing with clearPicker
		// false only invalidates the scroller, so setValue is not pushed back into it while the
		// user drags.
		rulerScroller.ValuePreSelected = (value) =>
		{
			controller.initialize(value, null);
			commitUserValue(false);
		};
	}

	public override void unwireEvents()
	{
		base.unwireEvents();

		buttonFlipSign.Action = null;
		buttonDot.Action = null;
		buttonBack.Action = null;

		button0.Action = null;
		button1.Action = null;
		button2.Action = null;
		button3.Action = null;
		button4.Action = null;
		button5.Action = null;
		button6.Action = null;
		button7.Action = null;
		button8.Action = null;
		button9.Action = null;

		unwireUnitButtonEvents();
		unwireRulerScroller();
	}

	void unwireUnitButtonEvents()
	{
		foreach (UnitsNumpadButton button in unitButtons)
		{
			button.Action = null;
		}
	}

	void unwireRulerScroller()
	{
		if (rulerScroller != null)
		{
			rulerScroller.ValuePreSelected = null;
		}
	}

	/// <summary>
	/// On a phone in landscape, the grid is aligned to the right edge instead of being centred.
	/// </summary>
	bool layoutCaptionOutputsAtLeftOfButtons()
	{
		return Platform.Current.Device.IsPhone && Platform.Current.Device.isInterfaceHorizontal;
	}

	/// <summary>
	/// In horizontal mode the ruler fills the frame below the title row and margins. For example,
	/// with RowHeight 44 and margin 8 it starts at y = 60 and is frame.Height − 60 tall; the grid
	/// frames are left as they were and the buttons are hidden.
	/// </summary>
	public override void LayoutSubviews()
	{
		rectangle frame = this.frame;

		var bigButtonMargin = Presentation.Current.ButtonScreenMargin;

		rulerScroller.compactLayout = IsHorizontalNumpadMode;

		if (IsHorizontalNumpadMode)
		{
			// adjust for title bar (RowHeight) plus margins.
			var offset = Presentation.Current.RowHeight + 2 * bigButtonMargin;
			rulerScroller.frame = new rectangle(
				x: 0,
				y: offset,
				width: frame.Width,
				height: frame.Height - offset);
		}
		else
		{
			layoutGridButtons(frame);
		}

		// usually hides named-buttons

		foreach (var subview in subviews)
		{
			// UnitsNumpadButton derives from NumpadButton, so unit buttons are shown and hidden
			// here too.
			if (subview is NumpadButton)
			{
				subview.hidden = IsHorizontalNumpadMode;
			}
		}
		

		// This must follow the loop: in vertical mode the loop unhides every button, including a
		// disabled sign button, which is hidden again here.
		updateFlipSignButtonVisibility();

		base.LayoutSubviews();
	}

	/// <summary>
	/// The grid is five button widths wide, and gridRect counts rows upward from pageBottomY. For a
	/// 400-wide frame with 70-wide buttons, pageWidth is 350 and the grid starts at 25 when
	/// centred, or at 50 when right-aligned.
	/// </summary>
	private void layoutGridButtons(rectangle _frame)
	{
		bool layoutCaptionOutputsAtLeftOfButtons_ = layoutCaptionOutputsAtLeftOfButtons();
		
		var buttonSizeClampedToScreen = numpadButtonHeight(_frame.Width);
		
		var pageWidth = 5 * buttonSizeClampedToScreen;
		
		
		var pageStartX = layoutCaptionOutputsAtLeftOfButtons_ ? _frame.Width - pageWidth : 0.5* (_frame.Width - pageWidth);
		
		var pageBottomY = _frame.Height - NumpadPadding - paddingAtBottomOfScreen;

		GridDescription numberPadDesc = new()
		{
			x = pageStartX,
			y = pageBottomY,
			sizex = buttonSizeClampedToScreen,
			sizey = buttonSizeClampedToScreen,
			paddingX = NumpadButtonPadding,
			paddingY = NumpadButtonPadding

		};

		// Column 0 above the "0" key holds three rows, each two-thirds of a button tall: dot at
		// row 0, sign at row 1, back at row 2. Together they fill exactly the height of three
		// digit rows.
		GridDescription unitsRowDesc = new()
		{
			x = pageStartX,
			y = pageBottomY - buttonSizeClampedToScreen,
			sizex = buttonSizeClampedToScreen,
			sizey = buttonSizeClampedToScreen * (2.0 / 3.0),
			paddingX = NumpadButtonPadding,
			paddingY = NumpadButtonPadding

		};

		// Column 4, rows 0 to 2: the ruler spans the height of the three digit rows.
		rulerScroller.frame = gridRect(4, 0, numberPadDesc, 1, 3);

		buttonBack.frame = gridRect(0, 2, unitsRowDesc);
		buttonFlipSign.frame = gridRect(0, 1, unitsRowDesc);
		buttonDot.frame = gridRect(0, 0, unitsRowDesc);

		button0.frame = gridRect(0, 0, numberPadDesc);
		button1.frame = gridRect(1, 0, numberPadDesc);
		button2.frame = gridRect(2, 0, numberPadDesc);
		button3.frame = gridRect(3, 0, numberPadDesc);

		button4.frame = gridRect(1, 1, numberPadDesc);
		button5.frame = gridRect(2, 1, numberPadDesc);
		button6.frame = gridRect(3, 1, numberPadDesc);

		button7.frame = gridRect(1, 2, numberPadDesc);
		button8.frame = gridRect(2, 2, numberPadDesc);
		button9.frame = gridRect(3, 2, numberPadDesc);

		// numpad units
		GridDescription unitsPadDesc = new()
		{
			x = buttonSizeClampedToScreen + pageStartX,
			y = pageBottomY,
			sizex = (pageWidth - buttonSizeClampedToScreen) / unitButtons.Count,
			sizey = useDesktopWorkflow ? buttonSizeClampedToScreen : buttonSizeClampedToScreen / 2,
			paddingX = NumpadButtonPadding,
			paddingY = NumpadButtonPadding * 2
		};

		var buttonsRow = useDesktopWorkflow ? 3 : 6;

		int i = 0;
		foreach (var button in unitButtons)
		{
			button.frame = gridRect(i++, buttonsRow, unitsPadDesc);
		}
	}


	/// <summary>
	/// With clearPicker false the scroller keeps its current value and bounds and is only redrawn.
	/// </summary>
	private void setPickerValue(decimal value, decimal? minValue, decimal? maxValue, bool clearPicker, bool usingFps)
	{

		if (clearPicker)
		{
			rulerScroller.setValue(value, minValue, maxValue, usingFps);
		}
		rulerScroller.invalidate();
	}

	/// <summary>
	/// Clears the previous label's hooked state before dropping it; setFocusedLabel goes through
	/// this, so only the newly focused label receives text overrides.
	/// </summary>
	protected void unsetFocusedLabel()
	{
		FocusedLabel?.clearHookedState();
		FocusedLabel = null;
	}

	protected void setFocusedLabel(Label label)
	{

		unsetFocusedLabel();
		FocusedLabel = label;
		
	}

	/// <summary>
	/// Marks the unit button whose unitInfo equals the active units as selected.
	/// </summary>
	private void applyStylesToUnitButtons()
	{
		unit_info userUnits = getUnits(unitSettings);

		foreach (UnitsNumpadButton button in unitButtons)
		{
			bool isWindowUnit = button.unitInfo.Equals(userUnits);
			button.NormalStyle = isWindowUnit ? styles.UnitButtonSelected : styles.UnitButton;
			button.invalidate();
		}
		
	}

	/// <summary>
	/// By default, reloads the controller from ModelState's value and resets the units override to
	/// the model's units. With preferCurrentViewState, which is used after user edits, the
	/// controller and override are kept and the view value is built from them. It then recomputes
	/// captions, the invalid flag, the picker bounds and the label overrides. The lock serialises
	/// this with commitUserValue.
	/// </summary>
	protected void updateViewStateFromModelState(bool clearPicker = true, bool preferCurrentViewState = false)
	{
		lock (this)
		{
			if (ModelState == null)
			{
				return;
			}

			if (!preferCurrentViewState)
			{
				controller.initialize(decimalInput: null, doubleInput: ModelState._value);
				units = ModelState.units;
			}

			updateUnitButtons();
			enableFlipSignButton();

			// The controller's raw value pairs a decimal (Item1), used for display and the ruler,
			// with a double (Item2), used for model values; an empty parse gives no view value.
			value_with_units? viewValue = controller.getRawValue().Item1 is {} r ?
									new value_with_units(r.Item2, getUnits(unitSettings)) :
									null;
			var modelValueWithUnits = preferCurrentViewState ? viewValue : ModelState.ComputedValueWithUnits;

			// we defensively catch cases where the model state has changed
			// (eg possibly from scripting, or some other external event)
			// without us knowing
			var modelStateChanged = preferCurrentViewState && notEquals(ModelState.ComputedValueWithUnits?.ValueInDefaultUnits ?? 0,
				viewValue?.ValueInDefaultUnits ?? 0);

			// The label is flagged invalid if the model rejects the shown value, or if the model's
			// value no longer matches the view's.
			var formulaInvalid = (modelValueWithUnits.HasValue && ModelState.isInvalidInput(modelValueWithUnits.Value)) || modelStateChanged;

			(var parsedValue, _) = controller.getRawValue();
			decimal value = parsedValue?.Item1 ?? 0;
			// The sign is dropped from the caption unless the binding displays negative signs;
			// decimal places, a trailing separator and an empty negative entry are passed through,
			// so partial input like "3." or "-" still shows as typed.
			var outputString = controller.getRawValue() is ({} parsed, _)
				? DisplayUtils.localizedNumberRepresentation(
					labelBinding.displayNegativeSign ? parsed.Item1 : Math.Abs(parsed.Item1),
					controller.getDecimalPlaces(),
					controller.outputHasTrailingDecimal(),
					controller.outputIsEmptyNegative())
				: "";



			unit_info outputUnits = preferCurrentViewState ? getUnits(unitSettings) : ModelState.getUnits(unitSettings);
			var capLeft = outputString;
			var capRight = outputUnits.getDisplay();

			unit_info windowUnits = getUnits(unitSettings);

			// Model bounds are converted into the units shown, so the ruler's range matches its
			// values, and the ruler is told when those units belong to the FPS family.
			setPickerValue(
				value: value,
				minValue: (decimal?)ModelState.MinValue?.expressInUnits(windowUnits),
				maxValue: (decimal?)ModelState.MaxValue?.expressInUnits(windowUnits),
				clearPicker: clearPicker,
				usingFps: windowUnits.data?.Family == UnitFamily.FPS);

			if (FocusedLabel != null)
			{
				FocusedLabel.textOverrideLeft = capLeft;
				FocusedLabel.textOverrideRight = capRight;
				FocusedLabel.inputValueInvalid = formulaInvalid;
			}

			/// tell our parent container (if any) about our new value, especially for
			/// hook views
			raiseViewStateChangedEvent();
		}
	}

	/// <summary>
	/// Uses a relative tolerance, falling back to an absolute one at zero. A model value of 2.0
	/// against 2.000001 gives 5e-7, so it is not changed; a model value of 0 against 0.00001
	/// divides by 1, giving 1e-5, which counts as changed.
	/// </summary>
	private static bool notEquals(double modelValue, double viewValue)
	{
		double denominator = modelValue == 0 ? 1 : modelValue;
		return Math.Abs((modelValue - viewValue) / denominator) > 1e-6;
	}

	void updateUnitButtons()
	{
		unit_info userUnits = getUnits(unitSettings);

		if (currentUnitButtonType != userUnits.measurementType)
		{
			currentUnitButtonType = userUnits.measurementType;

			_removeUnitButtons();
			_createUnitButtons();
		}

		applyStylesToUnitButtons();
	}

	/// <summary>
	/// Unwires before removing, so detached buttons keep no handler pointing into this view.
	/// </summary>
	void _removeUnitButtons()
	{
		unwireUnitButtonEvents();
		foreach (UnitsNumpadButton button in unitButtons)
		{
			removeSubview(button);
		}

		unitButtons.Clear();

	}

	void _createUnitButtons()
	{
		var unitFamily = getUnits(unitSettings).measurementType;

		Dictionary<unit_info, unit_info_data> unitsStructs = AvailableUnits.all.tryGet(unitFamily ?? 0) ?? new();
		(stylesheet, stylesheet) buttonStyles = (styles.UnitButton, styles.UnitButtonHighlighted);

		// Without a measurement type, no unit buttons are created and unitButtons stays empty.
		if (unitFamily != null)
		{
			foreach (var d in unitsStructs.Values)
			{
				var unitsButton = new UnitsNumpadButton(d.Display, default, buttonStyles)
				{
					unitInfo = d.key
				};
				unitButtons.Add(unitsButton);
				addSubviews(unitsButton);
			}
			
		}
		wireUnitButtonEvents();
	}

	/// <summary>
	/// The chosen units become the override that getUnits prefers, so the current entry is written
	/// to the model in them. A later default refresh resets the override from ModelState.units.
	/// </summary>
	void unitButtonClick(UnitsNumpadButton b)
	{
		
		units = b.unitInfo;
		commitUserValue(true);

	}

	/// <summary>
	/// The order matters: the view is written to the model, the model is reread, and only then is
	/// the view refreshed from the fresh state. The monitor is re-entrant, so the nested lock in
	/// updateViewStateFromModelState does not deadlock.
	/// </summary>
	void commitUserValue(bool clearPicker)
	{
		lock (this)
		{
			// don't simplify the lock statement;
			// multi-threading requires it.

			updateModelUsingViewState();
			updateModelStateUsingModel();

			// preferCurrentViewState: kind of a hack. Normally, when we update the view from the model,
			// we don't let the model affect certain, who knows, unknown, number of things, like the unit family??
			// This is inscrutable ^ and hasn't happened yet, so we make a patch flag to enable it
			// when we need it.
			updateViewStateFromModelState(clearPicker, preferCurrentViewState: true);
		}
	}

	void updateModelUsingViewState()
	{
		(var parsedValue, var positiveZero) = controller.getRawValue();
		if (parsedValue is {} r && MathUtils.isNotANumber(r.Item2))
		{
			// do not write unparsable values to the model. This can happen while editing.
			return;
		}

		var parsedDoubleValue = parsedValue?.Item2;


		// An empty entry is written as a signed zero, so a sign flipped before any digit is typed
		// reaches the model as −0.
		var outputDoubleValue = parsedDoubleValue ?? (positiveZero ? 0d : -0d);
		
		labelBinding?.writeToModel(parsedDoubleValue, outputDoubleValue, getUnits(unitSettings));
	}

	protected void updateModelStateUsingModel()
	{
		ModelState = labelBinding?.readFromModel();
	}


	void enableFlipSignButton()
	{
		isFlipSignButtonEnabled = allowFlipSignButton();
		updateFlipSignButtonVisibility();
	}

	void updateFlipSignButtonVisibility()
	{
		// always hidden if disabled
		buttonFlipSign.hidden = !isFlipSignButtonEnabled || (IsHorizontalNumpadMode);
	}

	void onBackButton()
	{
		controller.backspace();
		commitUserValue(true);
	}

	void onDecimalSeparator()
	{
		controller.addDecimalSeparator();
		commitUserValue(true);
	}

	/// <summary>
	/// The cast and .Value are valid because only the digit buttons, each given a Digit in create,
	/// are wired to this handler.
	/// </summary>
	void onNumberClick(IPortableView _button)
	{
		NumpadButton b = (NumpadButton)_button;
		_onDigitInput(b.DigitValue.Value);
	}

	void _onDigitInput(Digit d)
	{
		controller.append(d);
		commitUserValue(true);
	}

	void onFlipSign()
	{
		if (!isFlipSignButtonEnabled)
		{
			return;
		}
		controller.flipSign();

		commitUserValue(true);
	}


	void raiseViewStateChangedEvent()
	{
		labelBinding?.invalidate();
	}

	/// <summary>
	/// An explicit units override wins; otherwise the user's settings for the model's semantic are
	/// used, which requires ModelState to be non-null.
	/// </summary>
	unit_info getUnits(LightweightUserUnitsFacade userUnits)
	{
		
		return units ?? userUnits.tryGetSettings(ModelState.semantic).Value;
	}

	private class UnitsNumpadButton : NumpadButton
	{
		public unit_info unitInfo { get; set; }

		public UnitsNumpadButton(string caption, Digit? digitValue, (stylesheet, stylesheet) styles)
			: base(caption, digitValue, styles)
		{
		}
	}

}


static class NumpadLayout
{

	public static double paddingAtBottomOfScreen
	{
		get
		{
			return UIFramework.Current.screenSafeAreaInsets.bottom;
		}
	}

	public static double NumpadButtonPadding
	{
		get
		{
			return Presentation.Current.TinyMargin;
		}
	}

	public static double NumpadPadding
	{
		get
		{
			return Presentation.Current.MarginThird;
		}
	}

	/// <summary>
	/// Button size is a fifth of the smaller window side, kept between one and one and a half rows,
	/// and capped by a fifth of the padded frame width. For example, a 390×844 window with
	/// RowHeight 44 gives 78, clamped to 66; with NumpadPadding 10 the width cap is 370/5 = 74, so
	/// the result is 66. Without a window size, 400×800 is assumed.
	/// </summary>
	public static double numpadButtonHeight(double frameWidth)
	{
		var st = Platform.Current.Device.currentWindowSize;
		var (width, height) = st ?? (400.0, 800.0);
		var hitTargetSizeScale = Math.Min(width, height)/5;
		var hitTargetSize = MathUtils.clamp(
				hitTargetSizeScale,
				Presentation.Current.RowHeight,
				1.5*Presentation.Current.RowHeight);
		var buttonSizeClampedToScreen = Math.Min((frameWidth - 2 * NumpadPadding) / 5, hitTargetSize);

		return buttonSizeClampedToScreen;
	}

	/// <summary>
	/// Three digit rows plus a full or half unit row, plus padding and the bottom safe inset. For
	/// example, 3.5 × 66 + 20 + 34 = 285.
	/// </summary>
	public static double numpadHeightInVerticalMode(double frameWidth, bool useDesktopMode)
	{
		// apparently some platforms (iOS) have round up / round down rules when
		// performing geometry calculations. Rounding here seems to fix us miraculously,
		// at least on iOS.
		return Math.Round((3 + (useDesktopMode ? 1 : .5)) * numpadButtonHeight(frameWidth) + 2 * NumpadPadding
						  + paddingAtBottomOfScreen);
	}

	/// <summary>
	/// Columns grow right from x and rows grow upward from y, which is the grid's bottom edge. For
	/// example, i = 4, j = 0, vspan = 3 gives a cell three rows tall whose top is y − 3·sizey,
	/// inset by the padding on each side.
	/// </summary>
	public static rectangle gridRect(int i, int j, GridDescription desc, int hspan = 1, int vspan = 1)
	{
		return new rectangle(
				desc.x + i*desc.sizex,
				desc.y - (j + vspan)*desc.sizey,
				desc.sizex*hspan,
				desc.sizey*vspan)
			.Inset(desc.paddingX, desc.paddingY);
	}

	/// <summary>
	/// On the right edge the numpad is a strip one row wide running below the top safe inset;
	/// otherwise it is a full-width band of the vertical-mode height at the parent's bottom.
	/// Returns the height it takes when expanded and 0 when collapsed.
	/// </summary>
	public static double layoutNumpad(
		HookableNumpadView numpad,
		rectangle parentFrame,
		bool layoutExpanded,
		bool rightEdgeNumpad,
		bool useDesktopWorkflow
		)
	{

		// only on the right edge is the switch B (compact laout) else C (horizontal layout)
		var rightEdgeLayoutVertical = rightEdgeNumpad;

		var rowHeight = Presentation.Current.RowHeight;

		var numpadHeight = numpadHeightInVerticalMode(frameWidth: parentFrame.Width, useDesktopMode: useDesktopWorkflow);

		var safeAreaInsetTop = UIFramework.Current.screenSafeAreaInsets.top;

		// compute the strip in the "up" position on the numpad edge (when numpad invisible)
		var numpadRect = rightEdgeNumpad ?
			new rectangle(
				x: parentFrame.Right - rowHeight,
				y: safeAreaInsetTop,
				width: rowHeight,
				height: parentFrame.Height - safeAreaInsetTop
			) :
			new rectangle(
				parentFrame.Left,
				parentFrame.Height - numpadHeight,
				parentFrame.Width,
				numpadHeight
			);

		// if the numpad is down, offset the strip to show it on the numpad edge.
		if (!layoutExpanded)
		{
			const int shadowWidth = 2;
			// offset so the shadow is visible even when the numpad is "closed"
			var offset = rightEdgeLayoutVertical
				? Vector.ofValues(rowHeight - shadowWidth, 0)
				: Vector.ofValues(0, numpadRect.Height);
			numpadRect = numpadRect.Shifted(offset);
		}


		numpad.useDesktopWorkflow = useDesktopWorkflow;
		numpad.hidden = !layoutExpanded;
		numpad.frame = numpadRect;
		
		if (!layoutExpanded)
		{
			return 0;
		}

		return numpad.frame.Height;

	}

	/// <summary>
	/// Grid geometry for gridRect: x is the left edge, y the bottom edge, sizex and sizey the cell
	/// size, and the paddings are inset from each cell.
	/// </summary>
	public class GridDescription
	{
		public double x;
		public double y;
		public double sizex;
		public double sizey;
		public double paddingX;
		public double paddingY;
	}

}

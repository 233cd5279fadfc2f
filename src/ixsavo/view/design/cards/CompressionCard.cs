/*
 * Builds an input card for compression design limits: a safety factor and three effective-length
 * factors (Kx, Ky, Kz). create must run first, because style, wireEvents and receiveProps all use
 * the views it builds. wireEvents sends each edit through a static Limits setter, together with
 * the card and its controller. receiveProps reads the current design limits and the latest full
 * results into the inputs, and hides most rows when the results have no compression limit.
 * LayoutSubviews stacks the title and the safety-factor rows across the full width, then places Kx
 * and Kz in a left column and Ky in a right column below them.
 */
using jalrofen.app;
using jalrofen.apps;
using jalrofen.apps.nls;
using jalrofen.apps.view;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.view.app;
using ixsavo.view.design.controller;
using ixsavo.view.design.controller.edit;
using ixsavo.view.design.numpad;
using ixsavo.view.numpad;
using System;
using strings = ixtaro.strings.deflection_limits;

namespace ixsavo.view.design.cards
{
	class CompressionCard : LimitsInputCard, PropsReceiver
	{
		/// <summary>
		/// Read by create and style, so it must be set before create runs to affect which inputs
		/// are editable.
		/// </summary>
		public bool isReadOnly { get; set; }
		/// <summary>
		/// Only makes the safety factor read-only; the K inputs ignore it.
		/// </summary>
		public bool isFrameBeam { get; set; }

		private PortableLabelView compressionTitle;
		private PortableLabelView safetyFactorLabel;
		private ValueWithUnitsInputView safetyFactor;
		private PortableLabelView effectiveLengthFactorLabel;
		private ValueWithUnitsInputView Kx;
		private ValueWithUnitsInputView Ky;
		private ValueWithUnitsInputView Kz;

		private jalrofen.core.config.theme theme => IxsavoPresentation.Current.lightThemeAlpha;
		private jalrofen.config.stylesheet editableStyle => IxsavoPresentation.editableLabelStyle;
		private jalrofen.config.stylesheet readOnlyStyle => IxsavoPresentation.readOnlyLabelStyle;

		/// <summary>
		/// Each of these three builds a new array on every access, so both layout and measuring
		/// always see the views create assigned. Kx and Kz share the left column and Ky sits alone
		/// on the right.
		/// </summary>
		private IPortableView[] topColumn =>	new IPortableView[] { compressionTitle, safetyFactorLabel, safetyFactor, effectiveLengthFactorLabel };
		private IPortableView[] leftColumn =>	new IPortableView[] { Kx, Kz };
		private IPortableView[] rightColumn =>	new IPortableView[] { Ky };

		public override void create()
		{
			base.create();

			compressionTitle = new PortableLabelView { Text = nl.strings / strings.compression_title, AdjustsFontSizeToFitWidth = true };

			safetyFactorLabel = new PortableLabelView { Text = nl.strings / strings.safety_factor, AdjustsFontSizeToFitWidth = true };
			// Unlike the K inputs, this input is read-only for frame beams as well as for a
			// read-only card, and it is the only one given viewWithinScroll.
			safetyFactor = new ValueWithUnitsInputView
			{
				numpadController = controller.inputFocusController,
				viewWithinScroll = this,
				structuredCaption = new SubscriptedText { Text = "Ω", Subscript = "c" },
				semantic = "dimensionless",
				analyticsEventName = "user-compression-safety-factor",
				isReadOnly = isReadOnly || isFrameBeam,
				allowNull = true
			};

			effectiveLengthFactorLabel = new PortableLabelView { Text = nl.strings / strings.effective_length_factor, AdjustsFontSizeToFitWidth = true };
			// Kx and Kz start hidden; Ky does not.
			Kx = new ValueWithUnitsInputView
			{
				numpadController = controller.inputFocusController,
				structuredCaption = new SubscriptedText { Text = "K", Subscript = "x-x" },
				semantic = "dimensionless",
				analyticsEventName = "user-kx",
				isReadOnly = isReadOnly,
				allowNull = true,
				hidden = true
			};
			Ky = new ValueWithUnitsInputView
			{
				numpadController = controller.inputFocusController,
				structuredCaption = new SubscriptedText { Text = "K", Subscript = "y-y" },
				semantic = "dimensionless",
				analyticsEventName = "user-ky",
				isReadOnly = isReadOnly,
				allowNull = true
			};
			Kz = new ValueWithUnitsInputView
			{
				numpadController = controller.inputFocusController,
				structuredCaption = new SubscriptedText { Text = "K", Subscript = "z-z" },
				semantic = "dimensionless",
				analyticsEventName = "user-kz",
				isReadOnly = isReadOnly,
				allowNull = true,
				hidden = true
			};

			// layoutChildren lists all seven views, but the three column arrays above decide where
			// each one is placed.
			layoutChildren = new IPortableView[]
			{
				compressionTitle, safetyFactorLabel, safetyFactor, effectiveLengthFactorLabel,
				Kx, Ky, Kz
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
			// the whole card is read-only.
			void styleInput(ValueWithUnitsInputView input, jalrofen.config.stylesheet? _baseStyle = null)
			{
				var baseStyle = (input.isReadOnly || isReadOnly) ? readOnlyStyle : editableStyle;
				input.style = _baseStyle ?? baseStyle;
				input.subtleStyle = default(jalrofen.config.stylesheet).with(_theme.subtle);
			}

			style(compressionTitle);
			subtleStyle(safetyFactorLabel);
			styleInput(safetyFactor);
			subtleStyle(effectiveLengthFactorLabel);
			styleInput(Kx);
			styleInput(Ky);
			styleInput(Kz);
		}

		public override void wireEvents()
		{
			void wire(
				ValueWithUnitsInputView input,
				Action<CompressionCard, BeamDesignViewController, value_with_units?> setter)
			{
				// The setter gets this card and the controller as they are when the value changes,
				// not when the wiring ran.
				input.onValueChanged = value => setter(this, this.controller, value);
				input.onPersist = this.controller.viewModelController.persist;
			}
			base.wireEvents();
			// Each Limits setter matches its input's symbol: Ωc, then Kx, Ky and Kz.
			wire(
				safetyFactor,
				Limits.setCompressionSafetyFactor);
			wire(
				Kx,
				Limits.setKx);
			wire(
				Ky,
				Limits.setKy);
			wire(
				Kz,
				Limits.setKz);
		}

		public override void unwireEvents()
		{
			void unwire(ValueWithUnitsInputView input)
			{
				input.onValueChanged = null;
				input.onPersist = null;
			}
			// Clears both callbacks that wire set, so a detached input keeps no reference to this
			// card or the controller.
			base.unwireEvents();
			unwire(safetyFactor);
			unwire(Kx);
			unwire(Ky);
			unwire(Kz);
		}

		public override void LayoutSubviews()
		{
			var bounds = frame.OfSameSize();

			// Example: with width 400 and a multi-column Margin of 16, columnSize is 368,
			// leftWidth is round((368 - 16) / 2) = 176 and x is 16. The right column then starts
			// at 16 + 176 + 16 = 208 and ends at 384, which leaves 16 on each side.
			var padX = isMultiColumn ? Presentation.Current.Margin : 1.5 * Presentation.Current.RowHeight;
			var padY = Presentation.Current.Margin;
			var columnSize = Math.Round(bounds.Width - 2 * padX);
			// padY is used again as the horizontal gap between the two K columns.
			var leftWidth = Math.Round((columnSize - padY) / 2);

			var x = Math.Round(0.5 * (bounds.Width - columnSize));
			var startingY = padding.top;

			var headerVRange = VerticalStackLayout.layout(topColumn, (x, startingY), columnSize);
			// The two K columns start below the header, offset by the Y component of what the
			// header stack returns.
			var bodyRange = startingY + headerVRange.Y;
			VerticalStackLayout.layout(leftColumn, (x, bodyRange), leftWidth);
			VerticalStackLayout.layout(rightColumn, (x + leftWidth + padY, bodyRange), leftWidth);
		}

		public override double getMinimumHeight(double availableWidth)
		{
			// Each stack is measured against the full availableWidth. The height is the padding
			// plus the header plus the taller of the two K columns.
			var headerHeight = VerticalStackLayout.measureHeight(topColumn, availableWidth);
			var leftColumnHeight = VerticalStackLayout.measureHeight(leftColumn, availableWidth);
			var rightColumnHeight = VerticalStackLayout.measureHeight(rightColumn, availableWidth);

			return padding.Vertical
				+ headerHeight
				+ Math.Max(leftColumnHeight, rightColumnHeight);
		}

		public void receiveProps()
		{
			var design = controller.model.design;
			var results = controller.state.full;
			// The safety factor accepts 1 to 10. Its default comes from the computed results, so
			// it is null when there are no full results or no compression result.
			safetyFactor.value = new()
			{
				value = ((double?)design.limits.compressionSafetyFactor) * DimensionlessUnits.Dimensionless,
				MinValue = 1.0.withUnitsOf(MeasurementType.Dimensionless),
				MaxValue = 10.0.withUnitsOf(MeasurementType.Dimensionless),
				semantic = "dimensionless"
			};
			safetyFactor.defaultValue = results?.compression?.safetyFactor.withUnitsOf(MeasurementType.Dimensionless);

			// The K factors must be strictly greater than zero and at most Limits.maxKValue.
			Kx.value = new()
			{
				value = ((double?)design.limits.kx) * DimensionlessUnits.Dimensionless,
				MinValue = 0.0.withUnitsOf(MeasurementType.Dimensionless),
				MaxValue = Limits.maxKValue,
				minValueIsExclusive = true,
				semantic = "dimensionless"
			};
			Kx.defaultValue = (results?.compression?.kx) * DimensionlessUnits.Dimensionless;

			Ky.value = new()
			{
				value = ((double?)design.limits.ky) * DimensionlessUnits.Dimensionless,
				MinValue = 0.0.withUnitsOf(MeasurementType.Dimensionless),
				MaxValue = Limits.maxKValue,
				minValueIsExclusive = true,
				semantic = "dimensionless"
			};
			Ky.defaultValue = (results?.compression?.ky) * DimensionlessUnits.Dimensionless;

			Kz.value = new()
			{
				value = ((double?)design.limits.kz) * DimensionlessUnits.Dimensionless,
				MinValue = 0.0.withUnitsOf(MeasurementType.Dimensionless),
				MaxValue = Limits.maxKValue,
				minValueIsExclusive = true,
				semantic = "dimensionless"
			};
			Kz.defaultValue = (results?.compression?.kz) * DimensionlessUnits.Dimensionless;

			// Without a compression limit plot, every row but the title and Kz is hidden. Kz keeps
			// the hidden flag set in create.
			var shouldShow = results?.limitPlots?.compressionLimit != null;
			safetyFactorLabel.hide = !shouldShow;
			safetyFactor.hide = !shouldShow;
			effectiveLengthFactorLabel.hide = !shouldShow;
			Kx.hide = !shouldShow;
			Ky.hide = !shouldShow;

			invalidateThisAndChildren();
		}
	}
}

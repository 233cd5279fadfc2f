/*
 * Shows shear-force results as a diagram with equations and, when strength output is enabled, five
 * detail rows: allowable shear strength, maximum shear load, capacity percent and two strength
 * breakdown values. create builds the rows and registers them for drawing and ordering.
 * receiveProps fills their captions from each results update. getEquationRow supplies the equation
 * row taken from the force coefficients. receiveProps depends on create having built the rows
 * under the same enableStrengthOutput value.
 */
using System;
using ixtaro.drawing;
using ixtaro.numerics;
using ixtaro.strings;
using Android.Content;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.view;
using ixsavo.model.calculation;
using ixsavo.model.equations;
using ixsavo.model.limits;
using ixsavo.model.solver;
using ixsavo.model.strength;
using ixsavo.limitchecks;
using ixsavo.view.client;
using ixsavo.view.crosssections.summary;
using ixsavo.view.min.diagrams;
using ixsavo.view.min.diagrams.model;
using ixsavo.view.min.plot;
using ixtaro.drawing.structuredtext;
using strings = ixtaro.strings;

namespace ixsavo.view.design.resultspanel.panels
{
	internal class ShearPage : ChartPageWithEquations, ResultPage
	{
		// :: fields

		private DetailsPropertyView allowed;
		private DetailsPropertyView max;
		private DetailsPropertyView percent;
		private DetailsPropertyView websWithoutTensionFieldAction;
		private DetailsPropertyView interiorWebPanelsWithFieldAction;

		// :: constants

		public override string title => NLStrings.Current [strings.deflection_labels.shear_force].toLocalized ();

		// :: constructor

		public ShearPage ()
		{
			helper = new ShearDiagramHelper ();
		}

		// :: create

		public override void create ()
		{
			base.create ();
			// With strength output off, all five row fields stay null.
			if (enableStrengthOutput) {
				allowed = new DetailsPropertyView {
					symbol = new SubscriptedTextRatio {
						Numerator = new SubscriptedText { Text = "V", Subscript = "n" },
						Denominator = new SubscriptedText { Text = "Ω", Subscript = "v" },
					},
					description = nl.strings / strings.deflection_shear_force.allowable_shear_strength,
					drawTopBorder = true,
				};

				max = new DetailsPropertyView {
					symbol = new SubscriptedText { Text = "V", Subscript = "max" },
					description = nl.strings / strings.deflection_shear_force.maximum_shear_load,
				};

				percent = new DetailsPropertyView {
					description = nl.strings / strings.deflection_limits.capacity,
				};

				websWithoutTensionFieldAction = new DetailsPropertyView {
					description = nl.strings / strings.deflection_shear_force.webs_without_tension_field_action,
				};

				interiorWebPanelsWithFieldAction = new DetailsPropertyView {
					description = nl.strings / strings.deflection_shear_force.interior_web_panels_with_field_action,
				};
			}

			// notNull drops the unbuilt rows, so only real views become subviews.
			addSubviews (new IPortableView [] {
				max, allowed, percent,
				websWithoutTensionFieldAction,
				interiorWebPanelsWithFieldAction
			}.notNull ().toArray ());

			// Display order differs from subview order: max comes before percent, then allowed.
			children = new IPortableView [] {
				max, percent, allowed,
				websWithoutTensionFieldAction,
				interiorWebPanelsWithFieldAction,
				diagramsView, equationsModuleView,
			};
		}

		// :: receive

		public override void receiveProps (diagrams_update update)
		{
			base.receiveProps (update);
			// The rows are null when strength output is off, so returning here avoids touching
			// them.
			if (! enableStrengthOutput) {
				return;
			}
			// Each missing level (limit plots, shear limit) gives a null value, which format shows
			// with its fallback.
			var limit = update.results.limitPlots? .shearLimit;
			allowed.caption = format (limit? .allowed);

			var ratio = update.results.loadRatios? .shear;
			max.caption = format (ratio? .maxAbsolute);
			// The capacity percent uses the load ratio, not the allowed value; a missing ratio
			// passes null through.
			percent.caption = LimitUtils.percent (ratio? .ratio, null);

			var theme = Presentation.Current.lightThemeAlpha;
			var strength = limit? .allowedBreakdown;
			assign (websWithoutTensionFieldAction, strength? .websWithoutTensionFieldAction, theme);
			assign (interiorWebPanelsWithFieldAction, strength? .interiorWebPanelsWithFieldAction, theme);

			relayout ();
		}

		/// <summary>
		/// Builds a tuple of the shear symbol, the equation view and the same partition that was
		/// passed in.
		/// </summary>
		protected override (object, (string, SumArray), EquationPartition)? getEquationRow (
			EquationPartition equations,
			bool              usingAbsoluteCoords,
			LightweightUserUnitsFacade userUnits,
			number_display_formatting notation,
			string              xVariableName,
			solver_output_flags?        flags)
		{
			return (
				ShearDiagramHelper.symbol,
				EquationsClient.generateEquationView (
					usingAbsoluteCoords,
					equations,
					equations.aggregate.forceCoefficients,
					"force",
					xVariableName,
					userUnits,
					notation
				),
				equations
			);
		}

		// :: functions

		private String format (NumericValue? value, string? fallback = null)
		{
			// The "force" unit kind makes the controller format the value in force units.
			return LimitUtils.format (controller, value, "force", fallback);
		}

		private void assign (DetailsPropertyView view, strength_result? result, theme theme)
		{
			// Example: value null with notApplicable true shows "not applicable"; value null with
			// the flag false shows "unknown"; a present value is formatted even when the flag is
			// set.
			var notApplicable = result?.value == null && (result?.notApplicable ?? false);
			view.caption = notApplicable
				? nl.strings / strings.deflection_limits.not_applicable
				: format ((NumericValue?) result?.value, nl.strings / strings.deflection_limits.unknown);
			// A row with no breakdown entry is hidden, though it still receives a caption.
			view.hide = result == null;
			// Both foreground colours use the theme's subtle tone, so these rows read as secondary
			// details.
			view.NormalStyle = new stylesheet {
				ForegroundColor = theme.subtle.foreground,
				SoftForegroundColor = theme.subtle.foreground,
			};
		}
	}
}

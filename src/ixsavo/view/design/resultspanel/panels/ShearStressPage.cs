/*
 * Shows the shear-stress result page, which has a chart but no equation rows. Premium users also
 * get a vertical diagrams view. When strength output is enabled, the page adds rows for material
 * shear strength, maximum shear stress and capacity, all read from the shear strength stress ratio
 * and formatted with the "pressure" unit kind. Clearing interaction is forwarded to the vertical
 * view when it exists.
 */
using ixtaro.drawing;
using ixtaro.numerics;
using ixtaro.strings;
using Android.Content;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.util.collections;
using jalrofen.view;
using ixsavo.model.calculation;
using ixsavo.model.equations;
using ixsavo.model.limits;
using ixsavo.model.solver;
using ixsavo.model.strength;
using ixsavo.limitchecks;
using ixsavo.view.crosssections.summary;
using ixsavo.view.design.editor;
using ixsavo.view.min.diagrams;
using ixsavo.view.min.diagrams.model;
using ixsavo.view.min.plot;
using ixtaro.drawing.structuredtext;
using strings = ixtaro.strings;

namespace ixsavo.view.design.resultspanel.panels
{
	internal class ShearStressPage : ChartPage, ResultPage
	{
		// :: fields

		private DetailsPropertyView strength;
		private DetailsPropertyView max;
		private DetailsPropertyView percent;

		// :: constants

		public override string title => NLStrings.Current [strings.deflection_labels.shear_stress].toLocalized ();

		// :: constructor

		public ShearStressPage ()
		{
			helper = new ShearStressDiagramHelper ();
		}

		// :: create

		public override void create ()
		{
			base.create ();

			// The vertical view is created after base.create and before addSubviews, so the list
			// below can include it; for non-premium users it stays null.
			if (App.Current.isPremium) {
				maybeVerticalDiagramsView = new DesignVerticalDiagramsView ()
				{
					focusContext = focusContext,
					designViewController = controller,
				};
			}

			if (enableStrengthOutput) {
				strength = new DetailsPropertyView {
					symbol = new SubscriptedText { Text = nl.strings / deflection_symbols.shear_stress_symbol, Subscript = "n" },
					description = nl.strings / strings.deflection_shear_stress.material_shear_strength,
					drawTopBorder = true,
				};

				max = new DetailsPropertyView {
					symbol = new SubscriptedText { Text = nl.strings / deflection_symbols.shear_stress_symbol, Subscript = "max" },
					description = nl.strings / strings.deflection_shear_stress.maximum_shear_stress,
				};

				percent = new DetailsPropertyView {
					description = nl.strings / strings.deflection_limits.capacity,
				};
			}

			// notNull drops the vertical view and any strength rows that were not created.
			addSubviews (new IPortableView [] {
				max, strength, percent, maybeVerticalDiagramsView
			}.notNull ().toArray ());

			// The vertical diagrams view comes after the main diagrams view in children.
			children = new IPortableView [] {
				max, percent, strength, diagramsView, maybeVerticalDiagramsView
			};
		}

		// :: receive

		public override void receiveProps (diagrams_update update)
		{
			base.receiveProps (update);
			if (! enableStrengthOutput) {
				return;
			}
			// Strength, maximum and percentage all come from this one stress ratio; a null at any
			// level passes null to the formatter.
			var limit = update.results.stressRatios? .shearStrength;
			strength.caption = LimitUtils.format (controller, limit? .limit, "pressure", null);
			max.caption = LimitUtils.format (controller, limit? .maxAbsolute, "pressure", null);
			percent.caption = LimitUtils.percent (limit? .ratio, null);
		}

		// :: ResultPage

		public void receiveProps ((EquationPartition [], bool, solver_output_flags?) props)
		{
			// do nothing
		}

		public override void triggerClearInteractionConditionally (FocusableView excludedView)
		{
			// Base clearing runs first, then the vertical view is cleared only if it was created.
			base.triggerClearInteractionConditionally (excludedView);
			maybeVerticalDiagramsView? .triggerClearInteractionConditionally (excludedView);
		}
	}
}

/*
 * Shows the bending-moment result page. The base page supplies the chart and equations; when
 * strength output is enabled, this page adds captioned rows for maximum moment, allowable flexural
 * strength, capacity percentage and the flexural limit-state breakdown. The constructor picks the
 * moment diagram helper, create builds the rows, and receiveProps refreshes their captions on
 * every diagrams update. The rows exist only if enableStrengthOutput was true during create, so
 * later access checks the same flag. Equation rows come from the aggregate moment coefficients and
 * use the "moment" unit kind.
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
	internal class MomentPage : ChartPageWithEquations, ResultPage
	{
		// :: fields

		private DetailsPropertyView allowed;
		private DetailsPropertyView max;
		private DetailsPropertyView percent;
		private DetailsPropertyView yielding;
		private DetailsPropertyView lateralTorsionalBuckling;
		private DetailsPropertyView localBuckling;
		private DetailsPropertyView flangeLocalBuckling;
		private DetailsPropertyView compressionFlangeLocalBuckling;
		private DetailsPropertyView webLocalBuckling;
		private DetailsPropertyView compressionStemLocalBuckling;

		// :: constants

		public override string title => NLStrings.Current [strings.deflection_labels.moment].toLocalized ();

		// :: constructor

		public MomentPage ()
		{
			// The constructor only chooses the diagram helper; all views are built later in
			// create.
			helper = new MomentDiagramHelper ();
		}

		// :: create

		public override void create ()
		{
			base.create ();
			// When strength output is off, every row field stays null. notNull drops those nulls
			// from the subviews, but children is not filtered and keeps them in place.
			if (enableStrengthOutput) {
				allowed = new DetailsPropertyView {
					symbol = new SubscriptedTextRatio {
						Numerator = new SubscriptedText { Text = "M", Subscript = "n" },
						Denominator = new SubscriptedText { Text = "Ω", Subscript = "b" },
					},
					description = nl.strings / strings.deflection_moment.allowable_flexural_strength,
					drawTopBorder = true,
				};

				max = new DetailsPropertyView {
					symbol = new SubscriptedText { Text = "M", Subscript = "max" },
					description = nl.strings / strings.deflection_moment.maximum_moment_load,
				};

				percent = new DetailsPropertyView {
					description = nl.strings / strings.deflection_limits.capacity,
				};

				yielding = new DetailsPropertyView {
					description = nl.strings / strings.deflection_moment.yielding,
				};

				lateralTorsionalBuckling = new DetailsPropertyView {
					description = nl.strings / strings.deflection_moment.lateral_torsional_buckling,
				};

				localBuckling = new DetailsPropertyView {
					description = nl.strings / strings.deflection_moment.local_buckling,
				};

				flangeLocalBuckling = new DetailsPropertyView {
					description = nl.strings / strings.deflection_moment.flange_local_buckling,
				};

				compressionFlangeLocalBuckling = new DetailsPropertyView {
					description = nl.strings / strings.deflection_moment.compression_flange_local_buckling,
				};

				webLocalBuckling = new DetailsPropertyView {
					description = nl.strings / strings.deflection_moment.web_local_buckling,
				};

				compressionStemLocalBuckling = new DetailsPropertyView {
					description = nl.strings / strings.deflection_moment.compression_tee_stem_local_buckling,
				};
			}

			addSubviews (new IPortableView [] {
				max, allowed, percent,
				yielding,
				lateralTorsionalBuckling,
				localBuckling,
				flangeLocalBuckling,
				compressionFlangeLocalBuckling,
				webLocalBuckling,
				compressionStemLocalBuckling
			}.notNull ().toArray ());

			// Subviews are added as max, allowed, percent, but children lists them as max,
			// percent, allowed, followed by the diagram and equation views.
			children = new IPortableView [] {
				max, percent, allowed,
				yielding,
				lateralTorsionalBuckling,
				localBuckling,
				flangeLocalBuckling,
				compressionFlangeLocalBuckling,
				webLocalBuckling,
				compressionStemLocalBuckling,
				diagramsView, equationsModuleView,
			};
		}

		// :: receive

		public override void receiveProps (diagrams_update update)
		{
			base.receiveProps (update);
			// The row fields exist only under this same flag, so returning here keeps the updates
			// below off null views; the base update has already run.
			if (! enableStrengthOutput) {
				return;
			}
			// Every lookup is null-propagated, so a missing loadRatios or flexure entry reaches
			// format and LimitUtils.percent as null instead of throwing.
			var limit = update.results.loadRatios? .flexure;
			max.caption = format (limit?.maxAbsolute);
			allowed.caption = format (limit?.allowed);
			percent.caption = LimitUtils.percent (limit?.ratio, null);

			// All breakdown rows share one subtle foreground colour taken from the light theme.
			var theme = Presentation.Current.lightThemeAlpha;
			var strength = limit?.allowedBreakdown;
			assign (yielding, strength?.yielding, theme);
			assign (lateralTorsionalBuckling, strength?.lateralTorsionalBuckling, theme);
			assign (localBuckling, strength?.localBuckling, theme);
			assign (flangeLocalBuckling, strength?.flangeLocalBuckling, theme);
			assign (compressionFlangeLocalBuckling, strength?.compressionFlangeLocalBuckling, theme);
			assign (webLocalBuckling, strength?.webLocalBuckling, theme);
			assign (compressionStemLocalBuckling, strength?.compressionStemLocalBuckling, theme);

			// Relayout runs after assign has changed captions and hide flags.
			relayout ();
		}

		protected override (object, (string, SumArray), EquationPartition)? getEquationRow (
			EquationPartition equations,
			bool              usingAbsoluteCoords,
			LightweightUserUnitsFacade userUnits,
			number_display_formatting notation,
			string              xVariableName,
			solver_output_flags?        flags)
		{
			// Always returns a row that pairs the moment symbol with an equation view built from
			// the aggregate moment coefficients in the "moment" unit kind.
			return (
				nl.strings / deflection_symbols.moment_symbol,
				EquationsClient.generateEquationView (
					usingAbsoluteCoords,
					equations,
					equations.aggregate.momentCoefficients,
					"moment",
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
			// Formats with the controller and the "moment" unit kind, passing the optional
			// fallback text through.
			return LimitUtils.format (controller, value, "moment", fallback);
		}

		private void assign (DetailsPropertyView view, strength_result? result, theme theme)
		{
			// notApplicable is true only for a present result that has no value and has its flag
			// set. A null result gives false through ?? false, and a result with a value gives
			// false even if flagged.
			var notApplicable = result?.value == null && (result?.notApplicable ?? false);
			view.caption = notApplicable
				? nl.strings / strings.deflection_limits.not_applicable
				: format ((NumericValue?) result?.value, nl.strings / strings.deflection_limits.unknown);
			// A null result hides the row, although its caption is still set from a null value
			// with the unknown fallback.
			view.hide = result == null;
			view.NormalStyle = new stylesheet {
				ForegroundColor = theme.subtle.foreground,
				SoftForegroundColor = theme.subtle.foreground,
			};
		}
	}
}

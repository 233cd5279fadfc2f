/*
 * Shows the slope result page: a chart with equations built by the slope diagram helper, with no
 * strength rows and no update handling of its own.
 */
using ixtaro.drawing;
using ixtaro.numerics;
using ixtaro.strings;
using Android.Content;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.util;
using ixsavo.model.calculation;
using ixsavo.model.equations;
using ixsavo.model.limits;
using ixsavo.model.solver;
using ixsavo.model.strength;
using ixsavo.limitchecks;
using ixsavo.view.client;
using ixsavo.view.min.diagrams;
using ixsavo.view.min.diagrams.model;
using ixsavo.view.min.plot;
using ixtaro.drawing.structuredtext;
using strings = ixtaro.strings;

namespace ixsavo.view.design.resultspanel.panels
{
	internal class SlopePage : ChartPageWithEquations, ResultPage
	{
		// :: constants

		public override string title => NLStrings.Current [strings.deflection_labels.slope].toLocalized ();

		// :: constructor

		public SlopePage ()
		{
			helper = new SlopeDiagramHelper ();
		}

		// :: ResultPage

		protected override (object, (string, SumArray), EquationPartition)? getEquationRow (
			EquationPartition equations,
			bool              usingAbsoluteCoords,
			LightweightUserUnitsFacade userUnits,
			number_display_formatting notation,
			string              xVariableName,
			solver_output_flags?        flags
		)
		{
			// Always returns a row that pairs the theta symbol with an equation view from the
			// aggregate theta coefficients in the "angle" unit kind, with the same partition as
			// the third item.
			return (
				nl.strings / deflection_symbols.theta_symbol,
				EquationsClient.generateEquationView (
					usingAbsoluteCoords,
					equations,
					equations.aggregate.thetaCoefficients,
					"angle",
					xVariableName,
					userUnits,
					notation
				),
				equations
			);
		}
	}
}

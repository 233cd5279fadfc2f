/*
 * Abstract base that ties calculation results to a plot group. Subclasses supply captions, turn
 * results into diagram props and pick ruler and special values out of pointer results.
 * receiveProps pushes units, notation and props into the group, stores the largest limit check,
 * then forwards the ruler data. create copies the captions onto the plot, and style applies
 * settings before restyling the group. maybeRenderCheckIcon uses the stored limit check to color a
 * margin marker.
 */
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.utils;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.view.min.diagrams;
using ixsavo.view.min.diagrams.model;
using ixsavo.view.min.plot;
using System;

namespace ixsavo.view.min.diagrams 
{

	abstract class DiagramViewHelper {

		abstract public string resultsPageName { get; }
		abstract protected string caption { get; }
		abstract protected string subcaption { get; }
		virtual protected StructuredText structuredCaption => null;
		public PlotViewGroupHelper group = new PlotViewGroupHelper();
		
		virtual public PlotSettings settings => new PlotSettings {
			captionColor = ixsavo.view.app.ShafterPresentation.Current.lightThemeAlpha.subtle.foreground,
			subcaptionColor = ixsavo.view.app.ShafterPresentation.Current.lightThemeAlpha.subtle.foreground
		};


		public void create() {
			
			group.plot.caption = caption;
			group.plot.structuredCaption = structuredCaption;
			group.plot.subcaption = subcaption;
		}

		public void style() {

			group.plot.settings = settings;
			group.style();
        }

		public void maybeRenderCheckIcon(
			IGraphics g,
			rectangle _frame,
			bool displayLimitCheck
		) {
			// Nothing is drawn unless the caller asks for it and a limit check has been stored by
			// receiveProps.
			if(displayLimitCheck && limitCheck.HasValue) {
				
				var ratio = mapToColor(System.Math.Abs(limitCheck.Value));

				// The marker is 1.5 rows tall and centred on the frame, for example a 60-high
				// frame with a 30 marker gives a top of frame.Top + 15.
				var height = 1.5 * Presentation.Current.RowHeight;
				
				g.FillRoundedRectangle(
					ratio.asBrush(),
					new rectangle(
						0,
						_frame.Top + (0.5 * (_frame.Height - height)),
						Presentation.Current.MarginHalf,
						height
					), 
					Presentation.Current.CornerRadius
				);
			}
		}

		protected double? limitCheck;

		/// <summary>
		/// Values up to 0.6 blend green to orange by v/0.6, above it orange to red by (v-0.6)/0.4,
		/// both clamped, so 0.3 and 0.8 each land halfway along their blend.
		/// </summary>
		public static color mapToColor(double v) {
			const double Chalkboard = 0.6;
			
			return v <= Chalkboard 
				? LandaraPalette.AdjacentGreen.blend((v / Chalkboard).clampToUnity(), LandaraPalette.LandaraOrange)
				: LandaraPalette.LandaraOrange.blend(((v - Chalkboard) / (1.0 - Chalkboard)).clampToUnity(), LandaraPalette.LandaraRedComplement);
        }
		public void receiveProps(diagrams_update update) {
			var props = getProps(update.results, update.flipMoment);
			
			group.receiveProps(
				userUnits: update.userUnits,
				notation: update.notation,
				props: props
			);

			// Takes whichever of the positive and negative checks are present and keeps the
			// largest.
			this.limitCheck = new[] {
				props.limitCheck,
				props.limitCheckNeg
			}.notNull().flatMap().max();

			// Ruler data goes through the pointer overload, so full updates and pointer-only
			// updates set special values the same way.
			receiveProps(update.ruler);
		}

		public void receiveProps(horizontal_pointer_results? update) {

			group.plot.maybeSetSpecialValues(
				extractRulerValue(update),
				extractSpecialValues(update)
			);
		}

		abstract public diagram_props getProps(
			full_results results,
			bool flipMoment
		);
		abstract protected (NumericValue,NumericValue)[] extractSpecialValues(
			horizontal_pointer_results? update
		);
		abstract protected (NumericValue,NumericValue)? extractRulerValue(
			horizontal_pointer_results? update
		);
	}
}

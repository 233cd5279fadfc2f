/*
 * Drives the cross-section diagrams for shear and bending stress, each drawn as a profile plot
 * with dashed overlays of the maximum values. The constructor sets the captions, style() applies
 * colours, pens and labels, and applyDiagramResults rebuilds the layout, sets the ruler range and
 * feeds the profiles and overlays. applyRulerResults then only updates the pointer readouts and
 * the position subcaption. The two helper groups and the three overlay views are fields, so every
 * call reuses and restyles the same plot objects.
 */
using System;
using System.Linq;
using beamer.common.render;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.view.design.diagrams;
using ixsavo.view.design.plot;
using ixsavo.view.min.diagrams;
using ixsavo.view.min.plot;
using ixtaro.numerics;
using jalrofen.core.config;
using jalrofen.drawing;
using ixsavo.limitchecks;
using ixsavo.view.app;
using jalrofen.config;
using jalrofen.utils;
using jalrofen.app;
using ixtaro.strings;
using jalrofen.util.collections;

namespace ixsavo.view.design.controller
{
	/**
	 *	@summary Handles how results are shown in the following diagrams:
	 *			 Shear
	 *			 Bending Positive
	 *			 Bending Negative
	 */
	internal class CrossSectionDiagramsResultsController
	{
		//
		// Helper Properties
		//

		static Pen dashPen => new Pen {
			Color = IxsavoPresentation.Current.plotFillColor,
			Width = 0.5,
			DashStyle = DashStyle.Dash,
			DashLineLengths = jalrofen.app.Presentation.Current.dashLengths,
		};
		/// <summary>
		/// Like dashPen, a fresh label_settings on each access, with the subtle foreground faded to
		/// 30% alpha.
		/// </summary>
		static label_settings subtleLabel => new label_settings {
			Font = jalrofen.app.Presentation.Current.SmallFont,
			Foreground = IxsavoPresentation.Current.lightThemeAlpha.subtle.foreground.modulateAlpha (0.3)
		};

		/// <summary>
		/// The shear group is placed at layout index 1 and the bending group at index 0 in
		/// constructViewHierarchy.
		/// </summary>
		PlotViewGroupHelper shear = new PlotViewGroupHelper ();
		PlotViewGroupHelper bending = new PlotViewGroupHelper ();

		/// <summary>
		/// Overlay views for the maximum stress profiles; their captions stay empty and only the
		/// group plots show a caption.
		/// </summary>
		readonly PlotView maxShearStressView = new PlotView {
			caption = "",
			subcaption = ""
		};
		readonly PlotView maxNegBendingStressView = new PlotView {
			caption = "",
			subcaption = ""
		};
		readonly PlotView maxPosBendingStressView = new PlotView {
			caption = "",
			subcaption = ""
		};

		public CrossSectionDiagramsResultsController () {
			shear.plot.caption = (jalrofen.apps.nls.nl.strings / deflection_symbols.shear_stress_symbol);
			// The "@x" subcaption stays until applyRulerResults replaces it with "@" and the
			// formatted ruler position.
			shear.plot.subcaption = "@x";
			bending.plot.caption = (jalrofen.apps.nls.nl.strings / deflection_symbols.bending_stress_symbol);
			bending.plot.subcaption = "@x";
		}

		public void style () {
			shear.style ();
			bending.style ();


			var lightTheme = IxsavoPresentation.Current.lightThemeAlpha;

			// Shear gets only caption colours, while bending also gets texture fill and suffixes
			// on its values.
			shear.plot.settings = new PlotSettings {
				captionColor = lightTheme.none.foreground,
				subcaptionColor = lightTheme.subtle.foreground
			};
			maxShearStressView.fillColor = colors.Transparent;
			maxShearStressView.linePen = dashPen;
			maxShearStressView.labelSettings = subtleLabel;
			maxShearStressView.tickLineColor = IxsavoPresentation.Current.tickColor;


			// Positive bending values get the tension label and negative values the compression
			// label, both localized when style() runs.
			bending.plot.settings = new PlotSettings {
				lineFillTextureEnabled = true,
				lineFillTextureNegative = false,
				positiveSuffix = " " + jalrofen.apps.nls.NLStrings.Current[deflection_labels.tension].toLocalized(),
				negativeSuffix = " " + jalrofen.apps.nls.NLStrings.Current[deflection_labels.compression].toLocalized(),
				captionColor = lightTheme.none.foreground,
				subcaptionColor = lightTheme.subtle.foreground
			};
			maxNegBendingStressView.fillColor = colors.Transparent;
			maxNegBendingStressView.linePen = dashPen;
			maxNegBendingStressView.labelSettings = subtleLabel;
			maxNegBendingStressView.tickLineColor = IxsavoPresentation.Current.tickColor;

			maxPosBendingStressView.fillColor = colors.Transparent;
			maxPosBendingStressView.linePen = dashPen;
			maxPosBendingStressView.labelSettings = subtleLabel;
			maxPosBendingStressView.tickLineColor = IxsavoPresentation.Current.tickColor;
		}


		public void constructViewHierarchy (DiagramsView view) {

			// The three overlays come first, paired with the same indices as their groups: both
			// bending overlays with 0 and shear with 1.
			view.plotsView.plotViewsLayout = new (PlotView, int, bool)[] {
					(maxNegBendingStressView, 0, true),
					(maxPosBendingStressView, 0, true),
					(maxShearStressView, 1, true)
				}.concat (bending.getPlotLayout (0))
				.concat (shear.getPlotLayout (1))
				.toArray ();
		}


		/**
		 *	@param limitPlots Tha values to display as designled limit bars
		 *					  If no cutout, or no information, then we want to
		 *					  leave these out. If there is no shear for this
		 *					  cross-section, then we set as empty array.
		 */
		public void applyDiagramResults(
			DiagramsView view, DiagramsInteractionController? maybeController,
			internal_stress_vertical_plots? v, 
			max_internal_stress_vertical_plots? internal_stress_vertical_max,
			limit_plot_vectors? limitPlots, stress_ratios? stress,
			LightweightUserUnitsFacade userUnits, number_display_formatting notation
		) {

			// The layout array is rebuilt on every call, so repeated calls replace it instead of
			// appending to it.
			constructViewHierarchy (view);

			// The x range comes from the first and last shear profile samples. With no plots both
			// are 0 and the range width is 0.
			var lowerX = v?.crossSectionShearStressProfile.x.First.value ?? 0.0;
			var upperX = v?.crossSectionShearStressProfile.x.Last.value ?? 0.0;

			if (maybeController != null) {
				// lowerX is passed unchanged, while the width is converted from a length to user
				// units; for x from 0.1 to 0.4 the width is 0.3.
				maybeController.setRange (lowerX, (upperX - lowerX).withUnitsOf(MeasurementType.Length).losslessConvertToUserUnits("length", userUnits));
				maybeController.rulerController.updateViewModel ();
			}

			var shearValueBounds = internal_stress_vertical_max?.crossSectionShearStressProfile.y.Aggregation;
			var normalValueTopBounds = internal_stress_vertical_max?.crossSectionNormalStressProfile.Item1.y.Aggregation;
			var normalValueBottomBounds = internal_stress_vertical_max?.crossSectionNormalStressProfile.Item2.y.Aggregation;

			// Compute diagram bounds.
			var maximumShearStressValue = Math.Max (Math.Abs(shearValueBounds?.Min.value ?? 0), Math.Abs(shearValueBounds?.Max.value ?? 0));
			(double, double) shearYBounds = (-maximumShearStressValue, maximumShearStressValue);
			(double, double) bendingYBounds = (Math.Min(normalValueTopBounds?.Min.value ?? 0, normalValueBottomBounds?.Min.value ?? 0), Math.Max(normalValueTopBounds?.Max.value ?? 0, normalValueBottomBounds?.Max.value ?? 0));

			// When limitPlots is null, -1 times a null stays null. Both limitCheck and
			// limitCheckNeg take the same shear ratio.
			shear.receiveProps (userUnits, notation, new diagram_props {
				display = true,
				x = v?.crossSectionShearStressProfile.x,
				y = v?.crossSectionShearStressProfile.y,
				limit = limitPlots?.verticalShearStrength,
				limitNeg = -1*limitPlots?.verticalShearStrength,
				limitCheck = stress?.shearStrength?.ratio?.cleanValue(),
				limitCheckNeg = stress?.shearStrength?.ratio?.cleanValue(),
				semantic = v?.crossSectionShearStressProfile.unitSemantic,
				rangeY = shearYBounds,
				disableLimitLines = true
			});
			maxShearStressView.setModel (internal_stress_vertical_max?.crossSectionShearStressProfile, userUnits, notation, shearYBounds);

			bending.receiveProps (userUnits, notation, new diagram_props {
				display = true,
				inverted = true,
				absArrow = 1,
				x = v?.crossSectionNormalStressProfile.x,
				y = v?.crossSectionNormalStressProfile.y,
				limit = limitPlots?.verticalBendingTensionStrength,
				limitNeg = -1*limitPlots?.verticalBendingCompressionStrength,
				limitCheck = new double?[] { stress?.bendingStrengthTensionTop?.ratio?.cleanValue (), stress?.bendingStrengthTensionBottom?.ratio?.cleanValue () }.notNull ().flatMap ().max (),
				limitCheckNeg = new double?[] { stress?.bendingStrengthCompressionTop?.ratio?.cleanValue (), stress?.bendingStrengthCompressionBottom?.ratio?.cleanValue () }.notNull ().flatMap ().max (),
				semantic = v?.crossSectionNormalStressProfile.unitSemantic,
				rangeY = bendingYBounds,
				disableLimitLines = true
			});
			// Both overlays share bendingYBounds and the inverted, absArrow settings of the
			// bending group, so they line up with its plot.
			maxNegBendingStressView.setModel (internal_stress_vertical_max?.crossSectionNormalStressProfile.Item1, userUnits, notation, bendingYBounds, inverted:true, absArrow:1);
			maxPosBendingStressView.setModel (internal_stress_vertical_max?.crossSectionNormalStressProfile.Item2, userUnits, notation, bendingYBounds, inverted: true, absArrow:1);
		}

		public void applyRulerResults(DiagramsView view,
									  vertical_pointer_results? pointerValues,
									  LightweightUserUnitsFacade userUnits, number_display_formatting notation) {

			// Each readout uses the first yy and stress sample, and only when pointerValues is
			// present.
			shear.plot.maybeSetRulerValue (pointerValues.map ((d) => (d.yy [0], d.shearStress [0])));
			bending.plot.maybeSetRulerValue (pointerValues.map ((d) => (d.yy [0], d.bendingStress [0])));

			// With no pointer, the position falls back to 0 and is shown rounded in preferred
			// length units.
			var positionText = "@" + (pointerValues?.x ?? (NumericValue)0).withUnitsOf (MeasurementType.Length).valueInPreferredUnits ("length", userUnits, notation, rounding: true, prefix: true);
			shear.plot.subcaption = positionText;
			bending.plot.subcaption = positionText;
		}
	}
}

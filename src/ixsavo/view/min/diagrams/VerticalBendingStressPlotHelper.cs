/*
 * Configures two plot series for vertical bending stress across the section, both captioned with
 * the bending stress symbol and "max" and texture-filled only on the positive side.
 * handleModelUpdate plots the second element of the normal stress profile as x and y, and the
 * first element's y as y2. The limits are the tension strength and the negated compression
 * strength. The checks take the larger ratio of top and bottom, separately for tension and for
 * compression.
 */
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.view.min.plot;
using static jalrofen.apps.nls.nl;
using static jalrofen.util.collections.SystemCollectionsExtensions;
using static ixtaro.strings.deflection_symbols;

namespace ixsavo.view.min.diagrams;

class VerticalBendingStressPlotHelper : VerticalPlotHelper {
    public VerticalBendingStressPlotHelper() {
	group.plot.caption = strings / bending_stress_symbol;
	group.plot.subcaption = "max";
	group.plot.settings = new PlotSettings {
		lineFillTextureEnabled = true,
		lineFillTexturePositive = true,
		lineFillTextureNegative = false
	};
	
	group.plot2.caption = strings / bending_stress_symbol;
	group.plot2.subcaption = "max";
	group.plot2.settings = new PlotSettings {
		lineFillTextureEnabled = true,
		lineFillTexturePositive = true,
		lineFillTextureNegative = false
	};
	
	plots = group.getPlotLayout();
    }

    public override void handleModelUpdate(max_internal_stress_vertical_plots? v, limit_plot_vectors? limitPlots, ixsavo.limitchecks.stress_ratios? stressChecks,
	    jalrofen.config.LightweightUserUnitsFacade userUnits,
	    jalrofen.app.number_display_formatting notation) {

	group.plot.enableZeroes = false;
	// If v is null, null != "dimensionless" is true, so labels stay enabled.
	group.plot.enableLabels = v?.crossSectionNormalStressProfile.Item2.unitSemantic != "dimensionless";
	
	group.plot2.enableZeroes = false;
	group.plot2.enableLabels = v?.crossSectionNormalStressProfile.Item2.unitSemantic != "dimensionless";
		
	group.receiveProps(userUnits, notation, new diagram_props {
		display = true,
		inverted = true,
		absArrow = 1,
		x = v?.crossSectionNormalStressProfile.Item2.x,
		y = v?.crossSectionNormalStressProfile.Item2.y,
		y2 = v?.crossSectionNormalStressProfile.Item1.y,
		limit = limitPlots?.verticalBendingTensionStrength,
		limitNeg = -1 * limitPlots?.verticalBendingCompressionStrength,
		limitCheck = new double?[] {
		    stressChecks?.bendingStrengthTensionTop?.ratio?.cleanValue(),
		    stressChecks?.bendingStrengthTensionBottom?.ratio?.cleanValue()
		}.notNull().flatMap().max(),
		limitCheckNeg = new double?[] {
		    stressChecks?.bendingStrengthCompressionTop?.ratio?.cleanValue(),
		    stressChecks?.bendingStrengthCompressionBottom?.ratio?.cleanValue()
		}.notNull().flatMap().max(),
		semantic = v?.crossSectionNormalStressProfile.Item2.unitSemantic,
		disableLimitLines = true
	});
    }
}

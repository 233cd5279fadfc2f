/*
 * A single plot of vertical shear stress over the section, captioned with the shear symbol and
 * "max". It is fed the shear profile, symmetric limits of plus and minus shear strength, and the
 * same shear ratio for both checks.
 */
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.view.min.plot;
using static jalrofen.apps.nls.nl;
using static ixtaro.strings.deflection_symbols;

namespace ixsavo.view.min.diagrams;

class VerticalShearStressPlotHelper : VerticalPlotHelper {
    public VerticalShearStressPlotHelper() {
	group.plot.caption = strings / shear_stress_symbol;
	group.plot.subcaption = "max";
	plots = group.getPlotLayout();
    }

    public override void handleModelUpdate(max_internal_stress_vertical_plots? v, limit_plot_vectors? limitPlots, ixsavo.limitchecks.stress_ratios? stressChecks,
	    jalrofen.config.LightweightUserUnitsFacade userUnits,
	    jalrofen.app.number_display_formatting notation) {
	
	group.plot.enableZeroes = false;
	// If v is null, the comparison is true, so labels stay on.
	group.plot.enableLabels = v?.crossSectionShearStressProfile.unitSemantic != "dimensionless";

	group.receiveProps(userUnits, notation, new diagram_props {
		display = true,
		x = v?.crossSectionShearStressProfile.x,
		y = v?.crossSectionShearStressProfile.y,
		limit = limitPlots?.verticalShearStrength,
		limitNeg = -1 * limitPlots?.verticalShearStrength,
		limitCheck = stressChecks?.shearStrength?.ratio?.cleanValue(),
		limitCheckNeg = stressChecks?.shearStrength?.ratio?.cleanValue(),
		semantic = v?.crossSectionShearStressProfile.unitSemantic,
		disableLimitLines = true
	});
    }
}

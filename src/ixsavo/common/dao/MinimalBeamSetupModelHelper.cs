/*
 * Builds a minimal_beam_setup_model from any IBeamSetupModel. Material, cross section and limits
 * are shared by reference, while supports and load collections are copied into new arrays.
 * Optional arguments override the length, angle and computed loads.
 */
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using jalrofen.util.collections;


namespace ixsavo.common.dao;

internal static class MinimalBeamSetupModelHelper
{
  public static minimal_beam_setup_model shallowCopy(this IBeamSetupModel src, value_with_units? beamLength = null,
    value_with_units? beamAngle = null, LoadModel[]? computedLoads = null)
  {
    // Area times weight density in default units; for example, 0.01 × 78500 gives 785 per unit
    // length.
    var linearWeightDensity = src.crossSection.area.ValueInDefaultUnits *
                              src.material.weightDensity.ValueInDefaultUnits;
    return new()
    {
      material = src.material,
      supports = src.supports.toArray(),
      beamLength = (beamLength ?? src.beamLength).Value,
      beamAngle = beamAngle ?? src.beamAngle,
      crossSection = src.crossSection,
      applyBeamWeight = src.applyBeamWeight,
      linearWeightDensity = linearWeightDensity,
      limits = src.limits,
      pointLoads = src.pointLoads.toArray(),
      maybeComputedLoads = computedLoads?.toArray(),
      distributedLoads = src.distributedLoads.toArray()
    };
  }
}

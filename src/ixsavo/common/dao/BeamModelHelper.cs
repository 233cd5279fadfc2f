/*
 * Turns the beam's own weight into a uniform distributed load that runs from position 0 to the
 * full beam length. It does this only when applyBeamWeight is set and otherwise returns null.
 */
using System;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design.loads;
using jalrofen.util.collections;


namespace ixsavo.common.dao;

internal static class BeamModelHelper
{
  public static LoadModelEx maybeDistributedBeamWeight(
    this minimal_beam_setup_model problemModel,
    jalrofen.config.LightweightUserUnitsFacade? units = null)
  {
    if (!problemModel.applyBeamWeight)
    {
      return null;
    }

    LoadModelEx model = new()
    {
      position1 = 0d.withUnitsOf(MeasurementType.Length),
      position2 = problemModel.beamLength
    };
    // Both end magnitudes are the negated linear weight density, so the load is uniform. They are
    // converted to user force-density units, using a new default units facade when none is passed.
    model.magnitude1 = (-problemModel.linearWeightDensity).withUnitsOf(MeasurementType.ForceDensity)
      .losslessConvertToUserUnits("force_density", units ?? new());
    model.magnitude2 = (-problemModel.linearWeightDensity).withUnitsOf(MeasurementType.ForceDensity)
      .losslessConvertToUserUnits("force_density", units ?? new());
    // The load angle is PI/2 minus the beam angle, so a beam at angle 0 gets a load at PI/2.
    model.angle = problemModel.beamAngle.map(angle =>
      (Math.PI / 2 - angle.ValueInDefaultUnits).withUnitsOf(MeasurementType.Angle));
    model.type = "distributed";
    // This marks the load as the generated beam weight.
    model._isBeamWeight = true;

    return model;
  }
}

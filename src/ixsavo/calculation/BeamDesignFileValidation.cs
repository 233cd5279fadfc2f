/*
 * Checks that a minimal beam setup can be handed to the solver: the length must be positive and
 * every load and support value must carry the measurement type its role calls for.
 */
using System;
using System.Linq;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.model.design.loads;

namespace ixsavo.calculation;

internal static class BeamDesignFileValidation
{
    public static bool isValid(minimal_beam_setup_model model)
    {
        // Fails on a non-positive or NaN length (the negated > test rejects NaN), on any
        // mismatched distributed load, point or computed load, or support position. A load whose
        // type is "force" needs a Force magnitude; any other type needs a Moment. Empty arrays
        // pass because All on an empty sequence is true, and null computed loads count as empty.
        if (!(model.beamLength.value > 0.0) || 
            !model.distributedLoads.map((LoadModelEx loadModelEx) =>
                loadModelEx.magnitude1.UserUnits.measurementType == MeasurementType.ForceDensity
                && loadModelEx.magnitude2.UserUnits.measurementType == MeasurementType.ForceDensity
                && loadModelEx.position1.UserUnits.measurementType == MeasurementType.Length
                && loadModelEx.position2.UserUnits.measurementType == MeasurementType.Length).All((a) => a) || 
            !model.pointLoads.concat((model.maybeComputedLoads ?? Array.Empty<LoadModel>())).map((LoadModel loadModel) =>
                loadModel.magnitude.UserUnits.measurementType == (loadModel.type == "force" ? MeasurementType.Force : MeasurementType.Moment)
                && loadModel.position.UserUnits.measurementType == MeasurementType.Length).All((a) => a) || 
            !model.supports.map((ConstraintModel constraintModel) =>
                constraintModel.position.UserUnits.measurementType == MeasurementType.Length).All((a) => a) )
            return false;
        return true;
    }
}

/*
 * Adds a load or support to the beam setup model, or removes one, by sending it to the collection
 * for its runtime type. Constraints go to supports, LoadModel to pointLoads and LoadModelEx to
 * distributedLoads. The checks run in that order, so a model matching more than one type goes to
 * the first match.
 */
using ixtaro.numerics;
using ixsavo.model;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.view.beam.loads;
using jalrofen.system;

namespace ixsavo.view.beam.controller
{
    internal static class BeamModelController
    {
        /// <summary>
        /// Returns the result of the matched collection's Remove; a model of no listed type falls
        /// through to Conditions.assert.thisNeverReturns.
        /// </summary>
        public static bool removeLoad(IBeamSetupModel beamModel, IThingOnABeam model)
        {
            if (model is ConstraintModel csm) return beamModel.supports.Remove(csm);
            if (model is LoadModel lm) return beamModel.pointLoads.Remove(lm);
            if (model is LoadModelEx lmx) return beamModel.distributedLoads.Remove(lmx);
            return Conditions.assert.thisNeverReturns<bool>("This never happens, seriously.");
        }

        /// <summary>
        /// Returns the result of the matched collection's Add, with the same type dispatch and
        /// fallthrough as removeLoad.
        /// </summary>
        public static bool addLoad(IBeamSetupModel beamModel, IThingOnABeam model)
        {
            if (model is ConstraintModel csm) return beamModel.supports.Add(csm);
            if (model is LoadModel lm) return beamModel.pointLoads.Add(lm);
            if (model is LoadModelEx lmx) return beamModel.distributedLoads.Add(lmx);
            return Conditions.assert.thisNeverReturns<bool>("This never happens, seriously.");
        }

        /// <summary>
        /// true adds the thing and false removes it, letting callers perform or undo a change
        /// through one call.
        /// </summary>
        public static bool tryAddOrRemove(IBeamSetupModel beamModel, IThingOnABeam thing, bool addOrRemove)
        {
            if (addOrRemove)
                return addLoad(beamModel, thing);
            return removeLoad(beamModel, thing);
        }

    }
}

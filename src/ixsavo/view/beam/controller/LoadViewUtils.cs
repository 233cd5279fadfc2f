/*
 * Helpers for beam position bounds and the force sign convention. A position counts as on the beam
 * when it lies between the two ends, inclusive. usingForceConventionSign rebuilds a signed value
 * from a sign and a magnitude.
 */
using ixsavo.model.design;
using ixsavo.model.solver;
using ixsavo.view.beam;
using ixsavo.view.beam.loads;
using jalrofen.utils;
using System;
using jalrofen.util.collections;
using ixtaro.numerics;

namespace ixsavo.view.beam.controller {
    static class LoadViewUtils {
        public static bool isModelOnBeam(value_with_units point, value_with_units beamLength) {
            // Both ends count as on the beam, so 0 and the full length both return true.
            return point.ValueInDefaultUnits >= 0 && point.ValueInDefaultUnits <= beamLength.ValueInDefaultUnits;
        }

        public static double getForceConventionSign(value_with_units value) {
            return MathUtils.getSign(value.ValueInDefaultUnits);
        }

        public static double getForceConventionSign(double value) {
            return MathUtils.getSign(value);
        }

        public static double usingForceConventionSign(double sign, double value) {
            // The value's own sign is ignored; for example, sign -1 with 7 or with -7 gives -7.
            return sign * Math.Abs(value);
        }
    }
}

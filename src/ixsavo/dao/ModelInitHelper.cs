/*
 * Creates the loads and supports of design templates from plain numbers. Each number is multiplied
 * by the user's unit for its quantity before it goes to ProblemModelCreateHelper. Every position
 * takes its length unit from setupLengthUnits, so a change there moves all template positions.
 * Magnitudes take the force, moment or force-density unit.
 */
using jalrofen.config;
using ixtaro.numerics;
using ixsavo.model;
using ixsavo.model.design.loads;

namespace ixsavo.dao
{
    /// <summary>
    /// Loads and supports of the design templates, placed in the user's units (positions in the setup's length
    /// units, magnitudes in the user's force, moment and force-density units).
    /// </summary>
    internal static class ModelInitHelper
    {
        /// <summary>
        /// Reads the user's length unit; all positions below go through this method.
        /// </summary>
        public static unit_info setupLengthUnits(LightweightUserUnitsFacade units)
        {
            return units["length"];
        }

        public static LoadModel createForce(double position, double magnitude, LightweightUserUnitsFacade units)
        {
            return ProblemModelCreateHelper.createForce(position * setupLengthUnits(units), magnitude * units["force"]);
        }

        public static LoadModel createMoment(double position, double magnitude, LightweightUserUnitsFacade units)
        {
            return ProblemModelCreateHelper.createMoment(position * setupLengthUnits(units), magnitude * units["moment"]);
        }

        /// <summary>
        /// A distributed load given by two ends, each with its own position and magnitude. For
        /// example (0, 2) and (3, 2) become positions 0 and 3 in the length unit, with magnitudes 2
        /// in the force-density unit.
        /// </summary>
        public static LoadModelEx createDistributed(double position1, double magnitude1, double position2, double magnitude2, LightweightUserUnitsFacade units)
        {
            return ProblemModelCreateHelper.createDistributed(
                position1 * setupLengthUnits(units), magnitude1 * units["force_density"],
                position2 * setupLengthUnits(units), magnitude2 * units["force_density"]);
        }

        /// <summary>
        /// constraintType is passed through unchanged; createFixed and createSimple supply
        /// ConstraintType.Fixed and ConstraintType.Pin.
        /// </summary>
        public static ConstraintModel createSupport(string constraintType, double position, LightweightUserUnitsFacade units)
        {
            return ProblemModelCreateHelper.createSupport(position * setupLengthUnits(units), constraintType);
        }

        public static ConstraintModel createFixed(double position, LightweightUserUnitsFacade units)
        {
            return createSupport(ConstraintType.Fixed, position, units);
        }

        public static ConstraintModel createSimple(double position, LightweightUserUnitsFacade units)
        {
            return createSupport(ConstraintType.Pin, position, units);
        }

        /// <summary>
        /// Unlike createSupport, this passes a third argument: a value of 1 in the user's
        /// force-density unit.
        /// </summary>
        public static ConstraintModel createSpring(double position, LightweightUserUnitsFacade units)
        {
            return ProblemModelCreateHelper.createSupport(position * setupLengthUnits(units), ConstraintType.Spring, 1d * units["force_density"]);
        }
    }
}

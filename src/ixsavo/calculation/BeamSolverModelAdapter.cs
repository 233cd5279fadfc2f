/*
 * Converts a minimal beam setup into solver_input: modulus, inertia, area and length as
 * default-unit numbers, loads split into Y (Value) and X (ValueX) components, and supports as
 * constraint primitives. transform runs every load through the copyAsLoad overloads and every
 * support through copyConstraint. Each returns null when a position lies outside 0..beamLength;
 * transform counts those nulls into the ignored flags and then drops them. Angles become
 * components through sine and cosine, which fall back to a purely vertical direction when no angle
 * is given.
 */
using jalrofen.util.collections;
using jalrofen.utils;
using ixtaro.numerics;
using ixsavo.common.dao;
using ixsavo.model.calculation;
using ixsavo.model.design.loads;
using ixsavo.model.solver;

namespace ixsavo.calculation;

/// Convert BeamModel to a form that can be passed to the solver.
internal static class BeamSolverModelAdapter
{
    public static solver_input transform(minimal_beam_setup_model problemModel)
    {
        double eModulus = problemModel.material.elasticModulus.ValueInDefaultUnits;
        double inertia = problemModel.crossSection.momentOfInertia.ValueInDefaultUnits;
        double beamLength = problemModel.beamLength.ValueInDefaultUnits;
        // The beam's own weight, when maybeDistributedBeamWeight returns one, is appended as an
        // extra distributed load; a null result is removed by notNull before conversion.
        LoadPrimitive?[] distributedLoads = problemModel.distributedLoads.concat(new LoadModelEx?[1]{BeamModelHelper.maybeDistributedBeamWeight(problemModel, null)}).notNull().map(a => BeamSolverModelAdapter.copyAsLoad(a, beamLength)).toArray();
        LoadPrimitive?[] pointLoads = problemModel.pointLoads.map(a => BeamSolverModelAdapter.copyAsLoad(a, beamLength)).toArray();

        // Copy model inputs into the form expected by the beam solver.
        // Process loads from three arrays separately (distributed loads, point loads, maybe-computed loads)
        LoadPrimitive?[]? computedLoads = problemModel.maybeComputedLoads?.map(a => BeamSolverModelAdapter.copyAsLoad(a, beamLength)).toArray();
        ConstraintPrimitive?[] constraintPrimitives = problemModel.supports.map(a => BeamSolverModelAdapter.copyConstraint(a, beamLength)).toArray();
        
        // Computed loads are not part of this check, so an out-of-range computed load is dropped
        // without setting the flag.
        bool someLoadsIgnored = distributedLoads.any(a => a == null) || pointLoads.any(a => a == null);
        bool someConstraintsIgnored = constraintPrimitives.any(a => a == null);
        
        // A point load counts as horizontal only when its type is "force", because for other types
        // ValueX holds the plain magnitude; distributed loads are checked at both ends.
        bool anyHorizontalLoads = pointLoads.notNull().any(a => a.loadType == "force" && a.ValueX.isNotZero())
                                  || distributedLoads.notNull().any(a => a.ValueX.isNotZero() || a.ValueBX.isNotZero());
         
        
          return new solver_input()
          {
              someLoadsIgnored = someLoadsIgnored,
              someConstraintsIgnored = someConstraintsIgnored,
              anyHorizontalLoads = anyHorizontalLoads,
              beamLength = beamLength,
              E = eModulus,
              I = inertia,
              A = (double) problemModel.crossSection.area,
              loads = pointLoads.concat(distributedLoads).notNull().toArray(),
              maybeComputed = computedLoads == null ? null : computedLoads.notNull().toArray(),
              constraints = constraintPrimitives.notNull().toArray()
          };
      }

      /// <summary>
      /// Only "force" loads are split by angle; with no angle, sine gives 1 and cosine 0, so a
      /// force of 10 becomes Value 10, ValueX 0. Any other type gets the unsplit magnitude in both
      /// Value and ValueX.
      /// </summary>
      public static LoadPrimitive? copyAsLoad(this LoadModel loadModel, in double beamLength)
      {
          double? clampedPosition1 = clampedPositionOrNull(loadModel.position.ValueInDefaultUnits, beamLength);
          if (!clampedPosition1.HasValue)
              return null;
          NumericValue numericalMagnitude = loadModel.magnitude.ValueInDefaultUnits.approx();
          LoadPrimitive copy = new LoadPrimitive()
          {
              loadId = loadModel.id,
              Position = clampedPosition1.Value,
              Value = loadModel.type == "force" ? sine(loadModel.angle) * numericalMagnitude : numericalMagnitude,
              ValueX = loadModel.type == "force" ? cosine(loadModel.angle) * numericalMagnitude : numericalMagnitude,
              loadType = loadModel.type
          };
          
          // _angle and _magnitude keep the unsplit angle and the raw magnitude beside the computed
          // components.
          double? angleInDefaultUnits = loadModel.angle?.ValueInDefaultUnits;
          copy._angle = angleInDefaultUnits.HasValue ? (NumericValue) angleInDefaultUnits.Value : (NumericValue?) null;
          copy._magnitude = (NumericValue) loadModel.magnitude.ValueInDefaultUnits;
          return copy;
      }

      /// <summary>
      /// Convert a load with more than one value into separate X and Y load components.
      /// </summary>
      public static LoadPrimitive? copyAsLoad(this LoadModelEx loadModelEx, in double beamLength)
      {
          // Both ends must lie within 0..beamLength; if either is outside, the whole load is
          // dropped rather than shortened.
          double? clampedPosition1 = clampedPositionOrNull(loadModelEx.position1.ValueInDefaultUnits, beamLength);
          double? clampedPosition2 = clampedPositionOrNull(loadModelEx.position2.ValueInDefaultUnits, beamLength);
          if (!clampedPosition1.HasValue || !clampedPosition2.HasValue)
              return null;
          // Unlike the point overload, every load type is split by the angle here, so with no
          // angle ValueX and ValueBX are 0.
          NumericValue sineValue = sine(loadModelEx.angle);
          NumericValue cosineValue = cosine(loadModelEx.angle);
          NumericValue magnitude1 = loadModelEx.magnitude1.ValueInDefaultUnits.approx();
          NumericValue magnitude2 = loadModelEx.magnitude2.ValueInDefaultUnits.approx();
          LoadPrimitive copy = new LoadPrimitive()
          {
              loadId = loadModelEx.id,
              Position = clampedPosition1.Value,
              PositionB = clampedPosition2.Value
          };
          
          double? angleInDefaultUnits = loadModelEx.angle?.ValueInDefaultUnits;
          copy._angle = angleInDefaultUnits.HasValue ? (NumericValue) angleInDefaultUnits.Value : (NumericValue?) null;
          copy._magnitude = (NumericValue) loadModelEx.magnitude1.ValueInDefaultUnits;
          copy._magnitude2 = (NumericValue) loadModelEx.magnitude2.ValueInDefaultUnits;
          copy.Value = sineValue * magnitude1;
          copy.ValueX = cosineValue * magnitude1;
          copy.ValueB = sineValue * magnitude2;
          copy.ValueBX = cosineValue * magnitude2;
          copy.loadType = loadModelEx.type;
          // Ends are reordered so Position ≤ PositionB, moving each per-end value along; e.g. ends
          // (position 6, magnitude 2) and (position 2, magnitude 5) become (2, 5) then (6, 2).
          if (copy.Position > copy.PositionB)
          {
              MathUtils.swap(ref copy.Position, ref copy.PositionB);
              MathUtils.swap(ref copy.Value, ref copy.ValueB);
              MathUtils.swap(ref copy.ValueX, ref copy.ValueBX);

              // The raw magnitudes are swapped to match the components; _angle is shared by both
              // ends and needs no swap.
              NumericValue firstMagnitude = copy._magnitude;
              copy._magnitude = copy._magnitude2;
              copy._magnitude2 = firstMagnitude;
          }

          return copy;
      }

      private static ConstraintPrimitive? copyConstraint(
          in ConstraintModel model,
          in double beamLength)
      {
          // A support outside 0..beamLength yields null, which transform counts into
          // someConstraintsIgnored.
          double? clampedPosition = clampedPositionOrNull(model.position.ValueInDefaultUnits, beamLength);
          if (!clampedPosition.HasValue)
              return null;
          ConstraintPrimitive constraint = new ConstraintPrimitive()
          {
              constraintId = model.id,
              ConstraintType = model.type,
              Location = clampedPosition.Value
          };

          // Stays null when the model gives no settlement.
          constraint.settlementY = model.settlementY?.ValueInDefaultUnits;
          double num;
          // The spring constant is 0 unless the type is exactly "spring" and a Y constant is
          // present.
          if (!(model.type == "spring"))
              num = 0.0;
          else if (!model.springConstantY.HasValue)
          {
              num = 0.0;
          }
          else
          {
              num = model.springConstantY.GetValueOrDefault().ValueInDefaultUnits;
          }
          double springConstantY = num;
          constraint.springConstant = springConstantY;
          return constraint;
      }

      /// <summary>
      /// Is this position in range?
      /// </summary> 
      /// <param name="pos">Position on the beam.</param>
      /// <param name="beamLength">Length of the beam.</param>
      /// <returns>True if the position is in range, false otherwise.</returns>
      public static bool withinRange(in double pos, in double beamLength)
      {
          // Both bounds are inclusive, so items exactly at 0 or at beamLength are kept; NaN fails
          // both comparisons and counts as out of range.
          return pos >= 0.0 && pos <= beamLength;
      }

      private static double? clampedPositionOrNull(in double pos, in double beamLength)
      {
          // An in-range position is returned unchanged; nothing is moved to the nearest end.
          return !withinRange(pos, beamLength) ? new double?() : new double?(pos);
      }

      private static NumericValue sine(value_with_units? rotation)
      {
          NumericValue? nullable = rotation.map(angle => NumericValue.sin(angle.ValueInDefaultUnits.approx()));
          // A missing angle yields 1 here and 0 from cosine, i.e. a load acting fully along Y.
          return !nullable.HasValue ? (NumericValue) 1.0 : nullable.GetValueOrDefault();
      }

      private static NumericValue cosine(value_with_units? rotation)
      {
          NumericValue? nullable = rotation.map(angle => NumericValue.cos(angle.ValueInDefaultUnits.approx()));
          return !nullable.HasValue ? (NumericValue) 0.0 : nullable.GetValueOrDefault();
      }
  }

/*
 * Turns the solver's per-support reactions into display results keyed by constraint id, converted
 * into the user's units. The public transform returns null when the solver produced no
 * supportReactionsV2. Otherwise the private overload passes each entry's forces and moment through
 * FrameResultsTransform, which yields X force, Y force and moment as load models placed at the
 * support position.
 */
using System.Collections.Generic;
using frame.model.api;
using frame.model.solver;
using frame.service.api;
using jalrofen.config;
using ixtaro.numerics;
using ixsavo.model.design.loads;
using ixsavo.model.solver;
using jalrofen.util.collections;

namespace ixsavo.calculation;

internal static class ConstraintResults
{
    public static Dictionary<string, constraint_results>? transform(
          internal_solver_output reactions,
          LightweightUserUnitsFacade units)
      {
          return reactions.supportReactionsV2 == null ? null : ConstraintResults.transform(reactions.supportReactionsV2, units);
      }

      private static Dictionary<string, constraint_results> transform(
          (string constraintId, int subProblemIndex, double position, column_beam_node_results results)[] supportReactions,
          LightweightUserUnitsFacade units)
      {
          return supportReactions.map(a =>
          {
              // The raw default-unit position is divided by the user's length unit to produce a
              // value_with_units.
              value_with_units position = a.position / units["length"];
              node_reaction_results_with_units reactions = FrameResultsTransform.convertReactions(new node_reaction_results()
              {
                  fx = a.results.fx,
                  fy = a.results.fy,
                  mz = a.results.mz
              }, units);
              (LoadModel forceX, LoadModel forceY, LoadModel moment) tuple = FrameResultsTransform.transform(position, reactions);
              constraint_results results = new constraint_results()
              {
                  subProblemIndex = a.subProblemIndex,
                  forceResult = tuple.forceY,
                  forceXResult = tuple.forceX,
                  momentResult = tuple.moment,
                  displacementY = a.results.displacements[1].cleanValue() / units["deflection"]
              };
              return (a.constraintId, results);
          }).filter(a => a.constraintId != null).toDictionary();
      }
}

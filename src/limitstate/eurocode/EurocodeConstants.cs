/*
 * Builds a fixed lookup from an action category key to its three combination factors, filled once
 * in the constructor. Keys are plain strings such as "category_a" or "wind" with the default
 * case-sensitive comparer, so any other spelling or casing is not found and the indexer throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using limitstate;

namespace limitstate.eurocode
{
    // See https://eurocodeapplied.com/design/en1990/load-combination-factor
    // We call these just "action combination factors."
    public class ActionCombinationFactorsTable
    {
        /// <summary>
        /// Public and writable, so callers can add entries or swap the whole dictionary; each table
        /// instance builds its own.
        /// </summary>
        public Dictionary<string, ActionCombinationFactors> data;

        public ActionCombinationFactorsTable()
        {
            // Example: data["wind"].frequentPsi2 is 0.2, and category_h has all three factors at
            // 0.0, so any value it scales becomes zero.
            data = new Dictionary<string, ActionCombinationFactors>
            {
                { "category_a", new ActionCombinationFactors{ combinationPsi1 = 0.7, frequentPsi2 = 0.5, quasiPermanentPsi3 = 0.3} },
                { "category_b", new ActionCombinationFactors{ combinationPsi1 = 0.7, frequentPsi2 = 0.5, quasiPermanentPsi3 = 0.3} },
                { "category_c", new ActionCombinationFactors{ combinationPsi1 = 0.7, frequentPsi2 = 0.7, quasiPermanentPsi3 = 0.6} },
                { "category_d", new ActionCombinationFactors{ combinationPsi1 = 0.7, frequentPsi2 = 0.7, quasiPermanentPsi3 = 0.6} },
                { "category_e", new ActionCombinationFactors{ combinationPsi1 = 1.0, frequentPsi2 = 0.9, quasiPermanentPsi3 = 0.8} },
                { "category_f", new ActionCombinationFactors{ combinationPsi1 = 0.7, frequentPsi2 = 0.7, quasiPermanentPsi3 = 0.6} },
                { "category_g", new ActionCombinationFactors{ combinationPsi1 = 0.7, frequentPsi2 = 0.5, quasiPermanentPsi3 = 0.3} },
                { "category_h", new ActionCombinationFactors{ combinationPsi1 = 0.0, frequentPsi2 = 0.0, quasiPermanentPsi3 = 0.0} },
                { "snow_higher_than_1000", new ActionCombinationFactors{ combinationPsi1 = 0.7, frequentPsi2 = 0.5, quasiPermanentPsi3 = 0.2} },
                { "snow_lower_than_1000", new ActionCombinationFactors{ combinationPsi1 = 0.5, frequentPsi2 = 0.2, quasiPermanentPsi3 = 0.0} },
                { "wind", new ActionCombinationFactors{ combinationPsi1 = 0.6, frequentPsi2 = 0.2, quasiPermanentPsi3 = 0.0} },
                { "temperature_non_fire", new ActionCombinationFactors{ combinationPsi1 = 0.6, frequentPsi2 = 0.5, quasiPermanentPsi3 = 0.0} }
            };
        }

    }


}

/*
 * Holds one action category's three psi factors, as stored in ActionCombinationFactorsTable.
 */
namespace limitstate.eurocode
{
    public sealed class ActionCombinationFactors
    {
        public double combinationPsi1 { get; set; }
        public double frequentPsi2 { get; set; }
        public double quasiPermanentPsi3 { get; set; }
    }
}

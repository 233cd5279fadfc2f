namespace limitstate.eurocode
{
    public class ActionDesignValues
    {
        /// <summary>
        /// Each gamma multiplies a characteristic action: 10 kN permanent unfavourable becomes 13.5
        /// kN.
        /// </summary>
        public double gammaPermanentUnfavorable { get; set; }
        public double gammaPermanentFavorable { get; set; }
        public double gammaVariableUnfavorable { get; set; }
        public double gammaVariableFavorable { get; set; }
    }

    /// <summary>
    /// A favourable variable factor of 0.0 drops that action from the combination entirely.
    /// </summary>
    public sealed class ActionDesignValuesUlsTable
    {
        // For ultimate limit state for building structural members without geotechnical actions,
        // Eurocode section 8.3.2 defines recommended partial coefficients to use in table A1.2(B).
        public ActionDesignValues structuralMembersWithoutGeo { get; } =
            new ActionDesignValues
            {
                gammaPermanentUnfavorable = 1.35,
                gammaPermanentFavorable = 1.0,
                gammaVariableUnfavorable = 1.5,
                gammaVariableFavorable = 0.0
            };
    }
}

namespace ixsavo.steelaisc.compression
{
    /// <summary>
    /// The effective lengths Lc = K·L of a member in compression: for flexural buckling about
    /// the x and y axes, and for torsional buckling about the z axis.
    /// </summary>
    struct effective_length
    {
        /// <summary>
        /// A default instance has all three lengths at zero.
        /// </summary>
        public double L_cx;
        public double L_cy;
        public double L_cz;
    }
}

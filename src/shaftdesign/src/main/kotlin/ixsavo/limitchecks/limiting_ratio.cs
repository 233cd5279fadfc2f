using ixtaro.numerics;

namespace ixsavo.limitchecks
{
    /// <summary> The greatest demand along the beam, its limit there, and their ratio (none where there is no limit). </summary>
    internal struct limiting_ratio
    {
        public NumericValue maxAbsolute;
        public NumericValue? limit;
        public NumericValue? ratio;
    }
}

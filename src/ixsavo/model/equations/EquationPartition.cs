using System.Collections.Generic;
using ixsavo.model.solver;
using ixtaro.numerics;

namespace ixsavo.model.equations {
    /// <summary>
    /// A range of the beam on which the results follow one set of equations: the equations that act on it
    /// and their sum (aggregate).
    /// </summary>
    internal class EquationPartition {
        public NumericValue left { get; set; }
        public NumericValue right { get; set; }
        /// <summary>
        /// Starts empty, so a new partition never has a null list.
        /// </summary>
        public List<coefficient_equations> equations { get; set; } = new List<coefficient_equations>();
        public coefficient_equations aggregate { get; set; }

        /// <summary>
        /// Keeps only the plain doubles of left and right, for the solver's Range.
        /// </summary>
        public Range toRange() {
            return new Range { left = left.value, right = right.value };
        }
    }
}

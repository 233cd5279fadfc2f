/*
 * Describes one load combination: its source, design situation, limit state, optional fire
 * exposure time and its load-case terms.
 */
using System.Linq;

namespace limitstate
{
    public struct load_combination {
        public string source { get; set; }
        public DesignSituationClass @class { get; set; }
        public LimitStateType limitStateType { get; set; }
        public double? fireExposureTimeMinutes { get; set; }

        public load_case_term[] loadCaseTerms { get; set; }

        /// <summary>
        /// Prints as {source: [t1,t2]} using each term's own ToString; a null terms array makes
        /// string.Join throw.
        /// </summary>
        public override string ToString() {
            return "{" + source + ": [" + string.Join(",", loadCaseTerms) + "]}";
        }
    }
}

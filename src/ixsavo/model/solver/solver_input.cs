using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ixtaro.numerics;

namespace ixsavo.model.solver
{
    struct solver_input
    {
        public LoadPrimitive[] loads { get; set; }
        public LoadPrimitive[] maybeComputed { get; set; }

        public ConstraintPrimitive[] constraints { get; set; }
        public double beamLength { get; set; }
        public double E { get; set; } // Young's modulus
        public double I { get; set; } // Moment of Inertia
        public double A { get; set; } // Area
	    [Obsolete]
	    public (double E, double I, double A)[] EIA { get; set; }
	    /// <summary>
	    /// Both properties call Any on the arrays, so constraints and loads must be set before
	    /// either is read, or a null array throws.
	    /// </summary>
	    public bool hasAnySupports => constraints.Any();
	    public bool hasAnyLoads => loads.Any();
        /// <summary>
        /// Nullable, so null stays distinct from an explicit false.
        /// </summary>
        public bool? someLoadsIgnored { get; set; }
        public bool? someConstraintsIgnored { get; set; }
        public bool?  anyHorizontalLoads { get; set; }
    }

    class LoadPrimitive
    {
	    public string?  loadId;
	    public int?     subProblemIndex;
        public double Position, PositionB;
        /// <summary>
        /// All four values start at pure(0), so they are never null even if never assigned.
        /// </summary>
        public NumericValue Value = NumericValue.pure(0), ValueX = NumericValue.pure(0), ValueB = NumericValue.pure(0), ValueBX = NumericValue.pure(0);
        public NumericValue? _angle { get; set; }
        public NumericValue _magnitude { get; set; }
        public NumericValue _magnitude2 { get; set; }
		public string loadType;
        /// <summary>
        /// The text leaves out ValueX, ValueBX, the angle and both magnitudes.
        /// </summary>
        public override string ToString() {
            return $"[Reaction: {loadType}, {Position}, {Value}, {PositionB}, {ValueB}, loadId: {loadId}]";
        }
    }
    
    class Range
    {
        public double left { get; set; }
        public double right { get; set; }
    }
}

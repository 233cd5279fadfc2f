using ixtaro.numerics;
using jalrofen.vectors;

namespace frame.model.file {
    /// <summary> A position on the frame's plane, each coordinate with its units. </summary>
    internal struct vector_with_units {
        public value_with_units x { get; set; }
        public value_with_units y { get; set; }

        /// <summary>
        /// Both coordinates are in default units, whatever units were entered.
        /// </summary>
        public Vector toVector() {
            return Vector.ofValues(x.ValueInDefaultUnits, y.ValueInDefaultUnits);
        }
    }
}

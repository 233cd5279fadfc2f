using jalrofen.app;
using jalrofen.config;
using ixtaro.numerics;
using ixsavo.model.calculation;

namespace ixsavo.view.min.plot
{
    /// <summary>
    /// The results of a calculation as the diagrams receive them, with the units and notation to show them in.
    /// </summary>
    struct diagrams_update
    {
        public value_with_units beamLength;
        public LightweightUserUnitsFacade userUnits;
        public number_display_formatting notation;
        public bool flipMoment;
        public full_results results;
        /// <summary>
        /// May be null; check it before use.
        /// </summary>
        public horizontal_pointer_results? ruler;
    }
}

/*
 * Presents the ruler as a single-point item on the beam: one position, also returned as
 * displayReferencePosition, a null id, and separate display units for the right-side label.
 * Reading type throws.
 */
using ixsavo.model.design.loads;
using ixtaro.numerics;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using System;
using jalrofen;
using jalrofen.drawing;
using jalrofen.utils;
using ixsavo.view.beam;
using ixsavo.view.design.numpad;

namespace ixsavo.view.design.plot.ruler
{
    class RulerPseudoModel : SinglePointThingOnABeam, IThingOnABeam
    {
        public string id => null;

        public value_with_units position { get; set; }

        public value_with_units displayReferencePosition => position;

        public unit_info rightSideDisplayUnits { get; set; }
        public string type { get => throw new NotSupportedException(); }
    }
}

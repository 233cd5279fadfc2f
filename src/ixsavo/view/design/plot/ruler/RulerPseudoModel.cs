using ixsavo.model.design.loads;
using ixsavo.model.unit;
using ixsavo.model.common;
using ixtaro.numerics;
using static ixtaro.numerics.ValueWithUnitsExtensions;
using static jalrofen.exceptions.InvalidDataExceptionExtensions;
using jalrofen.exceptions;
using System;
using ixsavo.model.design.states;
using jalrofen.collections;
using ixsavo.model.conversionHacks;
using jalrofen.collections.lazy;
using ixsavo.model.trial;
using ixsavo.model.phase;
using ixsavo.model.extensions;
using ixsavo.model.design.constraints;
using ixsavo.model.configuration;
using shafter.exceptions;
using jalrofen.core.collections;
using ixsavo.model.modelGraph.service;
using ixtaro.numerics.collections;
using ixsavo.model.design.mechanicalProperties;
using ixsavo.model.design.loads.@static;
using ixsavo.model.design.setup;
using shafter.misc;
using ixsavo.view.design.diagrams;
using jalrofen;
using jalrofen.drawing;
using jalrofen.utils;
using ixsavo.model.design.loads.springs;
using ixsavo.view.beam;
using ixsavo.view.design.numpad;
using static ixsavo.view.design.diagrams.RangedValueEditView;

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

/*
 * Creates cross-section models from a render hint: the hint is looked up in a fixed table of names
 * and model types, that type is built through its parameterless constructor, and
 * createModelFromTemplate then calls init on it with the given user units or a new default facade.
 */
using beamer.model.crosssection;

using jalrofen.config;
using jalrofen.util.collections;

using System;
using System.Linq;

namespace beamer.crosssection.controller;

internal static class CrossSectionModelFactory {
    private static readonly (string, Type)[] classes = new[] {
        ("c_channel", typeof(CChannelCrossSection)),
        ("lipped_c_channel", typeof(LippedCChannelCrossSection)),
        ("round_solid", typeof(RoundSolidCrossSection)),
        ("round_pipe", typeof(RoundPipeCrossSection)),
        ("i_beam", typeof(IBeamCrossSection)),
        ("rectangular_solid", typeof(RectangularSolidCrossSection)),
        ("rectangular_pipe", typeof(RectangularPipeCrossSection)),
        ("t_beam", typeof(TBeamCrossSection)),
        ("angle", typeof(AngleCrossSection)),
        ("lipped_angle", typeof(LippedAngleCrossSection)),
        ("lipped_z", typeof(LippedZCrossSection))
    };

    /// <summary>
    /// Single throws when no entry has this name, and also when more than one does; the matched
    /// type needs a public parameterless constructor.
    /// </summary>
    public static CrossSectionModel createModel(string renderHint) =>
        (CrossSectionModel) Activator.CreateInstance(classes.filter(a => a.Item1 == renderHint).Single().Item2)!;

    public static CrossSectionModel createModelFromTemplate(string renderHint, LightweightUserUnitsFacade? maybeUserUnits = null) {
        var empty = createModel(renderHint);
        var userUnits = maybeUserUnits ?? new LightweightUserUnitsFacade();
        empty.init(userUnits);
        return empty;
    }
}

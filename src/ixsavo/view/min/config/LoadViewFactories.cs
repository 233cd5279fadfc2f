/*
 * Turns a load or support type key such as "force", "pin" or "horizontal_roller" into the pieces
 * the beam editor needs: its string key, its view, its icon renderer and its interaction
 * controller. The same ten keys appear in the lookup and in both switches, so a new type needs an
 * entry in each of them.
 */
using System;
using System.Linq;
using ixtaro.strings;
using ixsavo.view.beam.controller;
using ixsavo.view.beam.icons;
using ixsavo.view.beam.loads;
using static jalrofen.util.collections.SystemCollectionsExtensions;
using static ixtaro.strings.deflection_loads;

namespace ixsavo.view.min.config;

static class LoadViewFactories {
    /// <summary>
    /// Each type key maps to exactly one deflection_loads key here. It is stored as an ILookup, so
    /// reading it gives a sequence rather than a single value.
    /// </summary>
    public static readonly ILookup<string, deflection_loads> loadToStringKeys =
        new (string, deflection_loads)[] {
            ("force",             point_load),
            ("moment",            moment_load),
            ("distributed",       distributed_force_load),
            ("fixed",             fixed_support),
            ("gerber",            gerber_support),
            ("hinge",             hinge_support),
            ("pin",               pin_support),
            ("spring",            spring_support),
            ("vertical_roller",   vertical_roller),
            ("horizontal_roller", horizontal_roller)
        }
        .toLookup();

    /// <summary>
    /// Each call builds a new view. A key outside the ten listed throws NotSupportedException, with
    /// the key as its message.
    /// </summary>
    public static LoadView createView(string type) =>
        type switch {
            "force"             => new ForceView(),
            "moment"            => new MomentView(),
            "distributed"       => new DistributedForceView(),
            "fixed"             => new FixedSupportView(),
            "pin"               => new SimpleSupportView(),
            "hinge"             => new HingeSupportView(),
            "gerber"            => new GerberSupportView(),
            "spring"            => new SpringSupportView(),
            "vertical_roller"   => new VerticalRollerView(),
            "horizontal_roller" => new HorizontalRollerView(),
            _                   => throw new NotSupportedException(type)
        };

    /// <summary>
    /// Like createView, but it builds an icon renderer, with the same ten keys and the same
    /// exception for any other key.
    /// </summary>
    public static IconRenderer getRenderer(string type) =>
        type switch {
            "force"             => new ForceIcon(),
            "moment"            => new MomentIcon(),
            "distributed"       => new DistributedForceIcon(),
            "fixed"             => new FixedIcon(),
            "pin"               => new SimpleIcon(),
            "hinge"             => new HingeIcon(),
            "gerber"            => new GerberIcon(),
            "spring"            => new SpringIcon(),
            "vertical_roller"   => new VerticalRollerIcon(),
            "horizontal_roller" => new HorizontalRollerIcon(),
            _                   => throw new NotSupportedException(type)
        };

    /// <summary>
    /// Only "distributed" gets its own controller. Every other string gets SinglePointController,
    /// unknown keys included, so unlike the two switches this never throws.
    /// </summary>
    public static AbstractLoadOrSupportInteractionController createController(string type) =>
        type == "distributed" ? new DistributedForceController() : new SinglePointController();
}

/*
 * Lets callers handle any cross-section through ICrossSectionRaster. The generic base casts the
 * incoming model to its own model type and forwards the call to the typed overrides. The static
 * factory chooses the raster class from a render hint string.
 */
using System;
using System.Linq;
using beamer.crosssection;
using beamer.model.render;
using jalrofen.drawing;
using jalrofen.util.collections;

namespace beamer.model.crosssection.raster; 

internal abstract class CrossSectionRaster<T> : ICrossSectionRaster where T : CrossSectionModel {
    /// <summary>
    /// A model of any other type makes the cast throw InvalidCastException.
    /// </summary>
    public point[][] getDescriptionPath(CrossSectionModel model) =>
        getDescriptionPath((T) model);

    public rasterized_path[] getPath(
        CrossSectionModel            model,
        RasterQuality quality
    ) =>
        getPath((T) model, quality);

    protected abstract point[][]                getDescriptionPath(T model);
    protected abstract rasterized_path[] getPath(T model, RasterQuality quality);
}



internal static class CrossSectionRaster {
    /// <summary>
    /// Each call creates a new instance through the parameterless constructor. Single throws when
    /// no entry, or more than one, matches the hint, so each hint must appear exactly once in the
    /// table.
    /// </summary>
    public static ICrossSectionRaster create(string renderHint) =>
        (ICrossSectionRaster) Activator.CreateInstance(
            new (string,             Type)[] {
                ("c_channel",        typeof(CChannelRaster)),
                ("lipped_c_channel", typeof(LippedCChannelRaster)),
                ("round_solid",      typeof(RoundSolidRaster)),
                ("round_pipe",       typeof(RoundPipeRaster)),
                ("i_beam",           typeof(IBeamRaster)),
                ("rectangular_solid", typeof(RectangularSolidRaster)),
                ("rectangular_pipe", typeof(RectangularPipeRaster)),
                ("t_beam",           typeof(TBeamRaster)),
                ("angle",            typeof(AngleRaster)),
                ("lipped_angle",     typeof(LippedAngleRaster)),
                ("lipped_z",         typeof(LippedZRaster)),
            }.filter(a => a.Item1 == renderHint)
            .Single().Item2
        )!;
}

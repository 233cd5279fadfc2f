/*
 * Computes the number of glulam cuts from the largest rectangle Item2 of the section, only for
 * glulam materials.
 */
using System;
using beamer.model.crosssection;
using jalrofen.util.collections;
using jalrofen.app;
using static  ixtaro.numerics.LengthUnits;
using jalrofen.utils;
using ixsavo.model.design;
using ixtaro.numerics;

namespace ixsavo.wood
{
    internal static class Glulam
    {
        public static int? getGlulamCuts(CrossSectionModel? highLevelModel, material_model material)
        {
            var maximumHeight = highLevelModel?.getRects().map(a => a.Item2).max();
            // Non-glulam gives 0. Example: 9 inches / 2 inches = 4.5, rounded up to 5, which is
            // inside the 3 to 7 clamp. A null model with glulam throws.
            var result = material.renderHint == "glulam" ? MathUtils.clamp(((int)Math.Ceiling(maximumHeight!.Value / (2 * Inch).ValueInDefaultUnits)), 3, 7) : 0;
            return result;
        }
    }
}

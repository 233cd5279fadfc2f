/*
 * Registry from a section's render key to the class that supplies its dimension bindings. create
 * looks up the key and builds a fresh instance by reflection. Each renderHint string used by the
 * section models here has exactly one entry.
 */
using System;
using System.Linq;
using beamer.model.crosssection.binding.bindings;
using jalrofen.util.collections;

namespace beamer.model.crosssection.binding
{
    static class CrossSectionBindings
    {
        static readonly (string, Type)[] controllers = new[]
        {
            ("c_channel", typeof(CChannelBindings)),
            ("lipped_c_channel", typeof(LippedCChannelBindings)),
            ("round_solid", typeof(RoundSolidBindings)),
            ("round_pipe", typeof(RoundPipeBindings)),
            ("i_beam", typeof(IBeamBindings)),
            ("rectangular_solid", typeof(RectangularSolidBindings)),
            ("rectangular_pipe", typeof(RectangularPipeBindings)),
            ("t_beam", typeof(TBeamBindings)),
            ("angle", typeof(AngleBindings)),
            ("lipped_angle", typeof(LippedAngleBindings)),
            ("lipped_z", typeof(LippedZBindings)),
        };

        /// <summary>
        /// Single throws unless exactly one entry matches, so an unknown or duplicated key fails
        /// here. CreateInstance needs a public parameterless constructor on the chosen type.
        /// </summary>
        public static ICrossSectionBindings create(string sectionType)
        {
            return (ICrossSectionBindings) Activator.CreateInstance(
                controllers.filter(a => a.Item1 == sectionType).Single().Item2);
        }
    }
}

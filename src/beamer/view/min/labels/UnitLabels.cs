/*
 * Holds a static lookup from unit semantic names to string keys. Each key is produced by calling
 * ToString on a member of either deflection_units or deflection_labels.
 */
using System.Collections.Generic;

using ixtaro.strings;

namespace beamer.view.min.labels
{
    internal class UnitLabels
    {
        /// <summary>
        /// Keys are matched with the default, case-sensitive string comparer. Some names differ
        /// from the member they read: "pressure" uses stress, "mass_volume_density" uses density
        /// and "dimensions" uses dimensions. A name that is not listed throws from the indexer.
        /// </summary>
        public static readonly Dictionary<string, string> unitSemanticToStringKey = new Dictionary<string, string>
        {
            ["length"] = deflection_units.length.ToString(),
            ["deflection"] = deflection_labels.deflection.ToString(),
            ["dimensions"] = deflection_units.dimensions.ToString(),
            ["area"] = deflection_units.area.ToString(),
            ["volume"] = deflection_units.volume.ToString(),
            ["inertia"] = deflection_labels.inertia.ToString(),
            ["length_6"] = deflection_units.length_6.ToString(),
            ["force"] = deflection_units.force.ToString(),
            ["force_density"] = deflection_units.force_density.ToString(),
            ["mass_volume_density"] = deflection_labels.density.ToString(),
            ["moment"] = deflection_labels.moment.ToString(),
            ["pressure"] = deflection_units.stress.ToString(),
            ["elastic_modulus"] = deflection_labels.elastic_modulus.ToString(),
            ["angle"] = deflection_units.angle.ToString(),
            ["dimensionless"] = deflection_units.dimensionless.ToString(),
        };

    }


}

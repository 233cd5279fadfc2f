/*
 * Builds preset bundles of app settings, each pairing a legacy Configuration, the list of unit
 * kinds the user may configure, and the cross-section library options. Each of the four static
 * getters (shp, shf, shl, shw) creates a new object graph on every read, so callers can edit a
 * result without changing what later reads return. The presets share most values. shl has a
 * shorter unit list and adds libraryProperties, and shw turns animations off.
 * UnitSettingsConfiguration also exposes a static current slot, which holds one settings object
 * for whatever code assigns it.
 */
using beamer.model.app;
using beamer.model.db;
using jalrofen.app;
using jalrofen.config;

namespace ixsavo.view.app
{
    /// <summary>
    /// Container for the three configuration parts of one preset; this file fills it only through
    /// the static getters below.
    /// </summary>
    class SHConfigurations
    {

        /// <summary>
        /// Left at its default constructor in every preset except shw, which sets EnableAnimations
        /// to false.
        /// </summary>
        public Configuration legacyConfiguration { get; set; }
        public UnitSettingsConfiguration unitSettingsConfiguration { get; set; }
        /// <summary>
        /// All four presets allow rotation, list the same 11 section categories and add inertia_xx
        /// and inertia_yy as interactive properties.
        /// </summary>
        public CrossSectionLibraryConfiguration crossSectionLibraryConfiguration { get; set; }
        
        /// <summary>
        /// Returns fresh arrays and objects each time, so two reads never share a unit list or
        /// category array.
        /// </summary>
        public static SHConfigurations shp
        {
            get
            {
                return new SHConfigurations
                {
                    legacyConfiguration = new Configuration(),
                    unitSettingsConfiguration = new UnitSettingsConfiguration
                    {
                        configurableUnitSemantics = new string[] { "length", "deflection", "dimensions", "area", "volume", "inertia", "length_6", "force", "force_density", "moment", "pressure", "elastic_modulus", "mass_volume_density", "angle" }
                    },
                    crossSectionLibraryConfiguration = new CrossSectionLibraryConfiguration
                    {
                        AllowCrossSectionRotation = true,
                        AvailableSectionDBCategories = new string[] { "i_beam", "t_beam", "c_channel", "lipped_c_channel", "angle", "lipped_angle", "rectangular_pipe", "rectangular_solid", "round_pipe", "round_solid", "lipped_z" },
                        AdditionalInteractiveProperties = new shape_property_key[] { shape_property_key.inertia_xx, shape_property_key.inertia_yy }
                    }
                };
            }
        }

        /// <summary>
        /// Identical to shp field for field; a change meant for both presets must be written in
        /// both getters.
        /// </summary>
        public static SHConfigurations shf
        {
            get
            {
                return new SHConfigurations
                {
                    legacyConfiguration = new Configuration(),
                    unitSettingsConfiguration = new UnitSettingsConfiguration
                    {
                        configurableUnitSemantics = new string[] { "length", "deflection", "dimensions", "area", "volume", "inertia", "length_6", "force", "force_density", "moment", "pressure", "elastic_modulus", "mass_volume_density", "angle" }
                    },
                    crossSectionLibraryConfiguration = new CrossSectionLibraryConfiguration
                    {
                        AllowCrossSectionRotation = true,
                        AvailableSectionDBCategories = new string[] { "i_beam", "t_beam", "c_channel", "lipped_c_channel", "angle", "lipped_angle", "rectangular_pipe", "rectangular_solid", "round_pipe", "round_solid", "lipped_z" },
                        AdditionalInteractiveProperties = new shape_property_key[] { shape_property_key.inertia_xx, shape_property_key.inertia_yy }
                    }
                };
            }
        }

        /// <summary>
        /// The unit list keeps 9 of the 14 kinds the other presets use, dropping area, volume,
        /// length_6, pressure and mass_volume_density. This is the only preset that sets
        /// libraryProperties, which adds inertia_xy to the two inertia keys.
        /// </summary>
        public static SHConfigurations shl
        {
            get
            {
                return new SHConfigurations
                {
                    legacyConfiguration = new Configuration(),
                    unitSettingsConfiguration = new UnitSettingsConfiguration
                    {
                        configurableUnitSemantics = new string[] { "length", "deflection", "dimensions", "inertia", "force", "force_density", "moment", "elastic_modulus", "angle" }
                    },
                    crossSectionLibraryConfiguration = new CrossSectionLibraryConfiguration
                    {
                        AllowCrossSectionRotation = true,
                        AvailableSectionDBCategories = new string[] { "i_beam", "t_beam", "c_channel", "lipped_c_channel", "angle", "lipped_angle", "rectangular_pipe", "rectangular_solid", "round_pipe", "round_solid", "lipped_z" },
                        AdditionalInteractiveProperties = new shape_property_key[] { shape_property_key.inertia_xx, shape_property_key.inertia_yy },
                        libraryProperties = new shape_property_key[] { shape_property_key.inertia_xx, shape_property_key.inertia_yy, shape_property_key.inertia_xy }
                    }
                };
            }
        }

        /// <summary>
        /// Matches shp except that the Configuration initializer turns EnableAnimations off.
        /// </summary>
        public static SHConfigurations shw
        {
            get
            {
                return new SHConfigurations
                {
                    legacyConfiguration = new Configuration { EnableAnimations = false },
                    unitSettingsConfiguration = new UnitSettingsConfiguration
                    {
                        configurableUnitSemantics = new string[] { "length", "deflection", "dimensions", "area", "volume", "inertia", "length_6", "force", "force_density", "moment", "pressure", "elastic_modulus", "mass_volume_density", "angle" }
                    },
                    crossSectionLibraryConfiguration = new CrossSectionLibraryConfiguration
                    {
                        AllowCrossSectionRotation = true,
                        AvailableSectionDBCategories = new string[] { "i_beam", "t_beam", "c_channel", "lipped_c_channel", "angle", "lipped_angle", "rectangular_pipe", "rectangular_solid", "round_pipe", "round_solid", "lipped_z" },
                        AdditionalInteractiveProperties = new shape_property_key[] { shape_property_key.inertia_xx, shape_property_key.inertia_yy }
                    }
                };
            }
        }

    }

    /// <summary>
    /// Holds the unit kinds a preset exposes; the static current slot has no initializer, so it
    /// stays null until some code assigns it.
    /// </summary>
    public class UnitSettingsConfiguration
    {
        public static UnitSettingsConfiguration current { get; set; }

        /// <summary>
        /// Plain string keys kept in the order given by the preset initializers.
        /// </summary>
        public string[] configurableUnitSemantics { get; set; }
    }
}

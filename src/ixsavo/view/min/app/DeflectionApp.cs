/*
 * Sets up the app at startup: it points the persistence service at the configured endpoint, loads
 * every localized string table the app and the deflection views use into the shared
 * NLStrings.Current, and then copies the regular and bold font families from IGInstance.current
 * into Configuration.Current. All of it runs in one call with no return value, so it must run
 * before any code reads these strings, fonts or the persistence service.
 */
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.apps.persistence;
using jalrofen.drawing;
using jalrofen.nls;

namespace ixsavo.view.min.app {
    static class DeflectionApp {
        public static void configure() {
            // The persistence endpoint is set first, before any string files are read.
            PersistenceServiceInstance.current.configure(Configuration.persistenceServiceEndpoint);
            
            // Each file is merged into the same NLStrings.Current instance, one call per file in
            // the listed order, all with the same false flag. A new string file only becomes
            // available once a matching call is added to this list.
            NLLoader.readFromFile(NLStrings.Current, "strings/app_ctas.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/app-messages.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/app-settings.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/app-ui.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/app_file_save.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/app_file_import.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/crosssections-properties.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_beam_properties.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_ctas.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_labels.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_legal.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection-materials-wood-species.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection-materials-wood-grades.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_messages.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_axial_force.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_bending_stress.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_deflection.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_limits.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_loads.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_materials.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_moment.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_shear_force.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_shear_stress.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_symbols.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_ui.json", false);
            NLLoader.readFromFile(NLStrings.Current, "strings/deflection_units.json", false);

            // The font families are copied as values when configure runs, so both
            // IGInstance.current fonts must already be set up by this point.
            Configuration.Current.FontFamily = IGInstance.current.FontFamily;
            Configuration.Current.FontFamilyBold = IGInstance.current.FontFamilyBold;
        }
    }
}

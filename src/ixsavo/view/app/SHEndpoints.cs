/*
 * Supplies backend endpoint URLs and collection-name constants, and defines payload structs plus a
 * static helper that turns user actions into named analytics events. Each endpoint property reads
 * DEFLECTION_SERVER on every access, so a change to the variable takes effect at the next read.
 * Every public UserStory method reaches send, directly or through shapeEvent, which passes the
 * event name, an optional payload and an optional user context to
 * AnalyticsService.Current.pushEvent. Payloads are either the structs declared here, anonymous
 * objects, or a dynamic object passed through unchanged.
 */
using jalrofen.services;
using jalrofen.app;
using System;
using System.Linq;
using ixtaro.numerics;

namespace ixsavo.view.app
{
	class SHEndpoints
	{
        public static string repoEndpoint => Environment.GetEnvironmentVariable("DEFLECTION_SERVER") is { } server ? server + "/repo" : "https://repo.backend.example";
        /// <summary>
        /// All three properties read the same variable, so setting it moves repo, pdf and web app
        /// traffic together to paths under one server.
        /// </summary>
        public static string pdfEndpoint => Environment.GetEnvironmentVariable("DEFLECTION_SERVER") is { } server ? server + "/pdf" : "https://pdf.backend.example";
        public static string webAppEndpoint => Environment.GetEnvironmentVariable("DEFLECTION_SERVER") is { } server ? server + "/webapp" : "https://webapp.example";

        /// <summary>
        /// Collection names; each "external:" variant names the same collection type, which type()
        /// reduces to the plain name.
        /// </summary>
        public const string beam_analysis = "beam-analysis";
        public const string external__beam_analysis = "external:beam-analysis";
        public const string cross_section = "cross-section";
        public const string frame_design = "frame-design";
        public const string external__frame_design = "external:frame-design";
        public const string frame_beam = "frame-beam";
        public const string beam_template = "beam-template";

        /// <summary>
        /// Replace strips every "external:" occurrence, not only a leading one, so
        /// "external:frame-design" becomes "frame-design" and names without the prefix come back
        /// unchanged; a null argument throws when Replace is called on it.
        /// </summary>
        internal static string type(string qualifiedCollection) {
            return qualifiedCollection.Replace("external:", "");
        }
    }

    /// <summary>
    /// Payload for the library cross-section events; standard carries only the first entry of the
    /// shape's standards.
    /// </summary>
    public struct shape_info_event
    {
        public string designationId { get; set; }
        public string designationFPS { get; set; }
        public string designationSI { get; set; }
        public string standard { get; set; }
        public string sectionType { get; set; }
    }

    public struct unit_settings_changed_event
    {
        public string semantic { get; set; }
        public string unitNameId { get; set; }
    }

    /// <summary>
    /// All three members stay null when valueChanged receives no value.
    /// </summary>
    public struct value_changed_event
    {
        public double? value { get; set; }
        public string units { get; set; }
        public double? internalValue { get; set; }
    }

    public struct load_added_event
    {
        public string type { get; set; }
    }
    /// <summary>
    /// Pushes user interaction events to the analytics service.
    /// </summary>
    static class UserStory
    {
        /// <summary>
        /// ctx is null for events not tied to a user context, such as the units and database
        /// settings events; eventObject stays null for events that carry no payload.
        /// </summary>
        static void send(user_context? ctx, string eventName, Object eventObject = null)
        {
            AnalyticsService.Current.pushEvent(eventName, eventObject, ctx);
        }

        /// <summary>
        /// Unlike the other methods, the caller chooses the event name, so one method serves every
        /// value-edit event.
        /// </summary>
        public static void valueChanged(user_context ctx, string eventName, value_with_units? value)
        {

            send(ctx, eventName, createValueEventPayload(value));
        }

        public static void designFileCreatedByPageView(user_context ctx)
        {
            send(ctx, "user-file-created-by-page-view");
        }

        public static void designFileUndo(user_context ctx)
        {
            send(ctx, "user-design-file-undo");
        }

        public static void designFileRedo(user_context ctx)
        {
            send(ctx, "user-design-file-redo");
        }

        public static void designFileDeleted(user_context ctx)
        {
            send(ctx, "user-design-file-deleted");
        }

        public static void designRevisionExported(user_context ctx)
        {
            send(ctx, "user-design-revision-exported");
        }

        public static void designRevisionExportedPdf(user_context ctx)
        {
            send(ctx, "user-design-revision-exported-pdf");
        }

        public static void designRevisionViewed(user_context ctx)
        {
            send(ctx, "user-design-revision-viewed");
        }

        public static void newModelCard(user_context ctx) {
            send(ctx, "user-new-model-card");
        }

        public static void existingModelCard(user_context ctx)
        {
            send(ctx, "user-existing-model-card");
        }

        public static void existingDesignLoaded(user_context ctx)
        {
            send(ctx, "user-existing-design-loaded");
        }

        public static void crossSectionFileModified(user_context ctx)
        {
            send(ctx, "user-cross-section-file-modified");
        }

        /// <summary>
        /// shapeInfo is dynamic, so its members are bound only at run time, and a missing member
        /// throws when shapeEvent reads it.
        /// </summary>
        [Obsolete] public static void libraryCrossSectionSelected(dynamic shapeInfo) {
            shapeEvent("user-library-cross-section", shapeInfo);
        }

        [Obsolete]
        public static void libraryCrossSectionView(dynamic shapeInfo)
        {
            shapeEvent("user-library-cross-section-view", shapeInfo);
        }

        [Obsolete]
        static void shapeEvent(string eventName, dynamic shapeInfo)
        {
            // Sent with a null context. `as string[]` gives null when standards is not a string
            // array, and together with FirstOrDefault that leaves standard null for that case and
            // for an empty array.
            send(null, eventName, new shape_info_event()
            {
                designationId = shapeInfo.designationId,
                designationFPS = shapeInfo.designationFPS,
                designationSI = shapeInfo.designationSI,
                standard = (shapeInfo.standards as string[])?.FirstOrDefault(),
                sectionType = shapeInfo.sectionType,
            });
        }

        public static void customCrossSectionTemplateSelected(user_context ctx, string renderHint)
        {
            send(ctx, "user-custom-cross-section", new { renderHint = renderHint });
        }

        /// <summary>
        /// info is forwarded as the payload as it is, with no mapping to a struct.
        /// </summary>
        [Obsolete] public static void libraryMaterialSelected(user_context ctx, dynamic info) {
            send(ctx, "user-library-material", info);
        }

        /// <summary>
        /// Only the unit's nameId is sent, with no user context.
        /// </summary>
        public static void unitsSettingsChanged(string unitSemantic, unit_info unit) {
            send(null, "user-units-settings-changed", new unit_settings_changed_event()
            {
                semantic = unitSemantic,
                unitNameId = unit.nameId,
            });
        }

        public static void enabledDatabaseSettingsChanged() {
            send(null, "user-enabled-database-settings-changed");
        }

        public static void sigFigSettingsChanged(user_context ctx, int sigFigs) {
            // The anonymous object gives the payload a single member named value.
            send(ctx, "user-sigfig-settings-changed", new { value = sigFigs});
        }

        public static void notationSettingsChanged(user_context ctx, string notation)
        {
            send(ctx, "user-notation-settings-changed", new { value = notation});
        }

        public static void momentYAxisSettingsChanged(user_context ctx, bool inverted) {
            send(ctx, "user-moment-yaxis-settings-changed", new { value = inverted });
        }

        public static void equations(user_context ctx)
        {
            send(ctx, "user-equations");
        }

        public static void equationsAxisToggleToggled(user_context ctx)
        {
            send(ctx, "user-equations-axis-toggled");
        }

        public static void shearStressToggleToggled(user_context ctx)
        {
            send(ctx, "user-shear-stress-toggled");
        }

        public static void bendingStressToggleToggled(user_context ctx)
        {
            send(ctx, "user-bending-stress-toggled");
        }

        public static void beamWeightToggled(user_context ctx)
        {
            send(ctx, "user-beam-weight-toggled");
        }

        public static void beamLoadAdded(user_context ctx, string loadType)
        {
            send(ctx, "user-beam-load-added", new load_added_event() { type = loadType });
        }

        /// <summary>
        /// With a null value every member of the result is null; otherwise it records the value in
        /// user units, the user units' legacy long id, and the value in default units.
        /// </summary>
        static value_changed_event createValueEventPayload(value_with_units? value)
        {
            return new value_changed_event()
            {
                value = value?.ValueInUserUnits,
                units = value?.UserUnits.data.Value.legacyLongId,
                internalValue = value?.ValueInDefaultUnits,
            };
        }
    }
}

/*
 * Edits unit, number-format and moment-sign settings, either for one document or for the whole
 * app. The mode depends on whether the activity received a `document_settings_context`. `create`
 * reads that context and picks the title. `wireEvents` sends each panel change to `setFormatting`
 * with only that setting filled in. `onUpdateViewModel` loads the current formatting, passes it
 * through `migrateFormat` and hands it to the panel. `setFormatting` writes to the document's
 * client according to its type, or else to the persisted user settings.
 */
namespace ixsavo.view.settings
{
    using jalrofen.app;
    using jalrofen.core.config;
    using jalrofen.utils;
    using jalrofen.view;
    using ixsavo.view.app;
    using ixsavo.view.design.controller;
    using jalrofen.apps.nls;
    using ixsavo.view.home;
    using ixsavo.view.client;
    
    using jalrofen.config;
    using ixtaro.numerics;
    using System.Collections.Generic;

    internal struct document_settings_context
    {
        /// <summary>
        /// The first item is the document type that `setFormatting` matches on.
        /// </summary>
        public (string, string) documentHandle { get; set; }
    }

    internal class DeflectionSettingsActivity : PortableController<SettingsView>
    {
        private document_settings_context? context { get; set; }

        public override void create()
        {
            base.create();

            // Null when the activity opens without a document, which means the global settings are
            // edited.
            this.context = this.maybeGetContext<document_settings_context>();

            // status bar
            this.props = new activity_props
            {
                showStatusBar = IxsavoPresentation.Current.activityProps.showStatusBar
            };

            this.view = new SettingsView()
            {
                userContext = this.userContext,
                title = this.context != null ? NLStrings.Current[NLAppUI.document_options].toLocalized() : NLStrings.Current[NLAppUI.app_settings].toLocalized(),
                isGlobalSettings = this.context == null,
            };
        }

        public override void wireEvents()
        {
            base.wireEvents();
            this.view.onGoBack = this.backButtonPressed;
            // Each callback fills in only its own setting and passes null for the others, which
            // `setFormatting` treats as unchanged.
            this.view.panel.unitsView.settingsModified = units =>
            {
                this.setFormatting(units, null, null);
            };
            this.view.panel.numberFormattingSettingsView.onSettingsModified = notation =>
            {
                this.setFormatting(null, notation, null);
            };
            this.view.panel.signConventionSettingsView.onSettingsModified = flipped =>
            {
                this.setFormatting(null, null, flipped);
            };
        }

        public override void unwireEvents()
        {
            base.unwireEvents();
            this.view.onGoBack = null;
            this.view.panel.unitsView.settingsModified = null;
            this.view.panel.numberFormattingSettingsView.onSettingsModified = null;
            this.view.panel.signConventionSettingsView.onSettingsModified = null;
        }

        public override void onUpdateViewModel()
        {
            // Without a document, `rf` is null and `GetValueOrDefault` passes a default formatting
            // into the migration together with the user settings.
            var rf = this.context == null ? default : FormattingClient.getFormatting(this.userContext, context.Value.documentHandle);
            var fmt = ixsavo.view.design.controller.MigrateDesign.migrateFormat(rf.GetValueOrDefault(), App.Current.UserSettings);

            this.view.panel.receiveProps(fmt);

            base.onUpdateViewModel();
        }

        public void setFormatting(LightweightUserUnitsFacade units, number_display_formatting? notation, bool? flipMoment)
        {
            // With no context, `docType` is null and the global branch runs.
            string docType = this.context?.documentHandle.Item1;

            switch (docType)
            {
                // A plain type and its "external:" form go to the same client.
                case "beam-analysis" or "external:beam-analysis":
                    ixsavo.view.client.DesignFileEditClient.setFormatting(this.userContext, this.context.Value.documentHandle, units, notation, flipMoment);
                    break;
                case "frame-design" or "external:frame-design":
                    frame.view.client.FrameDesignEditClient.setFormatting(this.userContext, this.context.Value.documentHandle, units, notation, flipMoment);
                    break;

                default:
                    // Each null argument keeps the stored setting through `??`.
                    App.Current.UserSettings.persistedSettings.userUnits = units?.dataRef ?? App.Current.UserSettings.persistedSettings.userUnits;
                    App.Current.UserSettings.persistedSettings.notation = notation?.type ?? App.Current.UserSettings.persistedSettings.notation;
                    App.Current.UserSettings.persistedSettings.significantFigures = notation?.significantFigures ?? App.Current.UserSettings.persistedSettings.significantFigures;
                    App.Current.UserSettings.persistedSettings.flipMomentDiagram = flipMoment ?? App.Current.UserSettings.persistedSettings.flipMomentDiagram;
                    
                    // All four fields are set first, then the settings are stored once.
                    App.Current.mobileApp.storeSettings();
                    break;
            }
        }
    }
}

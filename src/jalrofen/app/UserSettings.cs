/*
 * Exposes user preferences stored in persistedSettings, with defaults filled in for any values
 * that are missing. Unit settings and number formatting are built anew on each read.
 */
using jalrofen.adto;
using jalrofen.app;
using jalrofen.config;
using jalrofen.localization;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.config;
using ixtaro.numerics;

namespace jalrofen.app {
	internal class UserSettings {
		public PersistedAppSettings persistedSettings { get; set; } = new PersistedAppSettings();

		public LightweightUserUnitsFacade UnitSettings => new LightweightUserUnitsFacade(this.persistedSettings.userUnits);

		/// <summary>
		/// Falls back to 3 significant figures and "engineering" notation when the persisted values
		/// are null.
		/// </summary>
		public number_display_formatting notation => new number_display_formatting {
			significantFigures = this.persistedSettings.significantFigures ?? 3,
			type = this.persistedSettings.notation ?? "engineering",
		};

		public bool flipMomentDiagram => this.persistedSettings.flipMomentDiagram ?? false;
	}
}

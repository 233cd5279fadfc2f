/*
 * Holds the per-installation identity and user settings of a mobile app, and moves them to and
 * from the store behind ISInstance.current. loadSettings must run first, because it fills the
 * device id, install id and install timestamp that userContext and the other members read.
 * detectFreshInstall compares the stored keys with the known settings keys to report an install or
 * an update. storeSettings then writes the settings back. Errors during the settings load and
 * store go to ExceptionFlow.ui.silence instead of propagating.
 */
using System;
using System.IO;
using System.Linq;
using jalrofen.adto;
using jalrofen.apps.persistence;
using jalrofen.config;
using jalrofen.services;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.collections;
using APTP = jalrofen.config.PersistedAppSettings;

namespace jalrofen.app;

class MobileApp
{
    /// Should be random; not related with other devices or the app itself;
    internal Guid jalrofenDeviceId { get; set; }

    /// <summary>
    /// A fresh random id for each MobileApp instance, never read from storage.
    /// </summary>
    internal readonly Guid sessionId = UuidService.randomUuid();

    [Obsolete("Use user context instead")]
    public Guid ii { get; private set; }

    public UserSettings UserSettings { get; } = new UserSettings();
    public long? installationTimestamp { get; private set; }

    /// <summary>
    /// Built anew on each read from ii, so it reflects Guid.Empty until loadSettings has run.
    /// </summary>
    public user_context userContext => new()
    {
        installIdBase64 = UuidService.toBase64(ii),
        installId       = ii.ToString(),
    };

    public void
    storeSettings()
    {
        // Writes only persistedSettings under Configuration.UserSettingsKey; any exception is
        // handed to ExceptionFlow.ui.silence with the tag a-ss-59.
        ExceptionFlow.ui.silence(() =>
        {
            ISInstance.current.StoreObject(Configuration.UserSettingsKey, this.UserSettings.persistedSettings);
        }, "unexpected error caught", "a-ss-59");
    }

    public MobileApp
    loadSettings()
    {
        // Identity is loaded before settings, so the ids exist even when the settings load fails.
        this.loadDeviceId();
        this.ii = this.loadInstallationId();
        this.installationTimestamp = this.determineInstallTimestamp();

        ExceptionFlow.ui.silence(() =>
        {
            var loadAST = ISInstance.current.LoadObject<APTP>(Configuration.UserSettingsKey);
            // With nothing stored, the defaults of the new UserSettings stay in place.
            if (loadAST != null)
                this.UserSettings.persistedSettings = loadAST;
        }, "unexpected error caught", "a-ls-67");

        return this;
    }

    public MobileApp
    detectFreshInstall()
    {
        var existingKeys = ISInstance.current.listStoreKeys();
        var appKeys = Constants.settingsLegacyStoreKeys.Concat(Constants.settingsStoreKeys)
            .ToHashSet();
        var existingAppKeys = existingKeys.filter(appKeys.Contains).toArray();
        // If none of the known settings keys exists, the run counts as a first install.
        if (existingAppKeys.Length == 0)
        {
            AnalyticsService.Current.appInstalled();
        }
        else if (!existingAppKeys.Contains(Configuration.UserSettingsKey))
        {
            AnalyticsService.Current.appUpdated();
        }

        return this;
    }

    private void
    loadDeviceId()
    {
        // Reuses the base64 id stored under "dd". On a missing or empty value a new random id is
        // created and stored, so later runs read the same id.
        var id = ISInstance.current.LoadString("dd");
        if (!string.IsNullOrEmpty(id))
        {
            this.jalrofenDeviceId = UuidService.fromBase64(id);
        }
        else
        {
            this.jalrofenDeviceId = UuidService.randomUuid();
            id = UuidService.toBase64(this.jalrofenDeviceId);
            ISInstance.current.StoreString("dd", id);
        }
    }

    private Guid
    loadInstallationId()
    {
        var persistenceTest = new AppPersistenceService();
        persistenceTest.configure(Configuration.persistenceServiceEndpoint);
        // interrupted installation
        var files = persistenceTest.listLocalDirectoryChildren(default, "ii").sort(true)
            .filter(a => a.Length == 22).toArray();
        // More than one candidate is reported through Conditions.defensive; with defensive
        // throwing off, as App's static constructor sets it, the first entry is still used.
        Conditions.defensive.isTrue(files.Length <= 1, "Expected true", 0, "sa-spl-75");
        var greatestId = files.FirstOrDefault();
        // With no candidate a random id is produced; this method does not store it, so it differs
        // on each such run.
        var id = UuidService.fromBase64(greatestId ?? UuidService.randomBase64Uuid());
        return id;
    }


    private long
    determineInstallTimestamp()
    {
        // Uses the UTC creation time of the documents directory as the install time, converted by
        // TimestampService.
        return TimestampService.javaTimestampFromUtcDateTime(
            Directory.GetCreationTimeUtc(FileOps.documentsDirectory)
        );
    }
}

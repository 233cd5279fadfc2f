/*
 * Builds analytics payloads and posts them through AsyncClient to the configured analytics
 * endpoint. sendEvent sends one named event to /event, and sendHandshake sends device, install and
 * session details to /session/ followed by the platform code. Both take session and install ids
 * from the user context when it has them and from the running mobile app otherwise, mark test
 * devices, and add an ixtaro-user-ip header only when the context carries an IP.
 */
using System;
using System.Diagnostics;
using System.Linq;
using jalrofen.adto;
using jalrofen.app;
using jalrofen.util;
using jalrofen.util.collections;
using jalrofen.util.config;
using jalrofen.util.net;
using Math = System.Math;

namespace jalrofen.services
{
    internal class IxtaroAnalyticsClient
    {
        private const int API_VERSION = 6;
        /// <summary>
        /// Static, so the sequence is shared by every instance for the life of the process.
        /// </summary>
        private static int eventCount;

        private MobileApp? mobileApp => App.Current?.mobileApp;
        private IDevice device => Platform.Current.Device;

        private string? getSessionId(user_context? context) => context?.sessionId ?? mobileApp?.sessionId.ToString();
        private string? vv => device.analyticsAttributes.vendorId;
        private string? getInstallId(user_context? context) => context?.installId ?? mobileApp?.ii.ToString();
        private string platformCode => Platform.Current.Device.platform.ToString();

        /// <summary>
        /// The nullable comparison with true treats a missing platform or device as not
        /// pre-release, so only debug, unit-test, attached-debugger or flagged pre-release runs
        /// count as test devices.
        /// </summary>
        private static bool isTestDevice =>
                BuildConfiguration.isDebug ||
                BuildConfiguration.isUnitTest ||
                Debugger.IsAttached ||
                (Platform.Current?.Device?.analyticsAttributes.isPreReleaseTest) == true;

        internal void sendEvent(object internalPayload, string eventName, user_context? userContext)
        {
            var deviceCurrentTimestamp = DateTime.Now;
            var windowSize = device.currentWindowSize;

            var url = Configuration.AnalyticsEndpoint + "/event";
            // sq takes the counter before it is incremented, so the first event in a process
            // carries 0. tst is null rather than false on non-test devices, and the window sizes
            // are null when the device reports no current window size.
            var payload = new analytics_event
            {
                v = API_VERSION,
                id = UuidService.randomUuid().ToString(),
                productName = Platform.Current.product.jalrofenAppCode,
                productVersion = Platform.Current.productVersion,
                nm = eventName,
                ss = getSessionId(userContext),
                ii = getInstallId(userContext),
                sq = eventCount++,
                tm = createUtcTimestamp(deviceCurrentTimestamp),
                ob = internalPayload,
                tst = isTestDevice == false ? null : true,
                device = new mutable_device_attributes
                {
                    window_width = windowSize?.Item1,
                    window_height = windowSize?.Item2,
                },
            };

            AsyncClient.post(url, payload, new()
            {
                headers = getAnalyticsHeaders(userContext).toDictionary(),
            });
        }

        internal void sendHandshake(user_context? userContext)
        {
            var url = Configuration.AnalyticsEndpoint + "/session/" + platformCode;
            var payload = new session_event()
            {
                v = API_VERSION,
                ss = getSessionId(userContext),

                test = isTestDevice == false ? null : true,
                aa = device.analyticsAttributes.advertiserId,
                vv = vv,
                dd = mobileApp?.jalrofenDeviceId.ToString(),
                ii = getInstallId(userContext),
                ff = device.analyticsAttributes.fingerprint,

                session_timestamp = App.timestamp,
                install_timestamp = mobileApp?.installationTimestamp,

                product_code = Platform.Current.product.jalrofenAppCode,
                product_version = Platform.Current.productVersion,

                product_compatibility_version = Constants.toPrettyVersion(Constants.Version.v5_8_0),

                client_timezone = localTimeOffset(DateTime.Now),
                screen_width = (int) Math.Round(device.MainScreenWidth),
                screen_height = (int) Math.Round(device.MainScreenHeight),
                screen_scale = (decimal) device.DeviceScreenScale,

                system_name = device.analyticsAttributes.systemName,
                system_version = device.analyticsAttributes.systemVersion,

                device_type = device.type.ToString(),
                device_model = device.analyticsAttributes.model,
                device_brand = device.analyticsAttributes.brand,
                device_cpu = device.analyticsAttributes.cpu,
                device_keyboard = device.hasKeyboard,

                device_locale = device.SystemPreferredLanguages.FirstOrDefault(),

                receipt = device.analyticsAttributes.receipt,
            };

            AsyncClient.post(url, payload, new()
            {
                headers = getAnalyticsHeaders(userContext).toDictionary(),
            });
        }

        /// <summary>
        /// A header tuple whose value is null is filtered out, so with no context or no userIp the
        /// header array is empty.
        /// </summary>
        private static (string, string)[] getAnalyticsHeaders(user_context? context) => new[]
        {
            ("ixtaro-user-ip", context?.userIp)
        }.filter(a => a.Item2 != null).toArray();

        /// <summary>
        /// Converts to UTC before taking the timestamp, so tm does not depend on the device time
        /// zone.
        /// </summary>
        private static long createUtcTimestamp(DateTime timestamp) =>
                timestamp.ToUniversalTime().javaTimestampFromUtcDateTime();

        /// <summary>
        /// Reads the same local time both as is and after conversion to UTC, then divides the
        /// difference by 1000 and then by 3600. A difference of 19,800,000 gives a client_timezone
        /// of 5.5 hours, rounded to five decimals.
        /// </summary>
        private static double localTimeOffset(DateTime timestamp)
        {
            long utcTimestamp = timestamp.ToUniversalTime().javaTimestampFromUtcDateTime();
            const double MILLIS = 1000;
            return Math.Round((timestamp.javaTimestampFromUtcDateTime() - utcTimestamp) / MILLIS / 3_600d, 5);
        }
    }
}

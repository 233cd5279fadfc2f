/*
 * Abstracts the host device: screen size and scale, the window size when known, whether it is a
 * tablet or phone, preferred languages, orientation, platform and type, keyboard presence,
 * analytics attributes and dark mode. Presentation reads isDarkMode and platform from it.
 */
using jalrofen.adto;

namespace jalrofen.app {
    internal interface IDevice {
        float MainScreenWidth { get; }
        float MainScreenHeight { get; }
        (double, double)? currentWindowSize { get; }
        bool IsTablet { get; }
        bool IsPhone { get; }
        string[] SystemPreferredLanguages { get; }
        float DeviceScreenScale { get; }
        bool isInterfaceHorizontal { get; }
        DevicePlatform platform { get; }
        DeviceType type { get; }
        bool hasKeyboard { get; }
        hardware_analytics_attributes analyticsAttributes { get; }
        bool isDarkMode { get; }
    }
}

/*
 * Classifies a device as unknown, phone, tablet or desktop.
 */
namespace jalrofen.app
{
    internal enum DeviceType
    {
        unknown,
        phone,
        tablet,
        desktop,
    }
}

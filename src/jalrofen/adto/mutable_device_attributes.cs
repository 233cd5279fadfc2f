/*
 * Window width and height, each nullable so an unknown size stays unset.
 */
namespace jalrofen.adto;

public struct mutable_device_attributes
{
    public double? window_width { get; set; }
    public double? window_height { get; set; }
}

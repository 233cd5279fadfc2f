/*
 * Shape of one analytics event: product name and version, several short-named members, a payload
 * held as object, an optional tst flag and the mutable device attributes.
 */
namespace jalrofen.adto;

public struct analytics_event
{
    public int v { get; set; }
    public string id { get; set; }
    public string productName { get; set; }
    public string productVersion { get; set; }
    public string nm { get; set; }
    public string ii { get; set; }
    public string ss { get; set; }
    public int sq { get; set; }
    public long tm { get; set; }
    public object ob { get; set; }
    public bool? tst { get; set; }
    public mutable_device_attributes device { get; set; }
}

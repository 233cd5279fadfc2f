/*
 * Device and system details for analytics: identifiers, system name and version, model, brand,
 * cpu, receipt and a pre-release test flag.
 */
namespace jalrofen.adto;

struct hardware_analytics_attributes
{
    public string advertiserId { get; set; }
    public string vendorId { get; set; }
    public string systemName { get; set; }
    public string systemVersion { get; set; }
    public string model { get; set; }
    public string fingerprint { get; set; }
    public string brand { get; set; }
    public string cpu { get; set; }
    public string receipt { get; set; }
    public bool isPreReleaseTest { get; set; }
}

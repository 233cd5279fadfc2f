/*
 * Install record with product, system, device and referrer fields. v, test and install_timestamp
 * are nullable so they can stay unset, and every string field is null until filled. Being a
 * struct, it is copied on assignment, so editing a copy leaves the original unchanged.
 */
namespace jalrofen.adto;

public struct install_event
{
    public int? v { get; set; }
    public bool? test { get; set; }
    public string ss { get; set; }
    public string ii { get; set; }
    public string vv { get; set; }
    public long? install_timestamp { get; set; }
    public string product_code { get; set; }
    public string product_version { get; set; }
    public string product_compatibility_version { get; set; }
    public string system_name { get; set; }
    public string system_version { get; set; }
    public string device_type { get; set; }
    public string device_model { get; set; }
    public string device_brand { get; set; }
    public string device_cpu { get; set; }
    public string referrer_params { get; set; }
    public string referrer_source { get; set; }
    public string referrer_medium { get; set; }
    public string referrer_campaign { get; set; }
    public string referrer_content { get; set; }
    public string referrer_session_id { get; set; }
    public string referrer_install_id { get; set; }
    public string referrer_vendor_id { get; set; }
}

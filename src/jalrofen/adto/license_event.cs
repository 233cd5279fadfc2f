/*
 * License check record holding license data, signature, package, user and version, with nullable
 * flags for signature and nonce validity. v, test and those flags can stay unset, while
 * license_expiration, license_timestamp and nonce are plain longs that default to 0.
 */
using jalrofen.util;

namespace jalrofen.adto;

struct license_event
{
    public int? v { get; set; }
    public bool? test { get; set; }
    public string license_id { get; set; }
    public string ss { get; set; }
    public string ii { get; set; }
    public string vv { get; set; }
    public bool? signature_valid { get; set; }
    public bool? nonce_valid { get; set; }
    public long license_expiration { get; set; }
    public string license_data { get; set; }
    public string license_signature { get; set; }
    public string license_package { get; set; }
    public long license_timestamp { get; set; }
    public string license_user { get; set; }
    public string license_version { get; set; }
    public long nonce { get; set; }
}

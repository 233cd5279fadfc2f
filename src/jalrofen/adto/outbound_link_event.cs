/*
 * Outbound link data: placement, source and target app codes, query map, campaign name, path and
 * url.
 */
using System.Collections.Generic;

namespace jalrofen.adto;

public struct outbound_link_event
{
    public string placement { get; set; }
    public string sourceJalrofenAppCode { get; set; }
    public string targetJalrofenAppCode { get; set; }
    public Dictionary<string, string> query { get; set; }
    public string campaignName { get; set; }
    public string path { get; set; }
    public string url { get; set; }
}

/*
 * Inbound link data: a string p and a string-to-string map q.
 */
using System.Collections.Generic;

namespace jalrofen.adto;

public struct inbound_link_event
{
    public string p { get; set; }
    public Dictionary<string, string> q { get; set; }
}

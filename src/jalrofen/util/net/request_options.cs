/*
 * Options for one network request; as a struct it is copied when passed, and every unset member
 * stays null.
 */
using System.Collections.Generic;

namespace jalrofen.util.net
{
    public struct request_options
    {
        public int? timeoutMillis { get; set; }
        public string cookie { get; set; }
        public string user { get; set; }
        public string pass { get; set; }
        public Dictionary<string, string> headers { get; set; }
        public bool? gzip { get; set; }
        public int? maxRedirections { get; set; }
    }
}

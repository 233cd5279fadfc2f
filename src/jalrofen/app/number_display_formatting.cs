/*
 * Describes how numbers are displayed; isEngineering is true only when type is exactly
 * "engineering".
 */
namespace jalrofen.app {
    internal struct number_display_formatting {
        public string type { get; set; }
        public int significantFigures { get; set; }
        public bool isEngineering => type == "engineering";
    }
}

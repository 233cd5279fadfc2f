/*
 * Fixed, fully opaque colours (alpha 255), each built once as a static readonly value from its
 * red, green and blue components.
 */
namespace jalrofen.drawing
{
    /// <summary>
    /// The brand colours of the app and the colours harmonised with them.
    /// </summary>
    internal static class LandaraPalette
    {
        public static readonly color LandaraBlue = color.FromArgb(255, 24, 58, 98);
        public static readonly color LandaraOrange = color.FromArgb(255, 241, 129, 33);
        public static readonly color LandaraBlack = color.FromArgb(255, 30, 33, 38);
        public static readonly color LandaraGold = color.FromArgb(255, 232, 178, 48);
        public static readonly color LandaraRed = color.FromArgb(255, 214, 52, 52);
        /// <summary>
        /// A darker shade of LandaraRed with each component lowered, 214 to 150 and 52 to 30.
        /// </summary>
        public static readonly color LandaraRedDark = color.FromArgb(255, 150, 30, 30);
        /// <summary>
        /// Exchanges LandaraRed's strong and weak components, so 214, 52, 52 becomes 52, 214, 214.
        /// </summary>
        public static readonly color LandaraRedComplement = color.FromArgb(255, 52, 214, 214);
        public static readonly color TetradMelon = color.FromArgb(255, 250, 128, 114);
        public static readonly color TriadOrange = color.FromArgb(255, 245, 160, 40);
        public static readonly color AdjacentGreen = color.FromArgb(255, 80, 180, 90);
    }
}

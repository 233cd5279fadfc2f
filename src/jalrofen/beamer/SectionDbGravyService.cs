using System;
using System.Linq;

namespace jalrofen.beamer
{
    /// <summary>
    /// The key of the enciphered (.bin) section and material tables, from its two halves.
    /// This build holds no key: the tables it ships are the plain .csv and .json ones.
    /// </summary>
    static class SectionDbGravyService
    {
        /// <summary>
        /// Both halves return null, so getGravy never yields a key from them.
        /// </summary>
        public static Func<byte[]?> secretSauce1() => () => null;

        public static Func<byte[]?> secretSauce2() => () => null;

        /// <summary> The key, or null when a half is missing. </summary>
        public static byte[]? getGravy(byte[]? first, byte[]? second) =>
            first is null || second is null ? null : first.Concat(second).ToArray();
    }
}

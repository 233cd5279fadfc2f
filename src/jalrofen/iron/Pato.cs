using System;
using System.IO;

namespace jalrofen.iron
{
    /// <summary>
    /// Deciphers the enciphered (.bin) tables. Their cipher and key are not part of this build, so an
    /// enciphered table is refused; the plain .csv and .json tables are read instead.
    /// </summary>
    static class Pato
    {
        /// <summary>
        /// Always throws, whatever the key; only the plain .csv and .json tables can be read.
        /// </summary>
        public static Stream back(Stream enciphered, byte[]? gravy) =>
            throw new NotSupportedException("Enciphered .bin tables are not readable in this build; ship the plain .csv/.json table instead.");
    }
}

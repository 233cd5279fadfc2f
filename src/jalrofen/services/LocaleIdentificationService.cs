/*
 * Maps a system locale string to a member of the L enum by comparing its language part,
 * case-insensitively, with each member's name and returning the first match. Locales starting with
 * zh-hant map to the name zt, and identifyLanguageWithFallback turns no match into default(L).
 */
using System;
using jalrofen.localization;

namespace jalrofen.services
{
    internal class LocaleIdentificationService
    {
        public const string TRADITIONAL_CHINESE_LANG_CODE = "zh-hant";

        public static readonly LocaleIdentificationService Instance = new LocaleIdentificationService();

        public static L identifyLanguageWithFallback(string systemLocale) =>
                tryIdentifyLanguage(systemLocale) ?? default;

        public static L? tryIdentifyLanguage(string systemLocale)
        {
            var targetLanguage = extractLanguagePart(systemLocale);
            var targetLanguageNormalized = normalize(targetLanguage);

            foreach (var candidate in Enum.GetValues(typeof(L)))
            {
                var candidate2 = normalize(enumToString((L) candidate));
                if (string.Equals(targetLanguageNormalized, candidate2, StringComparison.OrdinalIgnoreCase))
                {
                    return (L) candidate;
                }
            }

            return null;
        }

        private static string enumToString(L l) => l.ToString();
        private static string normalize(string str) => str.Normalize();

        /// <summary>
        /// Lowercases before matching and then keeps the text before the first hyphen: "pt-BR"
        /// gives "pt", "zh-Hant-TW" gives "zt", and "fr" is returned unchanged.
        /// </summary>
        private static string extractLanguagePart(string raw)
        {
            raw = normalize(raw).ToLower();

            if (raw.StartsWith(TRADITIONAL_CHINESE_LANG_CODE))
            {
                return "zt";
            }
            else if (raw.Contains("-"))
            {
                return raw.Substring(0, raw.IndexOf("-", StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                return raw;
            }
        }
    }
}

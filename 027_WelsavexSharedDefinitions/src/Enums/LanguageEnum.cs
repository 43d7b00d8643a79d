/*
 * Declares the language codes selectable for recognition as fixed integers from 0 to 27, then adds
 * readable aliases that reuse those same integers.
 */
namespace Welsavex.Shared.Definitions.Enums
{
    public enum LanguageEnum
    {
        LANG_ENGLISH = 0,
        LANG_GERMAN = 1,
        LANG_FRENCH = 2,
        LANG_RUSSIAN = 3,
        LANG_SWEDISH = 4,
        LANG_SPANISH = 5,
        LANG_ITALIAN = 6,
        LANG_RUSENG = 7,
        LANG_UKRAINIAN = 8,
        LANG_SERBIAN = 9,
        LANG_CROATIAN = 10,
        LANG_POLISH = 11,
        LANG_DANISH = 12,
        LANG_PORTUGUESE = 13,
        LANG_DUTCH = 14,
        LANG_DIG = 15,
        LANG_UZBEK = 16,
        LANG_KAZ = 17,
        LANG_KAZ_ENG = 18,
        LANG_CZECH = 19,
        LANG_ROMAN = 20,
        LANG_HUNGAR = 21,
        LANG_BULGAR = 22,
        LANG_SLOVENIAN = 23,
        LANG_LATVIAN = 24,
        LANG_LITHUANIAN = 25,
        LANG_ESTONIAN = 26,
        LANG_TURKISH = 27,
        /// <summary>
        /// Each alias shares its target's integer value, so storing or comparing either name gives
        /// the same result. Enum.ToString on such a value may return either name. LANG_DIG,
        /// LANG_UZBEK, LANG_KAZ and LANG_KAZ_ENG have no alias.
        /// </summary>
        English = LANG_ENGLISH, German = LANG_GERMAN, French = LANG_FRENCH, Russian = LANG_RUSSIAN, Swedish = LANG_SWEDISH,
        Spanish = LANG_SPANISH, Italian = LANG_ITALIAN, RussianWithEnglish = LANG_RUSENG, Ukrainian = LANG_UKRAINIAN,
        Serbian = LANG_SERBIAN, Croatian = LANG_CROATIAN, Polish = LANG_POLISH, Danish = LANG_DANISH, Portuguese = LANG_PORTUGUESE,
        Dutch = LANG_DUTCH, Czech = LANG_CZECH, Romanian = LANG_ROMAN, Hungarian = LANG_HUNGAR, Bulgarian = LANG_BULGAR,
        Slovak = LANG_SLOVENIAN, Latvian = LANG_LATVIAN, Lithuanian = LANG_LITHUANIAN, Estonian = LANG_ESTONIAN, Turkish = LANG_TURKISH
    }
}

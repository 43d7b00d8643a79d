/*
 * Enumerates the recognition languages an OCR engine can be set to, each stored as an int code.
 */
namespace Definitions.Enums
{
    public enum LanguageEnum : int
    {
        /// <summary>
        /// Codes run without gaps from 0 to 27, so any int in that range casts to a named member;
        /// other ints still cast without error but match no name.
        /// </summary>
        LANG_ENGLISH =0,
        LANG_GERMAN= 1,
        LANG_FRENCH= 2,
        LANG_RUSSIAN= 3,
        LANG_SWEDISH= 4,
        LANG_SPANISH= 5,
        LANG_ITALIAN= 6,
        LANG_RUSENG= 7,
        LANG_UKRAINIAN= 8,
        LANG_SERBIAN= 9,
        LANG_CROATIAN= 10,
        LANG_POLISH= 11,
        LANG_DANISH= 12,
        LANG_PORTUGUESE= 13,
        LANG_DUTCH= 14,
        LANG_DIG= 15,
        LANG_UZBEK= 16,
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
        LANG_TURKISH = 27									 
    };
}

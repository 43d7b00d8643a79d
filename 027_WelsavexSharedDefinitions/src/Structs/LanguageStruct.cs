using Welsavex.Shared.Definitions.Enums;

namespace Welsavex.Shared.Definitions.Structs
{
    /// <summary>
    /// Mutable pairing of a LanguageEnum value with a display name, listed by
    /// IOcrEngine.SupportedLangages.
    /// </summary>
    public struct LanguageStruct
    {
        public LanguageEnum Language_Number;
        public string Name;

        public LanguageStruct(LanguageEnum language_number, string name)
        {
            Language_Number = language_number;
            Name = name;
        }
    }
}

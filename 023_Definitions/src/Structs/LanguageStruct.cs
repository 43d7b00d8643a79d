/*
 * Pairs a language code with a name, the item type of IOcrEngine.SupportedLangages.
 */
namespace Definitions.Structs
{
    public struct LanguageStruct
    {
        public Enums.LanguageEnum Language_Number;
        public string Name;

        public LanguageStruct(Enums.LanguageEnum language_number, string name)
        {
            Language_Number = language_number;
            Name = name;
        }
    }
}

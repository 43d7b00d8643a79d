/*
 * Pairs an output format code with a name and description, the item type of
 * IOcrEngine.OutputFormats; all three fields are public and mutable.
 */
namespace Definitions.Structs
{
    public struct FormatStruct
    {
        public Enums.OutputFormatEnum Puma_Number;
        public string Name;
        public string Descr;

        public FormatStruct(Enums.OutputFormatEnum puma_number, string name, string descr)
        {
            Puma_Number = puma_number;
            Name = name;
            Descr = descr;
        }
    }
}

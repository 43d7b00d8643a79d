using Welsavex.Shared.Definitions.Enums;

namespace Welsavex.Shared.Definitions.Structs
{
    /// <summary>
    /// Mutable description of one output format: its enum value, a name and a description, listed
    /// by IOcrEngine.OutputFormats.
    /// </summary>
    public struct FormatStruct
    {
        /// <summary>
        /// Set from an OutputFormatEnum value, so aliases such as Text and TOTEXT give the same
        /// number here.
        /// </summary>
        public OutputFormatEnum Puma_Number;
        public string Name;
        public string Descr;

        public FormatStruct(OutputFormatEnum puma_number, string name, string descr)
        {
            Puma_Number = puma_number;
            Name = name;
            Descr = descr;
        }
    }
}

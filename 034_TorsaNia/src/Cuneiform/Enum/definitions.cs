/*
 * Declares the enumerations the recognition code works with. CodeEnum names the character
 * encodings for output text, and PumaExportEntriesEnum gives a sequential number to each named
 * engine entry. Both are plain integer-backed enums with no behaviour of their own.
 */
using System;

#region Puma Enums
namespace Cuneiform.Enum
{
    /// <summary>
    /// Every nonzero value is a distinct power of two (1, 2, 4, 8, 16) and zero stands for unknown,
    /// so each encoding occupies its own bit.
    /// </summary>
    public enum CodeEnum
    {
        PUMA_CODE_UNKNOWN = 0x00000000, // Unknown code
        PUMA_CODE_ASCII = 0x00000001, // Standart ASCII
        PUMA_CODE_ANSI = 0x00000002, // Windows ANSI
        PUMA_CODE_KOI8 = 0x00000004, // КОИ-8
        PUMA_CODE_ISO = 0x00000008, // ISO standart
        PUMA_CODE_UTF8 = 0x00000010, // UTF-8
    }

    /// <summary>
    /// Only the first member has an explicit value (1). Every later member is the previous one plus
    /// one, so inserting, removing or reordering a member shifts the number of everything after it.
    /// </summary>
    public enum PumaExportEntriesEnum
    {
        PUMA_FNPUMA_XOpen = 1,
        PUMA_FNPUMA_XClose,
        PUMA_FNPUMA_XPageAnalysis,
        PUMA_FNPUMA_XFinalRecognition,
        PUMA_FNPUMA_XSave,
        PUMA_FNPUMA_EnumLanguages,
        PUMA_FNPUMA_EnumFormats,
        PUMA_FNPUMA_EnumCodes, // = 8

        PUMA_Word32_Language,
        PUMA_Bool32_Speller,
        PUMA_Bool32_OneColumn,
        PUMA_Bool32_Fax100,
        PUMA_Bool32_DotMatrix,
        PUMA_pchar_UserDictName,
        PUMA_Bool32_Bold,
        PUMA_Bool32_Italic,
        PUMA_Bool32_Size,
        PUMA_Bool32_Format,
        PUMA_pchar_SerifName,
        PUMA_pchar_SansSerifName,
        PUMA_pchar_CourierName,
        PUMA_Word32_Pictures,
        PUMA_Word32_Tables, // = 23

        /// <summary>
        /// Numbering continues straight on from PUMA_Word32_Tables, so PUMA_pchar_Version is 24.
        /// </summary>
        PUMA_pchar_Version,
        PUMA_Word32_Format,
        PUMA_FNPUMA_EnumFormatMode,
        PUMA_FNPUMA_EnumTable,
        PUMA_FNPUMA_EnumPicture,
        PUMA_Word8_Format,
        PUMA_FNPUMA_XGetRotateDIB,
        PUMA_FNPUMA_ProgressStart,
        PUMA_FNPUMA_ProgressFinish,
        PUMA_FNPUMA_ProgressStep,

        PUMA_Bool32_AutoRotate,
        PUMA_Point32_PageSize,
        PUMA_FNPUMA_RenameImageName,
        PUMA_FNPUMA_XSetTemplate,
        PUMA_Handle_CurrentEdPage,
        PUMA_FNPUMA_Save,
        PUMA_Bool32_PreserveLineBreaks,
        PUMA_FNPUMA_XOpenClbk,
        PUMA_LPPUMAENTRY_CED,
        PUMA_LPPUMAENTRY_ROUT,
        PUMA_FNPUMA_SaveToMemory,
        PUMA_FNPUMA_GetSpecialBuffer,
        PUMA_FNPUMA_SetSpecialProject,
        /// <summary>
        /// Counting on from PUMA_pchar_Version at 24 gives 47 here, which matches the trailing
        /// note.
        /// </summary>
        PUMA_FNPUMA_XGetTemplate // = 47
    } ;
}
#endregion

/*
 * Numbers a set of export entries, starting at one and rising by one per member with no gaps, so
 * inserting, removing or reordering a member shifts the value of every member after it.
 */
using System;

namespace Cuneiform.Enum
{
    public enum PumaExportEntriesEnum
    {
        /// <summary>
        /// Only this member has an explicit value; PUMA_FNPUMA_XClose follows as 2.
        /// </summary>
        PUMA_FNPUMA_XOpen = 1,
        PUMA_FNPUMA_XClose,
        PUMA_FNPUMA_XPageAnalysis,
        PUMA_FNPUMA_XFinalRecognition,
        /// <summary>
        /// Value 5, separate from PUMA_FNPUMA_Save further down, which is 39.
        /// </summary>
        PUMA_FNPUMA_XSave,
        PUMA_FNPUMA_EnumLanguages,
        PUMA_FNPUMA_EnumFormats,
        PUMA_FNPUMA_EnumCodes,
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
        PUMA_Word32_Tables,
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
        /// Last of the forty-seven members, so its value is 47.
        /// </summary>
        PUMA_FNPUMA_XGetTemplate
    };
}

/*
 * Names text code values: zero means unknown, and every other code is a distinct power of two.
 */
using System;

namespace Cuneiform.Enum
{
    public enum CodeEnum
    {
        PUMA_CODE_UNKNOWN = 0,
        PUMA_CODE_ASCII = 1,
        PUMA_CODE_ANSI = 2,
        PUMA_CODE_KOI8 = 4,
        PUMA_CODE_ISO = 8,
        PUMA_CODE_UTF8 = 16
    };
}

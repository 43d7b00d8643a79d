/*
 * Decodes strings held in a static char table and caches them, and wraps DynamicPDF rasterizer and
 * iTextSharp reader, parser and tokeniser calls in generic helpers. Each helper XORs two integer
 * arguments, subtracts a constant, and makes the library call only when that result selects it;
 * otherwise it returns a fixed value or does nothing. DecodeString reads a per-entry header from
 * Data, unmasks the payload against Key in reverse order, and stores the result in Cache by slot
 * so repeat calls return at once. The static constructor fills Data, Cache and Key before any
 * member runs.
 */
using ceTe.DynamicPDF.Rasterizer;
using System.Collections;
using System.Text;

internal sealed class StringDecoder

{

    /// <summary>
    /// Combined with every payload char; its length is the modulus for the key index.
    /// </summary>
    private static readonly char[] Key;

    /// <summary>
    /// Each entry starts with a mask char, a masked header char and a char whose XOR with the mask
    /// gives the cache slot, then an optional length extension and the payload.
    /// </summary>
    private static readonly char[] Data;

    /// <summary>
    /// Decoded strings by slot; null means the slot has not been decoded yet.
    /// </summary>
    private static readonly string[] Cache;

    internal static string DecodeString(int unused, byte unusedFlag, int seed, int offset)
    {
        // XOR undoes itself, so callers pass seed and offset values that cancel down to the start
        // index of an entry in Data.
        int index = offset ^ 232166540 ^ seed;
        char[] data = Data;
        // The slot must fall within the 15 Cache entries, or the lookup throws
        // IndexOutOfRangeException.
        int slot = data[index] ^ data[index + 2];
        string cached = Cache[slot];
        if (cached != null)
        {
            return cached;
        }

        char mask = data[index];
        int header = data[index + 1] ^ mask;
        int position = index + 3;
        // Keeps the low five bits, drops bit 5 and shifts the higher bits down one; for a header
        // of 0x45 that gives 5 | (0x40 >> 1) = 37 chars.
        int length = header & 31 | (header & 65472) >> 1;
        // Bit 5 marks a long string: the length moves up 15 bits, takes the next unmasked char,
        // and the payload then starts one char later.
        if ((header & 32) != 0)
        {
            length = length << 15 | data[position++] ^ mask;
        }

        StringBuilder builder = new StringBuilder();
        for (int p = 1; p <= length; p++)
        {
            // The payload is stored backwards: p = 1 reads the last char, and the key index moves
            // with p.
            builder.Append((char)(mask ^ data[position + length - p] ^ Key[(p + position + 17) % Key.Length]));
        }

        string result = builder.ToString();
        Cache[slot] = result;
        return result;
    }

    internal static iTextSharp.text.Rectangle GetPageBox<T0, T1>(T1 reader, int pageNumber, T0 boxName, short keyA, short keyB)
        where T0 : class
        where T1 : iTextSharp.text.pdf.PdfReader
    {
        // Returns null unless keyA XOR keyB equals 47; only then is the box name cast to string
        // for GetBoxSize.
        if ((keyA ^ keyB) - 47 != 0)
        {
            return null;
        }

        return reader.GetBoxSize(pageNumber, (string)(object)boxName);
    }

    internal static bool TryRegisterLicense<T0>(T0 value, char keyA, short keyB)
        where T0 : class
    {
        // A result of 0 checks that the file exists, 1 adds the license, and any other value
        // returns true without a call.
        switch ((keyB ^ keyA) - 71)
        {
            case 0:
                return System.IO.File.Exists((string)(object)value);
            case 1:
                return PdfRasterizer.AddLicense((string)(object)value);
            default:
                return true;
        }
    }

    internal static void RenderImage<T0, T1, T2, T3>(T2 rasterizer, T3 filePath, T1 format, T0 size, short keyA, int keyB)
        where T0 : ImageSize
        where T1 : ImageFormat
        where T2 : PdfRasterizer
        where T3 : class
    {
        // Any other key pair makes this a no-op.
        if ((keyB ^ keyA) - 104 == 0)
        {
            rasterizer.Draw((string)(object)filePath, format, size);
        }
    }

    internal static string NormalizeName<T0>(T0 name, int keyA, int keyB)
        where T0 : class
    {
        if ((keyB ^ keyA) - 10 != 0)
        {
            return null;
        }

        // ToUpper uses the current culture's casing rules.
        return ((string)(object)name).ToUpper();
    }

    internal static bool IsTextMatch<T0, T1>(T1 text, T0 other, short keyA, char keyB)
        where T0 : class
        where T1 : class
    {
        // Case 0 uses string ==, which allows nulls; cases 1 and 2 call instance methods and throw
        // if text is null.
        switch ((keyB ^ keyA) - 29)
        {
            case 0:
                return (string)(object)text == (string)(object)other;
            case 1:
                return ((string)(object)text).Contains((string)(object)other);
            case 2:
                return ((string)(object)text).Equals((string)(object)other);
            default:
                return false;
        }
    }

    internal static bool IsIndirectObject<T0>(T0 pdfObject, int keyA, int keyB)
        where T0 : iTextSharp.text.pdf.PdfObject

    {
        // A key mismatch reports true without inspecting the object.
        if ((keyB ^ keyA) - 93 != 0)
        {
            return true;
        }

        return pdfObject.IsIndirect();
    }

    internal static int GetIntValue<T0>(T0 number, int fallback, char key)
        where T0 : iTextSharp.text.pdf.PdfNumber
    {
        // fallback is both a key operand and the value returned when the check fails.
        if ((key ^ fallback) - 126 != 0)
        {
            return fallback;
        }

        return number.IntValue;
    }

    internal static System.Collections.Generic.IList<iTextSharp.text.pdf.PdfObject> ParseArray<T0, T1>(T1 parser, T0 list, char keyA, int keyB)
        where T0 : System.Collections.Generic.List<iTextSharp.text.pdf.PdfObject>
        where T1 : iTextSharp.text.pdf.PdfContentParser
    {
        if ((keyA ^ keyB) - 47 != 0)
        {
            return null;
        }

        return parser.Parse(list);
    }

    internal static int GetFilePointer<T0>(T0 tokeniser, short keyA, int keyB)
        where T0 : iTextSharp.text.pdf.PrTokeniser
    {
        if ((keyB ^ keyA) - 36 != 0)
        {
            // A key mismatch returns 12 instead of the tokeniser's position.
            return 12;
        }

        return tokeniser.FilePointer;
    }

    static StringDecoder()
    {
        Data = new char[]
        {
            'Ғ', 'Җ', 'Ғ', 'ⴈ', '་', '⥲', 'ሰ', '廹', '廴', '廸', '督', '啭', '猝', '䡛', '罘', '偧',
            '䁜', '噙', '眵', '啡', '猎', '䠔', '缹', '싻', '숿', '싹', '쥡', '\uEF27', '푆', '\uE31F', '챾', '\uDC07',
            '쨅', '\uEB65', '쥲', '\uEF5A', '퐒', '\uE33E', '챺', '\uDC36', '쨿', '\uEB56', '쥼', '\uEF0E', '푀', '\uE30D',
            '챢', '\uDC37', '쨼', '\uEB73', '쥱', '\uEF0E', '퐟', '\uE321', '찗', '\uDC26', '쨏', '\uEB6A', '쥥', '\uEF5F',
            '퐵', '\uE33D', '찃', '\uDC08', '쨂', '\uEB44', '쥐', '\uEF5D', '퐀', '\uE307', '찭', '\uDC57', '쨮', '\uEB49',
            '쥨', '\uEF53', '퐥', '\uE33B', '찦', '\uDC56', '쨽', '\uEB73', '쥨', '\uEF21', '퐶', '\uE35B', '찍', '\uDC19',
            '쨾', '\uEB6B', '쥷', '\uEF3C', '퐱', '\uE32E', '찚', '\uDC24', '쨭', '\uEB45', '줩', '\uEF02', '퐾', '\uE325',
            '찚', '\uDC3D', '쨏', '\uEB3F', '쥡', '\uEF0E', '퐼', '\uE339', '찹', '\uDC0C', '쨮', '\uEB41', '쥈', '\uEF23',
            '퐧', '\uE323', '찑', '\uDC36', '쨥', '\uEB37', '줴', '\uEF3F', '퐤', '\uE339', '醂', '醇', '醁', '騞', '뱻',
            '蝪', '끷', '齁', '걇', '곖', '걃', 'ꋀ', '늼', '꒸', '藒', '꟎', '膧', '몮', '趴', 'ꊑ', '늗', '꒳', '藉', 'ꟕ',
            '膠', '몸', '趤', 'ꊈ', '늂', '꒳', '藒', 'Ꟗ', '膶', '몽', '趹', 'ꊠ', '닺', 'ꓷ', '藟', 'ꟈ', '膸', '몼', '趤',
            'ꊚ', '늳', '꒧', '薛', '\uA7DF', '膻', '목', '趶', 'ꊝ', '늻', '꒢', '藈', 'Ꞛ', '膶', '뫫', '趣', 'ꊜ', '늽', '꒿', '藏',
            'ꟓ', '膠', '뫫', '趑', 'ꊭ', '늂', 'ꓷ', '藟', '\uA7DF', '膥', '몾', '趴', 'ꊌ', '늡', 'ꓷ', '藕', '\uA7DF', '膧', '몤', '跷',
            'ꊆ', '늦', 'ꓷ', '藞', 'Ꟗ', '膵', '몪', '趹', 'ꊼ', '娴', '娽', '娱', '冬', '矀', '䳗', '篇', '哿', '䓥', '勼', '玘',
            '冃', '⒭', '⒮', '⒫', '㉶', 'է', '⩏', '噫', '噯', '噬', '瞏', '墶', '䢗', '康', '史', '司', '叺', '孖', '穞',
            '塚', '縭', '䔬', '爥', '崈', '䴮', '嬡', '積', '\uE7D9', '\uE7DD', '\uE7D0', '칃', '\uEC4D', '쨽', '\uF17B',
            '뢹', '뢳', '뢳', '깐', '饍', '뙸', 'ꙏ', '끌', '鄁', '댜', '镹', '깿', '餆', '縉', '著', '禎', '\uF1D8', 'ퟹ',
            '\uECAF', '\uDBE5', '\uF48B', '\uE4FD', '\uF2B3', '旧', '日', '旫', '䐣', '欋', '볙', '볛', '볔', '됻', '镱', 'ꮜ',
            'ꮞ', 'ꮒ', '虘', '뵕'
        };
        // Fifteen slots cap how many distinct decoded strings can be cached.
        Cache = new string[15];
        Key = "STRING_DECODE_KEY_PLACEHOLDER".ToCharArray();
    }

    /// <summary>
    /// Mutable per-render state: reader, position, page number, rotation, zoom, two int-keyed flag
    /// dictionaries and a dirty flag.
    /// </summary>
    internal sealed class PdfRenderContext
    {
        internal iTextSharp.text.pdf.PdfReader Reader;

        internal int Position;

        internal int PageNumber;

        internal int Rotation;

        internal float Zoom;

        internal System.Collections.Generic.Dictionary<int, bool> VisitedObjects;

        internal System.Collections.Generic.Dictionary<int, bool> PendingRefs;

        internal bool IsDirty;

        /// <summary>
        /// Leaves every field at its default, so both dictionaries stay null until assigned.
        /// </summary>
        internal PdfRenderContext()
        {
        }

    }

}

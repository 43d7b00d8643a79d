/* Stand-in for puma.dll, the native Cuneiform OCR engine (not in Debian): the nine exports that
   034 PumaHelper calls. Recognition is handed to Debian's libtesseract; PUMA_XSave writes text, RTF,
   HTML or hOCR with one bbox span per character (the form 014's CuniformOutputParser reads). */
#include <stdio.h>
#include <string.h>
#include <tesseract/capi.h>
#include <leptonica/allheaders.h>

static TessBaseAPI *api;
static PIX *pix;
static int language, loaded = -1;
/* LanguageEnum numbers 0..27 as tesseract language names */
static const char *langs[] = {"eng", "deu", "fra", "rus", "swe", "spa", "ita", "rus+eng", "ukr", "srp", "hrv",
    "pol", "dan", "por", "nld", "eng", "uzb", "kaz", "kaz+eng", "ces", "ron", "hun", "bul", "slv", "lav", "lit",
    "est", "tur"};

int PUMA_Init(int heightCode, void *storage) { api = TessBaseAPICreate(); return api != NULL; }

int PUMA_SetImportData(int entry, int *data)
{
    if (entry == 9) language = *data; /* PUMA_Word32_Language */
    return 1;
}

void PUMA_SetModePicture(long long n) {}
void PUMA_SetModeTable(long long n) {}

int PUMA_XOpen(void *dib, const char *path)
{
    if (pix) pixDestroy(&pix);
    pix = pixRead(path);
    return pix != NULL;
}

int PUMA_XFinalRecognition(void)
{
    if (!pix || language < 0 || language > 27) return 0;
    if (loaded != language) {
        loaded = -1;
        if (TessBaseAPIInit3(api, NULL, langs[language]) != 0) return 0;
        loaded = language;
    }
    TessBaseAPISetPageSegMode(api, PSM_AUTO);
    TessBaseAPISetImage2(api, pix);
    TessBaseAPISetSourceResolution(api, pixGetXRes(pix) > 0 ? pixGetXRes(pix) : 300);
    return TessBaseAPIRecognize(api, NULL) == 0;
}

/* writes s with the escapes of the format: 8 RTF, 8192 HTML */
static void put(FILE *f, const char *s, int format)
{
    for (const unsigned char *p = (const unsigned char *)s; *p; p++) {
        if (format == 8 && *p == '\n') fputs("\\par\n", f);
        else if (format == 8 && (*p == '\\' || *p == '{' || *p == '}')) fprintf(f, "\\%c", *p);
        else if (format == 8 && *p >= 0x80) { /* UTF-8 sequence as \uN? */
            int n = *p >= 0xF0 ? 3 : *p >= 0xE0 ? 2 : 1, c = *p & (0x3F >> n);
            while (n-- && p[1]) c = (c << 6) | (*++p & 0x3F);
            fprintf(f, "\\u%d?", c > 32767 ? c - 65536 : c);
        }
        else if (format == 8192 && *p == '\n') fputs("<br>\n", f);
        else if (format == 8192 && *p == '<') fputs("&lt;", f);
        else if (format == 8192 && *p == '&') fputs("&amp;", f);
        else fputc(*p, f);
    }
}

int PUMA_XSave(const char *fileName, int format, int code)
{
    if (loaded < 0 || (format != 0 && format != 2 && format != 4 && format != 8 && format != 8192 && format != 16384))
        return 0;
    FILE *f = fopen(fileName, "wb");
    if (!f) return 0;
    if (format == 16384) {
        fputs("<html><head><title></title></head><body><div class=\"ocr_page\"><p>", f);
        TessResultIterator *it = TessBaseAPIGetIterator(api);
        TessPageIterator *pi = it ? TessResultIteratorGetPageIterator(it) : NULL;
        int first = 1;
        if (it) do {
            char *c = TessResultIteratorGetUTF8Text(it, RIL_SYMBOL);
            int l, t, r, b;
            if (!c || !TessPageIteratorBoundingBox(pi, RIL_SYMBOL, &l, &t, &r, &b)) { TessDeleteText(c); continue; }
            if (!first && TessPageIteratorIsAtBeginningOf(pi, RIL_TEXTLINE)) fputs("<br>\n", f);
            else if (!first && TessPageIteratorIsAtBeginningOf(pi, RIL_WORD)) fputc(' ', f);
            fprintf(f, "<span title=\"bbox %d %d %d %d\">%s</span>", l, t, r, b, c);
            TessDeleteText(c);
            first = 0;
        } while (TessResultIteratorNext(it, RIL_SYMBOL));
        if (it) TessResultIteratorDelete(it);
        fputs("</p></div></body></html>\n", f);
    } else {
        char *text = TessBaseAPIGetUTF8Text(api);
        if (format == 8) fputs("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Times New Roman;}}\\f0\\fs24 ", f);
        if (format == 8192) fputs("<html><head><meta charset=\"utf-8\"></head><body>\n", f);
        put(f, text ? text : "", format);
        if (format == 8) fputs("}\n", f);
        if (format == 8192) fputs("</body></html>\n", f);
        TessDeleteText(text);
    }
    return fclose(f) == 0;
}

int PUMA_XClose(void)
{
    if (pix) pixDestroy(&pix);
    if (loaded >= 0) TessBaseAPIClear(api);
    return 1;
}

int PUMA_Done(void)
{
    if (api) { TessBaseAPIEnd(api); TessBaseAPIDelete(api); api = NULL; }
    loaded = -1;
    return 1;
}

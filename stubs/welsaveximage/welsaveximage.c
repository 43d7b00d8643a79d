/* Stand-in for the native imaging library welsaveximage.dll, written from its callers (005 OcrProcess,
   017 TorsaNia, 019 Compressor, 010 iTextSharpPageWriter, 034 AutoRotate); the work is done by
   libtiff and leptonica. Pages are 0-based. Despeckle, box removal and morphology ('P' opens away
   pepper specks, 'E' erodes) act on bilevel pixels (after binarize for deeper pages). Windows '\'
   in the paths (marshalled copies) are turned into '/'. */
#include <stdio.h>
#include <string.h>
#include <tiffio.h>
#include <leptonica/allheaders.h>

static char *fx(char *s) { for (char *c = s; c && *c; c++) if (*c == '\\') *c = '/'; return s; }
static void rep(PIX **p, PIX *q) { if (q) { pixDestroy(p); *p = q; } }

static int wr(PIX *p, const char *f, int fmt)
{
    PIX *q = pixRemoveColormap(p, REMOVE_CMAP_BASED_ON_SRC);
    if (fmt == IFF_TIFF_G4 && pixGetDepth(q) > 1) rep(&q, pixConvertTo1(q, 128));
    if (fmt == IFF_JFIF_JPEG && pixGetDepth(q) < 8) rep(&q, pixConvertTo8(q, 0));
    if (fmt == IFF_TIFF) fmt = pixGetDepth(q) == 1 ? IFF_TIFF_G4 : IFF_TIFF_ZIP;
    int r = pixWrite(f, q, fmt) ? -2 : 0;
    pixDestroy(&q);
    return r;
}

/* Trial copies carry this text in the top left corner of the page image. */
static void mark(PIX **p)
{
    static L_BMF *bmf;
    if (!bmf) bmf = bmfCreate(NULL, 8);
    rep(p, pixRemoveColormap(*p, REMOVE_CMAP_BASED_ON_SRC));
    l_uint32 v = pixGetDepth(*p) == 1;
    pixSetTextline(*p, bmf, "Created with a Trial Copy of Welsavex Software.", v, 8, 30, NULL, NULL);
    pixSetTextline(*p, bmf, "This text cannot be removed.", v, 8, 64, NULL, NULL);
}

int TIFFPages(char *f)
{
    TIFF *t = TIFFOpen(fx(f), "r");
    if (!t) return 0;
    int n = TIFFNumberOfDirectories(t);
    TIFFClose(t);
    return n;
}

int TIFFPageBPP(char *f, int page)
{
    uint16_t b = 1, s = 1;
    int r = -1;
    TIFF *t = TIFFOpen(fx(f), "r");
    if (!t) return -1;
    if (page >= 0 && TIFFSetDirectory(t, page)) {
        TIFFGetFieldDefaulted(t, TIFFTAG_BITSPERSAMPLE, &b);
        TIFFGetFieldDefaulted(t, TIFFTAG_SAMPLESPERPIXEL, &s);
        r = b * s;
    }
    TIFFClose(t);
    return r;
}

int GetBpp(char *f)
{
    l_int32 fmt, w, h, bps, spp, cm;
    return pixReadHeader(fx(f), &fmt, &w, &h, &bps, &spp, &cm) ? -1 : bps * spp;
}

int ExtractTiffPage(char *src, int page, char *im, char *dst, int trial, int debug)
{
    PIX *p = pixReadTiff(fx(src), page);
    if (!p) return 1;
    int r = wr(p, fx(im), getImpliedFileFormat(im));
    if (trial) mark(&p);
    if (!r) r = wr(p, fx(dst), getImpliedFileFormat(dst));
    if (debug) printf("ExtractTiffPage %s page %d -> %s: %d\n", src, page, dst, r);
    pixDestroy(&p);
    return r ? 2 : 0;
}

int welsavexPreProcess(char *tif, int page, char *bmp, int deskew, int despeckle, int boxsize, char *out,
                       char *typeout, int trial, int binarize, char *morph, int savepre, int debug)
{
    char pre[4096];
    PIX *p = pixReadTiff(fx(tif), page);
    if (!p) return 1;
    if (deskew) rep(&p, pixDeskew(p, 0));
    if (binarize && pixGetDepth(p) > 1) rep(&p, pixConvertTo1(p, 128));
    if (savepre) {
        snprintf(pre, sizeof pre, "%.*s_predespeckle.bmp", (int)strlen(fx(bmp)) - 4, bmp);
        pixWrite(pre, p, IFF_BMP);
    }
    if (pixGetDepth(p) == 1) {
        if (despeckle > 0) rep(&p, pixSelectBySize(p, despeckle, despeckle, 8, L_SELECT_IF_EITHER, L_SELECT_IF_GT, NULL));
        if (boxsize > 0) rep(&p, pixSelectBySize(p, boxsize, boxsize, 8, L_SELECT_IF_EITHER, L_SELECT_IF_LTE, NULL));
        for (char *m = morph; m && *m; m++)
            rep(&p, *m == 'P' ? pixOpenBrick(NULL, p, 2, 2) : *m == 'E' ? pixErodeBrick(NULL, p, 2, 2) : NULL);
    }
    if (debug) printf("welsavexPreProcess %s page %d: %dx%d, %d bpp\n", tif, page, pixGetWidth(p), pixGetHeight(p), pixGetDepth(p));
    if (pixGetXRes(p) <= 0) pixSetResolution(p, 300, 300);   /* a page without a resolution is taken as 300 dpi */
    int r = wr(p, fx(bmp), IFF_BMP) ? 2 : 0;
    if (trial) mark(&p);
    if (!r && wr(p, fx(out), strcmp(typeout, "JPEG") ? IFF_TIFF_G4 : IFF_JFIF_JPEG)) r = 3;
    pixDestroy(&p);
    return r;
}

/* Orthogonal rotation (clockwise degrees) and format conversion for AutoRotate: -1 unreadable, -2 unwritable. */
static int rot(char *in, char *out, int a, int fmt)
{
    PIX *p = pixRead(fx(in));
    if (!p) return -1;
    rep(&p, pixRotateOrth(p, (a / 90 % 4 + 4) % 4));
    int r = wr(p, fx(out), fmt);
    pixDestroy(&p);
    return r;
}

int leptonicaRotateGroup4(char *in, char *out, int a) { return rot(in, out, a, IFF_TIFF_G4); }
int leptonicaRotateBMP(char *in, char *out, int a) { return rot(in, out, a, IFF_BMP); }
int leptonicaRotateJPEG(char *in, char *out, int a) { return rot(in, out, a, IFF_JFIF_JPEG); }
int leptonicaSaveBMPAsGroup4TIFF(char *in, char *out) { return rot(in, out, 0, IFF_TIFF_G4); }
int leptonicaSaveBMPAsJPEG(char *in, char *out) { return rot(in, out, 0, IFF_JFIF_JPEG); }

/* The OCR engine's licence check stays in force: this stand-in never grants a licence. */
int isLicensed(void) { return 0; }

/* Widths (1/1000 em) of Times-Roman, read from its metric-compatible URW font's AFM file. */
static int wx[256];

void createFont(void)
{
    char l[256];
    int c, w;
    FILE *f = fopen("/usr/share/fonts/type1/urw-base35/NimbusRoman-Regular.afm", "r");
    while (f && fgets(l, sizeof l, f))
        if (sscanf(l, "C %d ; WX %d", &c, &w) == 2 && c >= 0 && c < 256) wx[c] = w;
    if (f) fclose(f);
}

/* Font size in points that makes s as wide as stringWidth pixels of a 300 dpi page image. */
float getFontSize(char *s, int stringWidth)
{
    int sum = 0;
    for (unsigned char *c = (unsigned char *)s; *c; c++) sum += wx[*c] ? wx[*c] : 500;
    return sum ? stringWidth * 72.0f / 300 * 1000 / sum : 0;
}

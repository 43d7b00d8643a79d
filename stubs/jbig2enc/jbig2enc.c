/* Stand-in for jbig2enc, the outside JBIG2 bilevel encoder (Debian ships none).
   Called as: jbig2enc.exe [flags] image > out.jb2 (flags are ignored). ImageMagick makes a one-strip
   Group 4 TIFF of the image; its T.6 (MMR) data is written to standard output as one generic region
   of a JBIG2 file (ITU T.88, sequential organisation, one page). */
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>
#include <tiffio.h>

static void be32(unsigned v) { putchar(v >> 24); putchar(v >> 16 & 255); putchar(v >> 8 & 255); putchar(v & 255); }
static void segment(unsigned number, int type, int page, unsigned length) { be32(number); putchar(type); putchar(0); putchar(page); be32(length); }

int main(int argc, char **argv)
{
    char tmp[] = "/tmp/jbig2encXXXXXX", cmd[8192];
    uint32_t w, h;
    uint64_t *counts;
    uint16_t photometric = 0, unit = RESUNIT_INCH;
    float xres = 0, yres = 0;
    if (argc < 2 || argv[argc - 1][0] == '-') { fprintf(stderr, "usage: jbig2enc [flags] image\n"); return 1; }
    close(mkstemp(tmp));
    snprintf(cmd, sizeof cmd, "convert \"%s[0]\" -threshold 50%% -type bilevel -compress Group4 -define tiff:rows-per-strip=1000000 \"tiff:%s\"", argv[argc - 1], tmp);
    TIFF *t = system(cmd) == 0 ? TIFFOpen(tmp, "r") : NULL;
    unlink(tmp);
    if (!t || TIFFNumberOfStrips(t) != 1) { fprintf(stderr, "jbig2enc: cannot read %s\n", argv[argc - 1]); return 2; }
    TIFFGetField(t, TIFFTAG_IMAGEWIDTH, &w);
    TIFFGetField(t, TIFFTAG_IMAGELENGTH, &h);
    TIFFGetField(t, TIFFTAG_PHOTOMETRIC, &photometric);
    TIFFGetField(t, TIFFTAG_XRESOLUTION, &xres);
    TIFFGetField(t, TIFFTAG_YRESOLUTION, &yres);
    TIFFGetField(t, TIFFTAG_RESOLUTIONUNIT, &unit);
    TIFFGetField(t, TIFFTAG_STRIPBYTECOUNTS, &counts);
    tmsize_t n = (tmsize_t)counts[0];
    unsigned char *data = malloc(n);
    if (TIFFReadRawStrip(t, 0, data, n) != n || photometric != PHOTOMETRIC_MINISWHITE) { fprintf(stderr, "jbig2enc: unexpected TIFF\n"); return 3; }
    double perMetre = unit == RESUNIT_CENTIMETER ? 100 : 39.3701;
    fwrite("\x97JB2\r\n\x1a\n\x01", 1, 9, stdout);      /* file header: sequential, page count known */
    be32(1);
    segment(0, 48, 1, 19);                                /* page information */
    be32(w); be32(h); be32((unsigned)(xres * perMetre + .5)); be32((unsigned)(yres * perMetre + .5));
    putchar(0); putchar(0); putchar(0);
    segment(1, 38, 1, 18 + n);                            /* immediate generic region, MMR coded */
    be32(w); be32(h); be32(0); be32(0); putchar(0);
    putchar(1);
    fwrite(data, 1, n, stdout);
    segment(2, 49, 1, 0);                                 /* end of page */
    segment(3, 51, 0, 0);                                 /* end of file */
    TIFFClose(t);
    return 0;
}

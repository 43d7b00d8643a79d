/* Stand-in for the two Windows kernel32.dll calls the suite makes through DllImport: SetErrorMode
   (005 OcrProcess, 017 TorsaNia) and GetShortPathName (019 ImageCompressor). Linux has no error
   dialogs and no short names: the mode is only kept, and the path itself is its short form. */
#include <string.h>

static unsigned mode;

unsigned SetErrorMode(unsigned m) { unsigned o = mode; mode = m; return o; }

int GetShortPathName(const char *p, char *b, int n)
{
    int l = strlen(p);
    if (l >= n) return l + 1;
    strcpy(b, p);
    return l;
}

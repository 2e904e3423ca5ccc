/*
 * Text helpers shared by the Win32 stand-in functions of libWin32Native.so (no Windows function of
 * its own): length of a UTF-16 string, UTF-16 to UTF-8 for Linux calls, and UTF-16 or UTF-8 to
 * code points for the case-blind wildcard match of PathMatchSpec.
 */
#include <stdlib.h>
#include "win32native.h"

size_t w32_wcslen(const WCHAR *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    return n;
}

static uint32_t next_utf16(const WCHAR **p)
{
    uint32_t c = *(*p)++;
    if (c >= 0xD800 && c < 0xDC00 && **p >= 0xDC00 && **p < 0xE000)
        c = 0x10000 + ((c - 0xD800) << 10) + (*(*p)++ - 0xDC00);
    return c;
}

static uint32_t next_utf8(const unsigned char **p)
{
    uint32_t c = *(*p)++;
    int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
    if (more)
        c &= 0x3F >> more;
    while (more-- && (**p & 0xC0) == 0x80)
        c = (c << 6) | (*(*p)++ & 0x3F);
    return c;
}

char *w32_utf16_to_utf8(const WCHAR *s)
{
    char *out = malloc(w32_wcslen(s) * 3 + 1), *d = out;
    while (*s)
    {
        uint32_t c = next_utf16(&s);
        if (c < 0x80)
            *d++ = (char)c;
        else if (c < 0x800)
        {
            *d++ = (char)(0xC0 | (c >> 6));
            *d++ = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            *d++ = (char)(0xE0 | (c >> 12));
            *d++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *d++ = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            *d++ = (char)(0xF0 | (c >> 18));
            *d++ = (char)(0x80 | ((c >> 12) & 0x3F));
            *d++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *d++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *d = 0;
    return out;
}

uint32_t *w32_utf16_to_codepoints(const WCHAR *s)
{
    uint32_t *out = malloc((w32_wcslen(s) + 1) * sizeof(uint32_t)), *d = out;
    while (*s)
        *d++ = next_utf16(&s);
    *d = 0;
    return out;
}

uint32_t *w32_utf8_to_codepoints(const char *s)
{
    const unsigned char *p = (const unsigned char *)s;
    size_t n = 0;
    while (p[n])
        n++;
    uint32_t *out = malloc((n + 1) * sizeof(uint32_t)), *d = out;
    while (*p)
        *d++ = next_utf8(&p);
    *d = 0;
    return out;
}

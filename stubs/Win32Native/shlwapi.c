/*
 * Stands in for shlwapi.dll's PathMatchSpec, with which the core matches file names against the
 * user's "files not to check" masks. Real wildcard matching as on Windows: the spec may hold
 * several masks separated by ';' (leading spaces skipped), '*' matches any run of characters,
 * '?' any one character, letters compare case-blind, and "*.*" matches every name.
 * PathMatchSpecW takes UTF-16 strings (CharSet.Unicode); PathMatchSpecA takes UTF-8, which is how
 * Mono on Linux marshals CharSet.Ansi and CharSet.Auto strings and picks the "A" entry point.
 */
#include <stdlib.h>
#include <wctype.h>
#include "win32native.h"

static int same(uint32_t a, uint32_t b)
{
    return a == b || towupper((wint_t)a) == towupper((wint_t)b);
}

static int match_single(const uint32_t *name, const uint32_t *mask)
{
    while (*name && *mask && *mask != ';')
    {
        if (*mask == '*')
        {
            do
            {
                if (match_single(name, mask + 1))
                    return 1;
            } while (*name++);
            return 0;
        }
        if (*mask != '?' && !same(*mask, *name))
            return 0;
        name++;
        mask++;
    }
    if (!*name)
    {
        while (*mask == '*')
            mask++;
        if (!*mask || *mask == ';')
            return 1;
    }
    return 0;
}

static BOOL match_spec(uint32_t *file, uint32_t *spec)
{
    BOOL result = FALSE;
    const uint32_t *mask = spec;
    if (mask[0] == '*' && mask[1] == '.' && mask[2] == '*' && mask[3] == 0)
        result = TRUE;
    while (!result && *mask)
    {
        while (*mask == ' ')
            mask++;
        if (match_single(file, mask))
            result = TRUE;
        while (*mask && *mask != ';')
            mask++;
        if (*mask == ';')
            mask++;
    }
    free(file);
    free(spec);
    return result;
}

BOOL PathMatchSpecW(const WCHAR *pszFile, const WCHAR *pszSpec)
{
    return match_spec(w32_utf16_to_codepoints(pszFile), w32_utf16_to_codepoints(pszSpec));
}

BOOL PathMatchSpecA(const char *pszFile, const char *pszSpec)
{
    return match_spec(w32_utf8_to_codepoints(pszFile), w32_utf8_to_codepoints(pszSpec));
}

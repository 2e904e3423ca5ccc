/*
 * Stands in for shell32.dll's CommandLineToArgvW, which CLMonitor's CommandLineArguments calls to
 * split a captured compiler command line. It follows the Windows splitting rules:
 * - the first argument (the program) runs to the next quote if it starts with one, otherwise to
 *   the first space or tab, with no backslash handling;
 * - the others are separated by spaces and tabs outside quotes; 2n backslashes before a quote
 *   give n backslashes and the quote opens or closes a quoted part, 2n+1 give n backslashes and a
 *   literal quote, backslashes before anything else stay as they are; a quote right after the
 *   closing quote of a quoted part, or a third quote in a row, is a literal quote;
 * - an empty command line gives one argument, the path of the running program.
 * The array and its strings are one block, freed by LocalFree as on Windows.
 */
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include "win32native.h"

static WCHAR *self_path(void)
{
    char buf[4096];
    ssize_t n = readlink("/proc/self/exe", buf, sizeof(buf) - 1);
    buf[n < 0 ? 0 : n] = 0;
    uint32_t *cp = w32_utf8_to_codepoints(buf);
    WCHAR *out = malloc((strlen(buf) * 2 + 1) * sizeof(WCHAR)), *d = out;
    for (uint32_t *c = cp; *c; c++)
    {
        if (*c >= 0x10000)
        {
            *d++ = (WCHAR)(0xD800 + ((*c - 0x10000) >> 10));
            *d++ = (WCHAR)(0xDC00 + ((*c - 0x10000) & 0x3FF));
        }
        else
            *d++ = (WCHAR)*c;
    }
    *d = 0;
    free(cp);
    return out;
}

WCHAR **CommandLineToArgvW(const WCHAR *lpCmdLine, int *pNumArgs)
{
    WCHAR *own = NULL;
    if (lpCmdLine == NULL || *lpCmdLine == 0)
        lpCmdLine = own = self_path();

    size_t len = w32_wcslen(lpCmdLine);
    size_t maxArgs = len + 2;
    WCHAR **argv = malloc(maxArgs * sizeof(WCHAR *) + (len + maxArgs) * sizeof(WCHAR));
    WCHAR *d = (WCHAR *)(argv + maxArgs);
    const WCHAR *s = lpCmdLine;
    int argc = 0;

    /* the program name */
    argv[argc++] = d;
    if (*s == '"')
    {
        s++;
        while (*s && *s != '"')
            *d++ = *s++;
        if (*s)
            s++;
    }
    else
        while (*s && *s != ' ' && *s != '\t')
            *d++ = *s++;
    *d++ = 0;

    /* the arguments */
    while (*s == ' ' || *s == '\t')
        s++;
    if (*s)
    {
        int quotes = 0;   /* 1 inside a quoted part */
        int backslashes = 0;
        argv[argc++] = d;
        while (*s)
        {
            if ((*s == ' ' || *s == '\t') && quotes == 0)
            {
                *d++ = 0;
                backslashes = 0;
                while (*s == ' ' || *s == '\t')
                    s++;
                if (*s)
                    argv[argc++] = d;
            }
            else if (*s == '\\')
            {
                *d++ = *s++;
                backslashes++;
            }
            else if (*s == '"')
            {
                if ((backslashes & 1) == 0)
                {
                    d -= backslashes / 2;
                    quotes++;
                }
                else
                {
                    d -= backslashes / 2 + 1;
                    *d++ = '"';
                }
                s++;
                backslashes = 0;
                while (*s == '"')
                {
                    if (++quotes == 3)
                    {
                        *d++ = '"';
                        quotes = 0;
                    }
                    s++;
                }
                if (quotes == 2)
                    quotes = 0;
            }
            else
            {
                *d++ = *s++;
                backslashes = 0;
            }
        }
        *d = 0;
    }
    argv[argc] = NULL;
    if (pNumArgs)
        *pNumArgs = argc;
    free(own);
    return argv;
}

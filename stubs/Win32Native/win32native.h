/*
 * Shared declarations of libWin32Native.so, the stand-in for the Windows API functions that
 * ObmeRix calls through DllImport (user32, kernel32, shell32, shlwapi, ole32, credui). Mono maps
 * those dll names to this library with <dllmap> entries in each assembly's .config
 * (ObmeRix.dll.config, CLMonitor.exe.config, Standalone.exe.config). Windows types are written with their Windows sizes: WCHAR is a
 * UTF-16 code unit, as Mono marshals CharSet.Unicode strings; "A" entry points take UTF-8, as
 * Mono marshals CharSet.Ansi (and CharSet.Auto) strings on Linux.
 */
#ifndef WIN32NATIVE_H
#define WIN32NATIVE_H

#include <stddef.h>
#include <stdint.h>

typedef uint16_t WCHAR;
typedef int32_t BOOL;
typedef uint32_t UINT;
typedef uint32_t DWORD;
typedef int32_t HRESULT;
typedef void *HANDLE;
typedef void *HWND;
typedef intptr_t LRESULT;
typedef uintptr_t WPARAM;
typedef intptr_t LPARAM;

#define TRUE 1
#define FALSE 0

/* text.c (not exported) */
#define W32_HIDDEN __attribute__((visibility("hidden")))
W32_HIDDEN size_t w32_wcslen(const WCHAR *s);
W32_HIDDEN char *w32_utf16_to_utf8(const WCHAR *s);
W32_HIDDEN uint32_t *w32_utf16_to_codepoints(const WCHAR *s);
W32_HIDDEN uint32_t *w32_utf8_to_codepoints(const char *s);

/* shell32.c */
WCHAR **CommandLineToArgvW(const WCHAR *lpCmdLine, int *pNumArgs);

/* kernel32.c */
HANDLE LocalFree(HANDLE hMem);

#endif

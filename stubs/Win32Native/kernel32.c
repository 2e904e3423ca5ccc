/*
 * Stands in for the kernel32.dll functions ObmeRix calls:
 * - GetOEMCP: the OEM code page, 437 (the US console code page), with which the core writes the
 *   analyzer's .cmd batch files;
 * - LocalFree: frees the block CommandLineToArgvW returned;
 * - CreateProcessW: really starts the program, as CLMonitor's `monitor` verb does with itself.
 *   The program is lpApplicationName, or the first word of lpCommandLine when that is NULL; its
 *   arguments are the words of lpCommandLine after the first, split by the Windows rules. A
 *   managed .exe (a PE file, "MZ") is started with mono. lpCurrentDirectory is honoured;
 *   DETACHED_PROCESS gives the child no console (a new session, standard streams on /dev/null).
 *   The process id fills PROCESS_INFORMATION (also standing for the handles); on failure FALSE is
 *   returned and errno holds the reason (Mono's SetLastError reads errno). The environment block
 *   and STARTUPINFO are not used by any caller and are left aside.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <spawn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include "win32native.h"

#define DETACHED_PROCESS 0x00000008

typedef struct
{
    HANDLE hProcess;
    HANDLE hThread;
    DWORD dwProcessId;
    DWORD dwThreadId;
} PROCESS_INFORMATION;

extern char **environ;

UINT GetOEMCP(void)
{
    return 437;
}

HANDLE LocalFree(HANDLE hMem)
{
    free(hMem);
    return NULL;
}

static int is_managed_exe(const char *path)
{
    size_t n = strlen(path);
    if (n < 4 || strcasecmp(path + n - 4, ".exe") != 0)
        return 0;
    char mz[2] = {0, 0};
    FILE *f = fopen(path, "rb");
    if (!f)
        return 0;
    size_t got = fread(mz, 1, 2, f);
    fclose(f);
    return got == 2 && mz[0] == 'M' && mz[1] == 'Z';
}

BOOL CreateProcessW(const WCHAR *lpApplicationName, WCHAR *lpCommandLine, void *lpProcessAttributes,
                    void *lpThreadAttributes, BOOL bInheritHandles, DWORD dwCreationFlags, void *lpEnvironment,
                    const WCHAR *lpCurrentDirectory, void *lpStartupInfo, PROCESS_INFORMATION *lpProcessInformation)
{
    int wargc = 0;
    WCHAR **wargv = NULL;
    if (lpCommandLine != NULL && *lpCommandLine != 0)
        wargv = CommandLineToArgvW(lpCommandLine, &wargc);
    if (lpApplicationName == NULL && wargc == 0)
    {
        errno = EINVAL;
        return FALSE;
    }

    /* argv: [mono] program arguments... */
    char **argv = calloc((size_t)wargc + 3, sizeof(char *));
    int argc = 0;
    char *program = w32_utf16_to_utf8(lpApplicationName != NULL ? lpApplicationName : wargv[0]);
    if (is_managed_exe(program))
        argv[argc++] = strdup("mono");
    argv[argc++] = program;
    for (int i = 1; i < wargc; i++)
        argv[argc++] = w32_utf16_to_utf8(wargv[i]);
    LocalFree(wargv);

    posix_spawn_file_actions_t actions;
    posix_spawnattr_t attr;
    posix_spawn_file_actions_init(&actions);
    posix_spawnattr_init(&attr);
    char *dir = NULL;
    if (lpCurrentDirectory != NULL)
    {
        dir = w32_utf16_to_utf8(lpCurrentDirectory);
        posix_spawn_file_actions_addchdir_np(&actions, dir);
    }
    if (dwCreationFlags & DETACHED_PROCESS)
    {
        posix_spawnattr_setflags(&attr, POSIX_SPAWN_SETSID);
        posix_spawn_file_actions_addopen(&actions, 0, "/dev/null", O_RDONLY, 0);
        posix_spawn_file_actions_addopen(&actions, 1, "/dev/null", O_WRONLY, 0);
        posix_spawn_file_actions_addopen(&actions, 2, "/dev/null", O_WRONLY, 0);
    }

    pid_t pid = 0;
    int err = posix_spawnp(&pid, argv[0], &actions, &attr, argv, environ);

    posix_spawn_file_actions_destroy(&actions);
    posix_spawnattr_destroy(&attr);
    free(dir);
    for (int i = 0; i < argc; i++)
        free(argv[i]);
    free(argv);

    if (err != 0)
    {
        errno = err;
        return FALSE;
    }
    if (lpProcessInformation != NULL)
    {
        lpProcessInformation->hProcess = (HANDLE)(intptr_t)pid;
        lpProcessInformation->hThread = (HANDLE)(intptr_t)pid;
        lpProcessInformation->dwProcessId = (DWORD)pid;
        lpProcessInformation->dwThreadId = (DWORD)pid;
    }
    return TRUE;
}

/*
 * Stands in for ole32.dll's CoRegisterMessageFilter, which ProcessingStarted calls to install
 * itself as the thread's COM message filter for the length of an analysis run. There is no COM
 * message loop under Mono on Linux (no cross-apartment calls reach the thread), so the filter is
 * accepted with S_OK and there is no previous filter to hand back (NULL).
 */
#include "win32native.h"

#define S_OK 0

HRESULT CoRegisterMessageFilter(void *lpMessageFilter, void **lplpMessageFilter)
{
    if (lplpMessageFilter != NULL)
        *lplpMessageFilter = NULL;
    return S_OK;
}

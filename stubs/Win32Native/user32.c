/*
 * Stands in for the user32.dll functions ObmeRix calls on its Windows Forms windows. Under Mono
 * the window system is Mono's own (System.Windows.Forms on X11), so a window handle is Mono's and
 * these functions can only answer plainly, letting the code go on:
 * - GetParent: no Win32 parent window, NULL;
 * - ReleaseCapture, TrackMouseEvent, ShowWindowAsync, SetForegroundWindow: TRUE;
 * - SendMessage (A and W, as the declaration's CharSet picks): 0, the message is not handled
 *   (the code sends WM_NCLBUTTONDOWN to drag a borderless dialog);
 * - GetWindowPlacement: TRUE with the window shown normally (SW_SHOWNORMAL) and empty positions;
 * - DestroyIcon: TRUE; an icon handle from Bitmap.GetHicon is Mono's own, kept by its System.Drawing.
 */
#include <string.h>
#include "win32native.h"

#define SW_SHOWNORMAL 1

typedef struct { int32_t x, y; } POINT;
typedef struct { int32_t left, top, right, bottom; } RECT;

typedef struct
{
    UINT length;
    UINT flags;
    UINT showCmd;
    POINT ptMinPosition;
    POINT ptMaxPosition;
    RECT rcNormalPosition;
} WINDOWPLACEMENT;

HWND GetParent(HWND hWnd)
{
    return NULL;
}

BOOL ReleaseCapture(void)
{
    return TRUE;
}

LRESULT SendMessageW(HWND hWnd, UINT Msg, WPARAM wParam, LPARAM lParam)
{
    return 0;
}

LRESULT SendMessageA(HWND hWnd, UINT Msg, WPARAM wParam, LPARAM lParam)
{
    return 0;
}

BOOL TrackMouseEvent(void *lpEventTrack)
{
    return TRUE;
}

BOOL GetWindowPlacement(HWND hWnd, WINDOWPLACEMENT *lpwndpl)
{
    UINT length = lpwndpl->length;
    memset(lpwndpl, 0, sizeof(*lpwndpl));
    lpwndpl->length = length;
    lpwndpl->showCmd = SW_SHOWNORMAL;
    return TRUE;
}

BOOL ShowWindowAsync(HWND hWnd, int nCmdShow)
{
    return TRUE;
}

BOOL SetForegroundWindow(HWND hWnd)
{
    return TRUE;
}

BOOL DestroyIcon(HANDLE hIcon)
{
    return TRUE;
}

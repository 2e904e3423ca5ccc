/*
 * Stands in for credui.dll's CredUIPromptForCredentialsW, which AuthPrompt calls when a proxy asks
 * for credentials during the trial extension request. The Windows credentials dialog does not
 * exist here, so the prompt ends as a dialog the user closes: ERROR_CANCELLED, nothing written to
 * the user name and password buffers (AuthPrompt then returns false).
 */
#include "win32native.h"

#define ERROR_CANCELLED 1223

DWORD CredUIPromptForCredentialsW(void *pUiInfo, const WCHAR *pszTargetName, void *pContext, DWORD dwAuthError,
                                  WCHAR *pszUserName, UINT ulUserNameBufferSize, WCHAR *pszPassword,
                                  UINT ulPasswordBufferSize, BOOL *save, DWORD dwFlags)
{
    return ERROR_CANCELLED;
}

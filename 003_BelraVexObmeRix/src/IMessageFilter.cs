/*
 * Declares the standard COM message filter interface under its fixed IID, through which incoming
 * calls, rejected calls and pending messages are handled. PreserveSig returns each int result as
 * it is instead of turning failure codes into exceptions.
 */
using System;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix
{
    [ComImport]
    [Guid("00000016-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMessageFilter
    {
        [PreserveSig]
        int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);

        [PreserveSig]
        int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType);

        [PreserveSig]
        int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType);
    }
}

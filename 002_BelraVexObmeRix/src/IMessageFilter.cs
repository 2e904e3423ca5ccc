/*
 * Declares the managed view of the COM IMessageFilter interface. A filter registered with COM
 * through this interface decides how incoming calls are handled and whether a call the callee
 * rejected is retried.
 */
namespace BelraVex.ObmeRix
{
  using System;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;

  /// <summary>
  /// Makes .NET code be able to use COM interfaces that are run in other parts of the given process.
  /// Click here for more information:
  /// http://support.microsoft.com/kb/q170708/
  /// </summary>
  [ComImport(), Guid("00000016-0000-0000-C000-000000000046"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IMessageFilter 
  {
    /// <summary>
    /// PreserveSig keeps the Int32 result as the raw return value instead of turning failing
    /// HRESULTs into exceptions; the same applies to the other two methods.
    /// </summary>
    [PreserveSig]
    Int32 HandleInComingCall(
      Int32 dwCallType, IntPtr hTaskCaller, Int32 dwTickCount, IntPtr lpInterfaceInfo);

    /// <summary>
    /// The return value tells COM what to do with the rejected call: -1 cancels it, 0 to 99 retries
    /// it at once, and 100 or more waits that many milliseconds before retrying.
    /// </summary>
    [PreserveSig]
    Int32 RetryRejectedCall( IntPtr hTaskCallee, Int32 dwTickCount, Int32 dwRejectType);

    /// <summary>
    /// Called when a message arrives while an outgoing call is waiting; the return value tells COM
    /// how to handle that message.
    /// </summary>
    [PreserveSig]
    Int32 MessagePending(IntPtr hTaskCallee, Int32 dwTickCount, Int32 dwPendingType);
  }
}

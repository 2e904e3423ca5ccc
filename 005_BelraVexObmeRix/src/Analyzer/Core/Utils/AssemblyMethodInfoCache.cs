/*
 * Declares the COM interfaces and clr.dll exports of the Fusion API, which enumerates the global
 * assembly cache. A caller first builds an IAssemblyName with CreateAssemblyNameObject, or passes
 * null to match everything. It then passes that name and an ASM_CACHE flag to CreateAssemblyEnum.
 * Finally it calls GetNextAssembly repeatedly, reading each returned name through GetDisplayName
 * or GetVersion.
 */
using System;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix.Analyzer.Core.Utils
{
    internal static class ASM_CACHE
    {
        /// <summary>
        /// These are selector flags for CreateAssemblyEnum's dwFlags; GAC = 2 limits enumeration to
        /// the global assembly cache.
        /// </summary>
        public const UInt32 ZAP = 1u;
        public const UInt32 GAC = 2u;
        public const UInt32 DOWNLOAD = 4u;
    }

    internal static class CANOF
    {
        /// <summary>
        /// These are flags for CreateAssemblyNameObject; PARSE_DISPLAY_NAME makes it parse
        /// szAssemblyName as a display name such as "System, Version=…, Culture=…".
        /// </summary>
        public const UInt32 PARSE_DISPLAY_NAME = 1u;
        public const UInt32 SET_DEFAULT_VALUES = 2u;
    }

    /// <summary>
    /// The GUIDs must match Fusion's interface IDs. With InterfaceIsIUnknown, calls go through the
    /// vtable in declaration order, so members must not be reordered, removed or inserted.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     Guid("7c23ff90-33af-11d3-95da-00a024a85b51")]
    interface IApplicationContext
    {
        void SetContextNameObject(IAssemblyName pName);

        void GetContextNameObject(out IAssemblyName ppName);

        void Set([MarshalAs(UnmanagedType.LPWStr)] string szName, Int32 pvValue, uint cbValue, uint dwFlags);

        void Get([MarshalAs(UnmanagedType.LPWStr)] string szName, out Int32 pvValue, ref uint pcbValue,
                 uint dwFlags);

        void GetDynamicDirectory(out Int32 wzDynamicDir, ref uint pdwSize);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
    interface IAssemblyName
    {
        /// <summary>
        /// With PreserveSig, each method returns its HRESULT as an int instead of throwing, so
        /// callers must compare against 0 (S_OK) themselves.
        /// </summary>
        [PreserveSig]
        int SetProperty(uint PropertyId, IntPtr pvProperty, uint cbProperty);

        [PreserveSig]
        int GetProperty(uint PropertyId, IntPtr pvProperty, ref uint pcbProperty);

        [PreserveSig]
        Int32 Finalize();

        /// <summary>
        /// The usual pattern calls this twice. The first call uses a zero buffer to learn the
        /// needed character count in pccDisplayName, and the second passes an unmanaged buffer of
        /// that size.
        /// </summary>
        [PreserveSig]
        int GetDisplayName(IntPtr szDisplayName, ref uint pccDisplayName,
                           uint dwDisplayFlags);

        [PreserveSig]
        int BindToObject(
            [In] object refIID,
            [In] object pAsmBindSink,
            [In] IApplicationContext pApplicationContext,
            [In, MarshalAs(UnmanagedType.LPWStr)] string szCodeBase,
            [In] Int64 llFlags,
            [In] Int32 pvReserved,
            [In] uint cbReserved,
            [Out] out Int32 ppv);

        [PreserveSig]
        int GetName(out uint lpcwBuffer, out Int32 pwzName);

        [PreserveSig]
        int GetVersion(out uint pdwVersionHi, out uint pdwVersionLow);

        [PreserveSig]
        int IsEqual(IAssemblyName pName, uint dwCmpFlags);

        [PreserveSig]
        int Clone(out IAssemblyName pName);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
    interface IAssemblyEnum
    {
        /// <summary>
        /// Loop while this returns 0; any other value ends the enumeration or reports a failure.
        /// </summary>
        [PreserveSig]
        int GetNextAssembly(out IApplicationContext ppAppCtx, out IAssemblyName ppName,
                            uint dwFlags);

        [PreserveSig]
        int Reset();

        [PreserveSig]
        int Clone(out IAssemblyEnum ppEnum);
    }

    internal static class NativeMethods
    {
        /// <summary>
        /// The constant is named MSCORWKS, but it loads clr.dll, the .NET 4 runtime library that
        /// exports these functions.
        /// </summary>
        internal const string MSCORWKS = "clr.dll";

        [DllImport(MSCORWKS, CharSet = CharSet.Unicode, SetLastError = false)]
        internal static extern int CreateAssemblyNameObject(out IAssemblyName ppEnum, string szAssemblyName,
                                                   uint dwFlags, IntPtr pvReserved);

        [DllImport(MSCORWKS, CharSet = CharSet.Auto, SetLastError = false)]
        internal static extern int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IApplicationContext pAppCtx,
                                             IAssemblyName pName, uint dwFlags, IntPtr pvReserved);
    }
}

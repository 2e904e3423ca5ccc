/*
 * COM view of one file's settings under one configuration: its build tool, whether it is excluded
 * from the build, macro evaluation and the owning project configuration.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport, Guid("477BBA8E-86CF-4D3F-AF56-BE76391948AB"), TypeIdentifier()]
    public interface VCFileConfiguration
    {
        /// <summary>
        /// The tool is passed both ways as a plain IDispatch object, so a cast to a tool interface
        /// it does not implement fails.
        /// </summary>
        [DispId(500)]
        object Tool { [return: MarshalAs(UnmanagedType.IDispatch)] get; [param: MarshalAs(UnmanagedType.IDispatch)] [param: In] set; }
        [DispId(501)]
        bool ExcludedFromBuild { get; set; }
        [DispId(513)]
        string Evaluate([In, MarshalAs(UnmanagedType.BStr)] string bstrIn);
        [DispId(515)]
        object ProjectConfiguration { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
}

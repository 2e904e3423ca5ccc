/*
 * Type-equivalent COM view of a project configuration: its name, its tools as a raw IDispatch
 * object, macro evaluation and evaluated property lookup. All strings cross the boundary as BSTRs.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport(), TypeIdentifier, Guid("861547F6-1818-4F3B-9655-A42FAF30280A")]
    public interface VCConfiguration
    {
        [DispId(705)]
        string Name { get; set; }
        [DispId(707)]
        object Tools { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Expands the macros in the input string against this configuration and returns the
        /// expanded text.
        /// </summary>
        [DispId(709)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Evaluate([In, MarshalAs(UnmanagedType.BStr)] string In);
        [DispId(781)]
        IVCCollection Rules { get; }
        [DispId(1610743892)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetEvaluatedPropertyValue([In, MarshalAs(UnmanagedType.BStr)] string bstrPropertyName);
    }
}

/*
 * COM view of a C++ project that exposes its owning engine and its configuration collection, both
 * as untyped IDispatch objects that callers must cast.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport, Guid("011E1A96-A0E7-479B-B1FD-177E2BAD1D4D"), TypeIdentifier()]
    public interface VCProject : VCProjectItem
    {
        [DispId(680)]
        object VCProjectEngine { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(808)]
        object Configurations { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
}

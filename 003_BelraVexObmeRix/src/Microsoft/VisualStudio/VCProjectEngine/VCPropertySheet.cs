/*
 * COM view of a property sheet that carries only its file path, passed in both directions as a
 * BSTR.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport(), Guid("F289D277-142D-40A2-8AA9-8885848A241A"), TypeIdentifier()]
    public interface VCPropertySheet
    {
        [DispId(603)]
        string PropertySheetFile { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] [param: In] set; }
    }
}

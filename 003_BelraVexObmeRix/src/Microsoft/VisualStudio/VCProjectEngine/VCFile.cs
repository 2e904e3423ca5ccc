/*
 * Type-equivalent COM view of one project file: its name, its per-configuration settings as an
 * untyped IDispatch object, and its kind as eFileType, whose numbers must match the COM
 * enumeration.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport(), Guid("BFE4236D-FEDB-4846-9B2B-C636BD305E6F"), TypeIdentifier()]
    public interface VCFile : VCProjectItem
    {
        [DispId(403)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(400)]
        object FileConfigurations { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(410)]
        eFileType FileType { get; set; }
    }
}

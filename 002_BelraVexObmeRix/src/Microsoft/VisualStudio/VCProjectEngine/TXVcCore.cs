/*
 * Declares local COM interop types in the VC project engine namespace: the file type enum, the
 * custom build tool interface and the item-removed event delegate. TypeIdentifier marks them as
 * type-equivalent to the engine's types with the same identity, so they can stand in for the
 * engine's own interop types without referencing its assembly. The DispId and MarshalAs attributes
 * bind each member to its dispatch ID and to BSTR or IDispatch marshaling.
 */
namespace Microsoft.VisualStudio.VCProjectEngine
{
  using System;
  using System.Runtime.InteropServices;

  #region Enums and delegates ---------
  /// <summary>
  /// The scope and name given to TypeIdentifier form the identity the runtime uses to treat this
  /// enum as the engine's eFileType.
  /// </summary>
  [System.Runtime.InteropServices.TypeIdentifier("39CF17C6-7B3C-47F0-BCEB-C7B923594B73", "Microsoft.VisualStudio.VCProjectEngine.eFileType")]
  public enum eFileType
  {
    /// <summary>
    /// Values are explicit so they match the engine's numbers; eFileTypeDefault is -1, below every
    /// real type.
    /// </summary>
    eFileTypeDefault = -1,
    eFileTypeCppCode = 0,
    eFileTypeCppClass = 1,
    eFileTypeCppHeader = 2,
    eFileTypeCppForm = 3,
    eFileTypeCppControl = 4,
    eFileTypeText = 5,
    eFileTypeDEF = 6,
    eFileTypeIDL = 7,
    eFileTypeMakefile = 8,
    eFileTypeRGS = 9,
    eFileTypeRC = 10,
    eFileTypeRES = 11,
    eFileTypeXSD = 12,
    eFileTypeXML = 13,
    eFileTypeHTML = 14,
    eFileTypeCSS = 15,
    eFileTypeBMP = 16,
    eFileTypeICO = 17,
    eFileTypeResx = 18,
    eFileTypeScript = 19,
    eFileTypeBSC = 20,
    eFileTypeXSX = 21,
    eFileTypeCppWebService = 22,
    eFileTypeAsax = 23,
    eFileTypeAspPage = 24,
    eFileTypeDocument = 25,
    eFileTypeDiscomap = 26,
    /* 27 is missing, don't know what it is */
    eFileTypeCSharpFile = 28,
    eFileTypeClassDiagram = 29,
    eFileTypeMHT = 30,
    eFileTypePropertySheet = 31,
    eFileTypeCUR = 32,
    eFileTypeManifest = 33,
    eFileTypeRDLC = 34,
    eFileTypeFilters = 35
  };

  [System.Reflection.DefaultMember("toolName")]
  [System.Runtime.InteropServices.Guid("4EF54AF8-BD89-4F6E-9BC0-AD77EF6E6BF1")]
  [ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface VCCustomBuildTool
  {
    /// <summary>
    /// The command line can be read and written and is marshaled as BSTR under dispatch ID 1.
    /// </summary>
    string CommandLine { [System.Runtime.InteropServices.DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [System.Runtime.InteropServices.DispId(1)] set; }
    
    /// <summary>
    /// ToolPath is read-only here and is marshaled as BSTR under dispatch ID 6.
    /// </summary>
    string ToolPath { [System.Runtime.InteropServices.DispId(6)] [return: MarshalAs(UnmanagedType.BStr)] get; }
  }

  /// <summary>
  /// Audience: internal; for interop purposes.
  /// </summary>
  [System.Runtime.InteropServices.TypeIdentifier("39CF17C6-7B3C-47F0-BCEB-C7B923594B73", "Microsoft.VisualStudio.VCProjectEngine._dispVCProjectEngineEvents_ItemRemovedEventHandler")]
  public delegate void _dispVCProjectEngineEvents_ItemRemovedEventHandler([MarshalAs(UnmanagedType.IDispatch), In] object Item, [MarshalAs(UnmanagedType.IDispatch), In] object ItemParent);
  #endregion
}

/*
 * Declares the part of the VC project engine COM API that is needed to read C/C++ build settings.
 * It covers compiler tool options, per-file configurations, files, projects, property sheets,
 * evaluated rule properties and engine collections. Several members return object marshaled as
 * IDispatch, so a caller has to cast them to a typed interface before use. Each interface has a
 * Guid and TypeIdentifier, which makes it type-equivalent to the engine's interface with that
 * GUID. The DispId attributes bind every accessor to the engine's dispatch member.
 */
namespace Microsoft.VisualStudio.VCProjectEngine
{
  #region using directives

  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;

  #endregion

  #region VC Engine interfaces ---------------
  /// <summary>
  /// Audience: internal; for interop purposes.
  /// </summary>
  [System.Runtime.InteropServices.Guid("5D579FF0-3839-4B36-9F3E-4BA2F790525A")]
  [System.Reflection.DefaultMember("toolName")]
  [ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface VCCLCompilerTool
  {
    // Properties
    bool Detect64BitPortabilityProblems { [System.Runtime.InteropServices.DispId(16)] get; [System.Runtime.InteropServices.DispId(16)] [param: In] set; }
    /// <summary>
    /// True means the compiler treats plain char as unsigned; this is dispatch ID 141.
    /// </summary>
    bool DefaultCharIsUnsigned { [System.Runtime.InteropServices.DispId(141)] get; [System.Runtime.InteropServices.DispId(141)] [param: In] set; }
    /// <summary>
    /// The compiler's OpenMP setting, readable and writable under dispatch ID 145.
    /// </summary>
    bool OpenMP { [System.Runtime.InteropServices.DispId(145)] get; [System.Runtime.InteropServices.DispId(145)] [param: In] set; }
    /// <summary>
    /// The compiler's object file setting, marshaled as BSTR in both directions under dispatch ID
    /// 173.
    /// </summary>
    string ObjectFile { [System.Runtime.InteropServices.DispId(173)] [return: MarshalAs(UnmanagedType.BStr)] get; [System.Runtime.InteropServices.DispId(173)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    /// <summary>
    /// Returns a CompileAsOptions value under dispatch ID 82.
    /// </summary>
    CompileAsOptions CompileAs { [System.Runtime.InteropServices.DispId(82)] get; [System.Runtime.InteropServices.DispId(82)] [param: In] set; }
  }
  
  /// <summary>
  /// Audience: internal; for interop purposes.
  /// </summary>
  [System.Runtime.InteropServices.Guid("4C2A6456-EE6C-4015-B904-794CE089227E")]
  [System.Runtime.InteropServices.TypeIdentifier]
  [ComImport]
  public interface VCFileConfiguration
  {
    /// <summary>
    /// The tool set for this file in this configuration comes back as an untyped IDispatch object
    /// and has to be cast before use.
    /// </summary>
    object Tool { [return: MarshalAs(UnmanagedType.IDispatch)] [System.Runtime.InteropServices.DispId(500)] get; [System.Runtime.InteropServices.DispId(500)] [param: In, MarshalAs(UnmanagedType.IDispatch)] set; }
    /// <summary>
    /// True when the file is left out of the build in this configuration.
    /// </summary>
    bool ExcludedFromBuild { [System.Runtime.InteropServices.DispId(501)] get; [System.Runtime.InteropServices.DispId(501)] [param: In] set; }

    /// <summary>
    /// Evaluates the input string in the context of this file configuration and returns the result
    /// as a BSTR.
    /// </summary>
    [return: MarshalAs(UnmanagedType.BStr)]
    [System.Runtime.InteropServices.DispId(513)]
    string Evaluate([MarshalAs(UnmanagedType.BStr), In] string bstrIn);

    /// <summary>
    /// The owning project configuration, returned as an IDispatch object.
    /// </summary>
    object ProjectConfiguration { [return: MarshalAs(UnmanagedType.IDispatch)] [System.Runtime.InteropServices.DispId(515)] get; }
  }

  /// <summary>
  /// Audience: internal; for interop purposes.
  /// </summary>
  [System.Runtime.InteropServices.Guid("E04F9565-56E5-4DEF-BF0D-FE20B736C28B")]
  [System.Runtime.InteropServices.TypeIdentifier]
  [ComImport]
  public interface VCFile : VCProjectItem
  {
    // Properties
    string Name { [return: MarshalAs(UnmanagedType.BStr)] [System.Runtime.InteropServices.DispId(403)] get; }
    /// <summary>
    /// The file's configurations are returned as an IDispatch object and have to be cast to a
    /// collection type before they can be iterated.
    /// </summary>
    object FileConfigurations { [return: MarshalAs(UnmanagedType.IDispatch)] [System.Runtime.InteropServices.DispId(400)] get; }
    /// <summary>
    /// The file's type as an eFileType value, readable and writable under dispatch ID 410.
    /// </summary>
    eFileType FileType { [System.Runtime.InteropServices.DispId(410)] get; [System.Runtime.InteropServices.DispId(410)] [param: In] set; }
  }

  /// <summary>
  /// Audience: internal; for interop purposes.
  /// </summary>
  [System.Runtime.InteropServices.Guid("F900F95E-1D99-4631-BBD1-E3E1E078D58E")]
  [System.Runtime.InteropServices.TypeIdentifier]
  [ComImport]
  public interface VCProject : VCProjectItem
  {
    // Properties
    object VCProjectEngine { [return: MarshalAs(UnmanagedType.IDispatch)] [System.Runtime.InteropServices.DispId(680)] get; }
    
    /// <summary>
    /// The project's configurations are returned as an IDispatch object and have to be cast before
    /// use.
    /// </summary>
    object Configurations { [return: MarshalAs(UnmanagedType.IDispatch)] [System.Runtime.InteropServices.DispId(808)] get; }
  }

  /// <summary>
  /// Audience: internal; for interop purposes.
  /// </summary>
  [System.Runtime.InteropServices.Guid("537A9C40-E283-44EF-8507-021E0FDFA498")]
  [System.Runtime.InteropServices.TypeIdentifier]
  [ComImport]
  public interface VCPropertySheet
  {
    // Properties
    string PropertySheetFile { [System.Runtime.InteropServices.DispId(603)] [return: MarshalAs(UnmanagedType.BStr)] get; [System.Runtime.InteropServices.DispId(603)] [param: MarshalAs(UnmanagedType.BStr), In] set; }
  }
  #endregion
  #region COM interfaces
  /// <summary>
  /// Audience: internal; for interop purposes.
  /// </summary>
  [Guid("100D9B34-3E3C-415F-922F-7DDC498768FF")]
  [ComImport]
  [TypeIdentifier]
  public interface IVCRulePropertyStorage
  {
    /// <summary>
    /// Returns the evaluated value of the named property as a BSTR.
    /// </summary>
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetEvaluatedPropertyValue([MarshalAs(UnmanagedType.BStr), In] string bstrPropertyName);
  }

  /// <summary>
  /// DefaultMember("Item") maps default indexing to Item, and the IEnumerable base lets foreach
  /// walk the collection.
  /// </summary>
  [Guid("F34846C1-D08D-4359-907E-0EE22987618B")]
  [ComImport]
  [TypeIdentifier]
  [System.Reflection.DefaultMember("Item")]
  public interface IVCCollection : System.Collections.IEnumerable
  {
    /// <summary>
    /// DispId 0 makes Item the default dispatch member; Index is marshaled as a VARIANT, and the
    /// element comes back as IDispatch.
    /// </summary>
    [return: MarshalAs(UnmanagedType.IDispatch)]
    [DispId(0)]
    object Item([MarshalAs(UnmanagedType.Struct)] object Index);

    /// <summary>
    /// The number of elements, read under dispatch ID 2302.
    /// </summary>
    int Count { [DispId(2302)] get; }
  }
  #endregion
}

/*
 * Exposes a C++ compiler tool's settings (64-bit portability checks, unsigned default char,
 * OpenMP, object file, compile-as mode) as a type-equivalent COM interface. Each DispId must match
 * the real type library, or late-bound calls reach the wrong member.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport, TypeIdentifier, Guid("DBB8193A-D362-4926-8A22-09B0558C3393"), DefaultMember("toolName")]
    public interface VCCLCompilerTool
    {
        [DispId(0)]
        string toolName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(16)]
        bool Detect64BitPortabilityProblems { get; set; }
        [DispId(141)]
        bool DefaultCharIsUnsigned { get; set; }
        [DispId(145)]
        bool OpenMP { get; set; }
        [DispId(173)]
        string ObjectFile { get; set; }
        [DispId(82)]
        CompileAsOptions CompileAs { get; set; }
    }
}

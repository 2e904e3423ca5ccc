/*
 * Type-equivalent COM view of a custom build step, with a command line that can be read and
 * written and a read-only tool path. DispId 0 makes toolName the default member.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    [ComImport(), TypeIdentifier, Guid("D76DDDB5-052F-49E5-B4B5-63BA596B8D35"), DefaultMember("toolName")]
    public interface VCCustomBuildTool
    {
        [DispId(0)]
        string toolName { get; }

        [DispId(1)]
        string CommandLine { get; set; }
        [DispId(6)]
        string ToolPath { get; }
    }
}

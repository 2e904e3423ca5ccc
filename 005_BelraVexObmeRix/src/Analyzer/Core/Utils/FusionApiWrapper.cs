using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace BelraVex.ObmeRix.Analyzer.Core.Utils
{
    /// <summary>
    /// Reads the Global Assembly Cache through the Fusion API that clr.dll exports. Where clr.dll
    /// cannot be loaded (not on Windows, not on .NET Framework) the cache reads as empty.
    /// </summary>
    internal static class FusionApiWrapper
    {
        private const uint CANOF_PARSE_DISPLAY_NAME = 0x1;
        private const uint ASM_DISPLAYF_VERSION = 0x1;
        private const uint ASM_DISPLAYF_CULTURE = 0x2;
        private const uint ASM_DISPLAYF_PUBLIC_KEY_TOKEN = 0x4;
        private const uint ASM_DISPLAYF_PROCESSORARCHITECTURE = 0x20;

        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
        private interface IAssemblyName
        {
            [PreserveSig] int SetProperty(uint propertyId, IntPtr pvProperty, uint cbProperty);
            [PreserveSig] int GetProperty(uint propertyId, IntPtr pvProperty, ref uint pcbProperty);
            [PreserveSig] int Finalize();
            [PreserveSig] int GetDisplayName([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder szDisplayName, ref uint pccDisplayName, uint dwDisplayFlags);
        }

        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("21B8916C-F28E-11D2-A473-00C04F8EF448")]
        private interface IAssemblyEnum
        {
            [PreserveSig] int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, uint dwFlags);
        }

        [DllImport("clr.dll", CharSet = CharSet.Unicode, PreserveSig = true)]
        private static extern int CreateAssemblyNameObject(out IAssemblyName ppAssemblyNameObj, string szAssemblyName, uint dwFlags, IntPtr pvReserved);

        [DllImport("clr.dll", PreserveSig = true)]
        private static extern int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IntPtr pUnkReserved, IAssemblyName pName, uint dwFlags, IntPtr pvReserved);

        /// <summary>
        /// The assemblies of the given cache (2 = the GAC) whose name matches partialName, lowest
        /// version first.
        /// </summary>
        public static IEnumerable<AssemblyName> ReadCache(string partialName, uint cacheFlags)
        {
            var result = new List<AssemblyName>();
            try
            {
                IAssemblyName nameFilter = null;
                if (!string.IsNullOrEmpty(partialName) &&
                    CreateAssemblyNameObject(out nameFilter, partialName, CANOF_PARSE_DISPLAY_NAME, IntPtr.Zero) != 0)
                    return result;

                IAssemblyEnum assemblyEnum;
                if (CreateAssemblyEnum(out assemblyEnum, IntPtr.Zero, nameFilter, cacheFlags, IntPtr.Zero) != 0 || assemblyEnum == null)
                    return result;

                IAssemblyName assemblyName;
                while (assemblyEnum.GetNextAssembly(IntPtr.Zero, out assemblyName, 0) == 0 && assemblyName != null)
                {
                    uint length = 1024;
                    var displayName = new StringBuilder((int)length);
                    if (assemblyName.GetDisplayName(displayName, ref length,
                            ASM_DISPLAYF_VERSION | ASM_DISPLAYF_CULTURE | ASM_DISPLAYF_PUBLIC_KEY_TOKEN | ASM_DISPLAYF_PROCESSORARCHITECTURE) == 0)
                        result.Add(new AssemblyName(displayName.ToString()));
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException || e is BadImageFormatException || e is MarshalDirectiveException || e is PlatformNotSupportedException)
            {
                // No Fusion (or no COM interop) here: the cache is read as empty.
            }

            return result.OrderBy(name => name.Version).ToList();
        }
    }
}

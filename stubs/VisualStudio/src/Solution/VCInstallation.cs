// Stands in for Visual Studio: the C++ tools its setup installs and registers. The stand-in's C++ compiler is the
// system's (gcc, see ProjectBuilder), installed under /usr/ with its headers in /usr/include; it is registered as
// Visual Studio 2015's C++ toolset (v140) is, under HKLM\Software\Microsoft\VisualStudio\14.0\Setup\VC
// (ProductDir), where the package looks for the toolsets it supports.
using System.IO;
using Microsoft.Win32;

namespace DevEnv
{
    public static class VCInstallation
    {
        public const string Version = "14.0";
        public const string Toolset = "v140";
        private const string SetupKey = @"HKEY_LOCAL_MACHINE\Software\Microsoft\VisualStudio\" + Version + @"\Setup\VC";

        /// <summary>Writes the setup key, as Visual Studio's setup does, when it is not there.</summary>
        public static void Register()
        {
            if (Registry.GetValue(SetupKey, "ProductDir", null) == null)
                Registry.SetValue(SetupKey, "ProductDir", "/usr" + Path.DirectorySeparatorChar);
        }

        /// <summary>$(VCInstallDir) of a project built with the toolset: the registered ProductDir, or "" for another toolset.</summary>
        public static string InstallDir(string platformToolset)
        {
            if (platformToolset != Toolset)
                return string.Empty;
            return Registry.GetValue(SetupKey, "ProductDir", null) as string ?? string.Empty;
        }
    }
}

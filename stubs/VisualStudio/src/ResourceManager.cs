// Stands in for Visual Studio: the resource manager (SVsResourceManager, IVsResourceManager) that reads a package's
// strings from its VSPackage resources.
using System;
using System.Resources;

namespace DevEnv
{
    /// <summary>"@110" is the string 110 of the package's VSPackage.resources.</summary>
    public class ResourceManager
    {
        public int LoadResourceString(ref Guid guidPackage, int culture, string pszResourceName, out string pbstrValue)
        {
            var resources = new System.Resources.ResourceManager("VSPackage", Program.Package.GetType().Assembly);
            pbstrValue = resources.GetString(pszResourceName.TrimStart('@'));
            return pbstrValue != null ? 0 : Program.E_FAIL;
        }
    }
}

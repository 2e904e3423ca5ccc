// Stands in for Visual Studio: one ClCompile or ClInclude item of a .vcxproj, as the VC project engine reads it.
using System.Xml.Linq;

namespace DevEnv
{
    public class VcxprojItem
    {
        public readonly string FullPath;
        public readonly bool IsCompiled;
        public readonly XElement Element;

        public VcxprojItem(string fullPath, bool isCompiled, XElement element)
        {
            FullPath = fullPath;
            IsCompiled = isCompiled;
            Element = element;
        }
    }
}

// Stands in for Visual Studio: names the VC project engine interfaces (the project's own declarations in
// ObmeRix.dll, Microsoft.VisualStudio.VCProjectEngine) that an engine object of the stand-in is given to the
// package as (VCInterop.Present).
using System;

namespace DevEnv
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PresentedAsAttribute : Attribute
    {
        public readonly string[] InterfaceNames;

        public PresentedAsAttribute(params string[] interfaceNames)
        {
            InterfaceNames = interfaceNames;
        }
    }
}

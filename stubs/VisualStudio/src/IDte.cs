// Stands in for Visual Studio: the interfaces its automation object (SDTE) answers to.
namespace DevEnv
{
    /// <summary>The two interfaces of the automation object the package casts it to.</summary>
    public interface IDte : EnvDTE.DTE, EnvDTE80.DTE2, Microsoft.VisualStudio.OLE.Interop.IServiceProvider { }
}

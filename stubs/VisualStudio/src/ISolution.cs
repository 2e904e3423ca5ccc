// Stands in for Visual Studio: the interfaces DTE.Solution answers to.
namespace DevEnv
{
    /// <summary>The two interfaces of the automation solution the package casts it to.</summary>
    public interface ISolution : EnvDTE.Solution, EnvDTE80.Solution2 { }
}

/*
 * Declares a layered set of contracts for project items the analyzer can handle. The base contract
 * marks an item as processable. A
 * single-file layer adds the source path, and the C/C++ layer adds compiler, platform and
 * preprocessor details. A separate project layer exposes the project's name, directory and path.
 */
namespace BelraVex.ObmeRix
{
  using System.Collections.Generic;
  using CommonTypes;

  /// <summary>
  /// Interface that unites every class that represents some processable item in the project.
  /// </summary>
  public interface IProcessableItem
  {
  }


  /// <summary>
  /// Interface that unites every class that can be tested by EVBENOR-Studio.
  /// </summary>
  public interface IIndividualFileItem : IProcessableItem
  {
    string GetSourceFileName();
  }


  /// <summary>
  /// The interface that is used in the testing methods that combine several C/C++ file items.
  /// </summary>
  public interface ICppSourceFileItem : IIndividualFileItem
  {
    string GetUnsignedChar(string ComLine);
    List<string> GetExcludeDirsFromIncludes(string VCInstDir);
    string GetPreprocessorInstallDir();
    string GetPlatformName(string VCInstDir);
    /// <summary>
    /// Takes a PreprocessorEnum, so one platform and file name can yield different parameters
    /// depending on which preprocessor is chosen.
    /// </summary>
    string GetCompilationParams(string CurPlatform, string IFileName, PreprocessorEnum preprocessor);
    bool IsCompilerRight();
    string GetPreprocessedFileName();
    PreprocessorEnum GetInitialPreprocessor();
  }


  /// <summary>
  /// Interface that unites every class that can represent some project.
  /// </summary>
  public interface IProjectContainingItem : IProcessableItem
  {
    string GetProjectName();
    string GetProjectDir();
    string GetProjectPath();
  }
}

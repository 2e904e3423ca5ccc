using System.Threading;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using Microsoft.CodeAnalysis;

namespace BelraVex.ObmeRix.Analyzer.Core
{

  // structure, serving for control of analyzation of a file
  internal abstract class BaseAnalysisUnit
  {

    public AnalyzerOptions Options { get; }

    // project, contains analyzed file
    public Project CurrentProject { get; }

    // Compiled assembly of current project
    protected Compilation CompilationProject { get; }

    // current analyzed file
    public Document CurrentDocument { get; }

    // Contains options, special for EVBENOR-Studio
    public ApplicationSettings Settings { get; }

    // Pane, serving for output of messages
    public AnalysisResults AnalysisResults { get; protected set; } = null;

    public bool Successed { get; protected set; } = false;

    public BaseAnalysisUnit(AnalyzerOptions options, Project currentProject, Compilation compilationProject, Document currentDocument, ApplicationSettings settings)
    {
      Options = options;
      CurrentProject = currentProject;
      CompilationProject = compilationProject;
      CurrentDocument = currentDocument;
      Settings = settings;
    }


    // creation of semantic model of file and analysis results object
    protected bool Initialize(out SemanticModel model, out SyntaxTree fullTree, bool obfuscateResults)
    {
      // Blocks on the async call; the tree is loaded even when the file check below then fails.
      fullTree = CurrentDocument.GetSyntaxTreeAsync().Result;

      // On failure model is null, AnalysisResults stays unset and false is returned, so callers
      // must check the result before using either.
      if (!System.IO.File.Exists(CurrentDocument.FilePath))
      {
        EVBENORLogger.LogError(AnalyzerResources.ErrorMessageCouldNotFindFile, CurrentDocument.FilePath);
        model = null;
        return false;
      }

      // The text is taken from the syntax tree, so unsaved workspace edits are
      // reflected in the stored lines.
      string originalFileBody = fullTree.GetText().ToString();

      // False means accessibility is not ignored when binding.
      model = CompilationProject.GetSemanticModel(fullTree, false);

      var info = new SourceFileInfo(CurrentProject, fullTree.FilePath, originalFileBody, Settings);
      AnalysisResults = new AnalysisResults(info, obfuscateResults);
      return true;
    }

    public abstract void Execute(RulesContainer rulesContainer, CancellationToken cancellationToken, bool obfuscateResults);
  }
}

/*
 * Analyzes one C# document. Execute asks the base class's Initialize for a semantic model and
 * syntax tree. Only when Initialize returns true does it walk the whole tree with a rules walker,
 * which applies the rules container and writes into AnalysisResults. The walker's result becomes
 * Successed; if Initialize fails, Successed is not assigned here.
 */
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Threading;

namespace BelraVex.ObmeRix.Analyzer.Core
{
    internal class CSharpAnalysisUnit : BaseAnalysisUnit
    {
        public CSharpAnalysisUnit(AnalyzerOptions options, Project currentProject,
            Compilation compilationProject, Document currentDocument, ApplicationSettings settings)
            : base(options, currentProject, compilationProject, currentDocument, settings)
        {
        }

        public override void Execute(RulesContainer rulesContainer, CancellationToken cancellationToken, bool obfuscateResults)
        {
            SemanticModel semanticModel;
            SyntaxTree root;
            if (Initialize(out semanticModel, out root, obfuscateResults))
            {
                var worker = new CSharpRulesWalker(semanticModel, root, Options, rulesContainer, AnalysisResults, cancellationToken);
                // Cancellation goes into the walker, so a cancelled run shows up only through what
                // WalkFullTree returns.
                Successed = worker.WalkFullTree();
            }
        }
    }
}

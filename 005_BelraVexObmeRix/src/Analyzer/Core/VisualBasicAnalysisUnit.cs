using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Diagnostics;
using Microsoft.CodeAnalysis.MSBuild;
using System.Collections.Concurrent;
using BelraVex.ObmeRix.Analyzer.Core;
using System.Threading;
using Microsoft.CodeAnalysis.FindSymbols;
using System.Collections.Immutable;
using BelraVex.ObmeRix.Analyzer.Core.Utils;

namespace BelraVex.ObmeRix.Analyzer.Core
{
	class VisualBasicAnalysisUnit : BaseAnalysisUnit
	{
		public VisualBasicAnalysisUnit( AnalyzerOptions options, Project currentProject, Compilation compilationProject,
			Document currentDocument, ApplicationSettings settings )
			: base( options, currentProject, compilationProject, currentDocument, settings ) { }
		
		/// <summary>
		/// Only Initialize runs here; the model, tree, rules container and token are not used
		/// further in this method.
		/// </summary>
		public override void Execute(RulesContainer rulesContainer, CancellationToken cancellationToken, bool obfuscateResults)
		{   
			Initialize(out SemanticModel semanticModel, out SyntaxTree syntaxTree, obfuscateResults);
		}
	}
}

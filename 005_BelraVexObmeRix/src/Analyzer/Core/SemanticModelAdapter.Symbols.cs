using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core.Utils;

namespace BelraVex.ObmeRix.Analyzer.Core
{
	public sealed partial class SemanticModelAdapter
	{
		private bool _modelErrorReported;

		/// <summary>
		/// The symbol a node refers to or declares (the first candidate when binding is
		/// ambiguous), cached per node. A node of another file of the compilation is bound by that
		/// file's model. The first error type met is reported once per file as V051.
		/// </summary>
		public ISymbol GetSymbol(SyntaxNode node)
		{
			if (node == null)
				return null;

			ISymbol symbol;
			if (cacheSymbols.TryGetValue(node, out symbol))
				return symbol;

			var model = _model;
			if (node.SyntaxTree != _model.SyntaxTree)
			{
				if (!_model.Compilation.ContainsSyntaxTree(node.SyntaxTree))
					return null;
				model = _model.Compilation.GetSemanticModel(node.SyntaxTree);
			}

			var symbolInfo = model.GetSymbolInfo(node);
			symbol = symbolInfo.Symbol ?? symbolInfo.CandidateSymbols.FirstOrDefault() ?? model.GetDeclaredSymbol(node);

			if (!CheckForErrors(symbol, node) && !_modelErrorReported)
			{
				_modelErrorReported = true;
				_results.AppendAnalyzerFail(ModelErrorLevel, ModelErrorCode, AnalyzerResources.V051Message, node);
			}

			cacheSymbols[node] = symbol;
			return symbol;
		}

		/// <summary>
		/// Adds the type, its base classes and all the interfaces it inherits; a type reached on
		/// several paths is added each time.
		/// </summary>
		private void GetAllTypeSymbols(List<ITypeSymbol> result, ITypeSymbol typeSymbol)
		{
			if (typeSymbol == null)
				return;

			result.Add(typeSymbol);
			GetAllTypeSymbols(result, typeSymbol.BaseType);
			foreach (var interfaceSymbol in typeSymbol.Interfaces)
				GetAllTypeSymbols(result, interfaceSymbol);
		}

		public bool? IsTrivialProperty(SyntaxNode property) => SyntaxNodeUtils.IsTrivialProperty(this, property);

		public bool? IsReentrantMethod(InvocationExpressionSyntax invocationExpression) => SyntaxNodeUtils.IsReentrantMethod(this, invocationExpression);
	}
}

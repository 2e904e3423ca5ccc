/*
 * Wraps one Roslyn SemanticModel so analyzer code can query symbols, types, diagnostics and flow
 * analysis through a single object, with most members forwarding straight to the model. Symbol and
 * type lookups also pass their results through the CheckForErrors overloads, which report false
 * for error-type symbols. Annotation lookups sit on top of the wrapper. An invocation or member
 * expression is resolved to a type, and that type keys a static cache of candidate method or
 * property annotations shared by every adapter. The first annotation that matches the node is
 * returned. Per-instance caches hold the tree's using directives and the base-type lists built by
 * GetBaseTypesAndSelf.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;
using BelraVex.ObmeRix.Analyzer.Core.Annotations;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;

namespace BelraVex.ObmeRix.Analyzer.Core
{
	public sealed partial class SemanticModelAdapter
	{
		/// <summary>
		/// The wrapped model, set once in the constructor. Every forwarding member reads from it,
		/// and GetMethodAnnotation compares its syntax tree with the node's tree.
		/// </summary>
		private readonly SemanticModel _model;
		/// <summary>
		/// Results object supplied by the caller and kept for the lifetime of the adapter.
		/// </summary>
		private readonly AnalysisResults _results;
		private const string ModelErrorCode = "V051";
		private const int ModelErrorLevel = 3;

		/// <summary>
		/// Per-instance cache keyed by syntax node.
		/// </summary>
		private Dictionary<SyntaxNode, ISymbol> cacheSymbols = new Dictionary<SyntaxNode, ISymbol>();

		/// <summary>
		/// Static, so it is shared by all adapter instances and threads, which is why it is a
		/// concurrent dictionary. It maps a receiver type to the method annotations whose owner
		/// matched it, is filled lazily by GetMethodAnnotation and is never cleared here.
		/// </summary>
		private static ConcurrentDictionary<ITypeSymbol, List<CSharpMethodAnnotation>> DictionaryTypeSymbolToMethodAnnotation { get; set; }

		/// <summary>
		/// Shared static cache for property annotations, keyed by the containing type of the
		/// accessed member and filled lazily by GetPropertyAnnotation.
		/// </summary>
		private static ConcurrentDictionary<ITypeSymbol, List<CSharpPropertyAnnotation>> DictionaryTypeSymbolToPropertyAnnotation { get; set; }

		/// <summary>
		/// Per-instance memo for GetBaseTypesAndSelf. It is a plain Dictionary with no locking,
		/// unlike the static caches.
		/// </summary>
		private Dictionary<ITypeSymbol, List<ITypeSymbol>> dictionaryBaseType = new Dictionary<ITypeSymbol, List<ITypeSymbol>>();

		/// <summary>
		/// Creates both static caches once, before any instance exists, so the GetOrAdd calls never
		/// run against a null dictionary.
		/// </summary>
		static SemanticModelAdapter()
		{
			DictionaryTypeSymbolToMethodAnnotation = new ConcurrentDictionary<ITypeSymbol, List<CSharpMethodAnnotation>>();
			DictionaryTypeSymbolToPropertyAnnotation = new ConcurrentDictionary<ITypeSymbol, List<CSharpPropertyAnnotation>>();
		}
		
		public SemanticModelAdapter( SemanticModel model, AnalysisResults results )
		{
			_model = model;
			_results = results;
		}

		/// <summary>
		/// Returns false only for a non-null symbol of kind ErrorType. A null symbol counts as free
		/// of errors.
		/// </summary>
		private bool CheckForErrors(ISymbol symbol, SyntaxNode node = null)
		{
			if (symbol != null && symbol.Kind == SymbolKind.ErrorType)
				{
				return false;
				}
			return true;
		}

		/// <summary>
		/// Checks TypeKind.Error first, then falls back to the ISymbol overload. typeSymbol must be
		/// non-null because TypeKind is read before any null check.
		/// </summary>
		private bool CheckForErrors(ITypeSymbol typeSymbol, SyntaxNode node =  null)
		{
			if (typeSymbol.TypeKind == TypeKind.Error) {
				return false;
			}
			return CheckForErrors(typeSymbol as ISymbol, node);
		}

		/// <summary>
		/// Returns false at the first element that fails the check; an empty sequence returns true.
		/// </summary>
		private bool CheckForErrors(IEnumerable<ISymbol> symbols, SyntaxNode node = null)
		{
			foreach( var symbol in symbols )
			{
				if (!CheckForErrors(symbol, node))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Same short-circuit as the ISymbol version, but each element goes through the ITypeSymbol
		/// overload, so TypeKind.Error is caught as well.
		/// </summary>
		private bool CheckForErrors(IEnumerable<ITypeSymbol> symbols, SyntaxNode node = null)
		{
			foreach (var symbol in symbols)
			{
				if (!CheckForErrors(symbol, node))
				{
					return false;
				}
			}

			return true;
		}
		
		/// <summary>
		/// A node that did not resolve (Symbol is null) counts as no error; CandidateSymbols are
		/// not looked at.
		/// </summary>
		private bool CheckForErrors( SymbolInfo symbolInfo, SyntaxNode node = null )
		{
			return symbolInfo.Symbol == null || CheckForErrors(symbolInfo.Symbol, node);
		}
		
		/// <summary>
		/// A node with no type counts as no error; only a present type is checked.
		/// </summary>
		private bool CheckForErrors(TypeInfo typeInfo, SyntaxNode node =  null )
		{
			return typeInfo.Type == null || CheckForErrors( typeInfo.Type, node );
		}
		
		private bool CheckForErrors( IAliasSymbol aliasSymbol, SyntaxNode node = null )
		{
			return CheckForErrors( aliasSymbol as ISymbol, node );
		}

		private List<UsingDirectiveSyntax> usingDirectives;

		public List<UsingDirectiveSyntax> UsingDirectives
		{
			get
			{
				// Built on first access from every using directive anywhere in the tree, including
				// those nested inside namespace blocks, then reused for the adapter's lifetime.
				return usingDirectives ??
					   (usingDirectives = this.SyntaxTree.GetRoot().DescendantNodes().OfType<UsingDirectiveSyntax>().ToList());
			}
		}

		/// <summary>
		/// Plain pass-throughs to the wrapped model with no error check.
		/// </summary>
		public Compilation Compilation => _model.Compilation;
		public bool IgnoresAccessibility => _model.IgnoresAccessibility;
		public bool IsSpeculativeSemanticModel => _model.IsSpeculativeSemanticModel;
		public string Language => _model.Language;
		public int OriginalPositionForSpeculation => _model.OriginalPositionForSpeculation;
		public SemanticModel ParentModel => _model.ParentModel;
		public SyntaxTree SyntaxTree => _model.SyntaxTree;

		public Optional<object> GetConstantValue(SyntaxNode node, CancellationToken cancellationToken = default( CancellationToken ) ) => _model.GetConstantValue( node, cancellationToken );
		public ImmutableArray<Diagnostic> GetDeclarationDiagnostics(TextSpan? span = null, CancellationToken cancellationToken = default(CancellationToken))
            => _model.GetDeclarationDiagnostics(span, cancellationToken);
        public ImmutableArray<Diagnostic> GetDiagnostics(TextSpan? span = null, CancellationToken cancellationToken = default(CancellationToken))
            => _model.GetDiagnostics(span, cancellationToken);
        public ISymbol GetEnclosingSymbol(int position, CancellationToken cancellationToken = default(CancellationToken))
			=> _model.GetEnclosingSymbol(position, cancellationToken);
        public ImmutableArray<Diagnostic> GetMethodBodyDiagnostics(TextSpan? span = null, CancellationToken cancellationToken = default(CancellationToken))
			=> _model.GetMethodBodyDiagnostics(span, cancellationToken);
        [Obsolete("Используйте метод GetSymbol")]
        public PreprocessingSymbolInfo GetPreprocessingSymbolInfo(SyntaxNode nameSyntax) => _model.GetPreprocessingSymbolInfo(nameSyntax);
        public ImmutableArray<Diagnostic> GetSyntaxDiagnostics(TextSpan? span = null, CancellationToken cancellationToken = default(CancellationToken)) => _model.GetSyntaxDiagnostics(span, cancellationToken);

        public bool IsAccessible(int position, ISymbol symbol) => _model.IsAccessible(position, symbol);
        public bool IsEventUsableAsField(int position, IEventSymbol eventSymbol) => _model.IsEventUsableAsField(position, eventSymbol);

        /// <summary>
        /// Each Lookup method returns the model's array unchanged after running it through
        /// CheckForErrors.
        /// </summary>
        public ImmutableArray<ISymbol> LookupBaseMembers(int position, string name = null)
        {
	        ImmutableArray<ISymbol> symbols = _model.LookupBaseMembers(position, name);
	        CheckForErrors( symbols );

	        return symbols;
        }
        public ImmutableArray<ISymbol> LookupLabels(int position, string name = null)
        {
	        ImmutableArray<ISymbol> symbols = _model.LookupLabels(position, name);
	        CheckForErrors( symbols );

	        return symbols;
        }
        public ImmutableArray<ISymbol> LookupNamespacesAndTypes(int position, INamespaceOrTypeSymbol container = null, string name = null)
        {
	        ImmutableArray<ISymbol> symbols = _model.LookupNamespacesAndTypes(position, container, name);
	        CheckForErrors( symbols );

	        return symbols;
        }
        public ImmutableArray<ISymbol> LookupStaticMembers(int position, INamespaceOrTypeSymbol container = null, string name = null)
        {
	        ImmutableArray<ISymbol> symbols = _model.LookupStaticMembers(position, container, name);
	        CheckForErrors( symbols );

	        return symbols;
        }
        public ImmutableArray<ISymbol> LookupSymbols(int position, INamespaceOrTypeSymbol container = null, string name = null, bool includeReducedExtensionMethods = false)
        {
	        ImmutableArray<ISymbol> symbols = _model.LookupSymbols(position, container, name, includeReducedExtensionMethods);
	        CheckForErrors( symbols );

	        return symbols;
        }

        public ControlFlowAnalysis AnalyzeControlFlow(SyntaxNode statement) => _model.AnalyzeControlFlow(statement);
        public ControlFlowAnalysis AnalyzeControlFlow(SyntaxNode firstStatement, SyntaxNode lastStatement) => _model.AnalyzeControlFlow(firstStatement, lastStatement);

        public DataFlowAnalysis AnalyzeDataFlow(SyntaxNode statementOrExpression) => _model.AnalyzeDataFlow(statementOrExpression);
        public DataFlowAnalysis AnalyzeDataFlow(SyntaxNode firstStatement, SyntaxNode lastStatement) => _model.AnalyzeDataFlow(firstStatement, lastStatement);
        /// <summary>
        /// Forwards to the model and runs the alias through CheckForErrors before returning it
        /// unchanged, possibly null.
        /// </summary>
        public IAliasSymbol GetAliasInfo(SyntaxNode nameSyntax, CancellationToken cancellationToken = default(CancellationToken))
        {
            var alias = _model.GetAliasInfo(nameSyntax, cancellationToken);
            this.CheckForErrors(alias, nameSyntax);
            return alias;
        }
        /// <summary>
        /// The Obsolete attribute steers callers to GetSymbol, but this method still forwards to
        /// the model's declared-symbol lookup.
        /// </summary>
        [Obsolete("Используйте метод GetSymbol")]
        public ISymbol GetDeclaredSymbol(SyntaxNode declaration, CancellationToken cancellationToken = default(CancellationToken))
        {
            var symbol = _model.GetDeclaredSymbol( declaration, cancellationToken );
            this.CheckForErrors( symbol, declaration );
            return symbol;
        }
        public ImmutableArray<ISymbol> GetMemberGroup(SyntaxNode node, CancellationToken cancellationToken = default(CancellationToken))
        {
	        var symbols = _model.GetMemberGroup( node, cancellationToken );
	        this.CheckForErrors( symbols, node );

            return symbols;
        }
        public IAliasSymbol GetSpeculativeAliasInfo(int position, SyntaxNode nameSyntax, SpeculativeBindingOption bindingOption)
        {
            var alias = _model.GetSpeculativeAliasInfo(position, nameSyntax, bindingOption);
            this.CheckForErrors(alias, nameSyntax);
            return alias;
        }
        public SymbolInfo GetSpeculativeSymbolInfo(int position, SyntaxNode expression, SpeculativeBindingOption bindingOption)
        {
            var symbolInfo = _model.GetSpeculativeSymbolInfo( position, expression, bindingOption );
            this.CheckForErrors( symbolInfo, expression );
            return symbolInfo;
        }
        public TypeInfo GetSpeculativeTypeInfo(int position, SyntaxNode expression, SpeculativeBindingOption bindingOption)
        {
            var typeInfo = _model.GetSpeculativeTypeInfo( position, expression, bindingOption );
            this.CheckForErrors( typeInfo, expression );
            return typeInfo;
        }
        [Obsolete("Используйте метод GetSymbol")]
        public SymbolInfo GetSymbolInfo(SyntaxNode node, CancellationToken cancellationToken = default(CancellationToken))
        {
            var symbolInfo = _model.GetSymbolInfo( node, cancellationToken );
            this.CheckForErrors( symbolInfo, node );
            return symbolInfo;
        }
        public TypeInfo GetTypeInfo(SyntaxNode node, CancellationToken cancellationToken = default(CancellationToken))
        {
            var typeInfo = _model.GetTypeInfo( node, cancellationToken );
            this.CheckForErrors( typeInfo, node );
            return typeInfo;
        }

		/// <summary>
		/// Walks left through member and element accesses to the outermost receiver, then resolves
		/// that receiver's symbol. Trace for a.b[0].c: the member access moves to a.b[0], the
		/// element access moves to a.b, the member access moves to a, and the identifier a stops
		/// the loop, so GetSymbol(a) is returned. A node that is not an expression is resolved as
		/// given.
		/// </summary>
		public ISymbol GetSymbolOwnerNode(SyntaxNode node)
		{
			ExpressionSyntax expression = node as ExpressionSyntax;
			while (expression != null)
			{
				node = expression;
				if (expression is ElementAccessExpressionSyntax)
				{
					expression = ((ElementAccessExpressionSyntax)expression).Expression;
					continue;
				}

				if (!(expression is MemberAccessExpressionSyntax))
					break;

				expression = ((MemberAccessExpressionSyntax)expression).Expression;
			}

			return GetSymbol(node);
		}

		/// <summary>
		/// Finds the type an expression works on by combining three sources in turn: its symbol,
		/// the receiver of a member-call, and the model's type for the node.
		/// </summary>
		public ITypeSymbol GetTypeSymbol(SyntaxNode node)
		{
			ITypeSymbol typeSymbol = null;

			var symbol = this.GetSymbol(node);
			var methodSymbol = symbol as IMethodSymbol;
			// For a method, ReceiverType of ConstructedFrom is used. For any other symbol, the
			// result is the symbol itself if it is a type, otherwise the declared type of a local,
			// property, parameter or field, otherwise null.
			if (methodSymbol != null)
				typeSymbol = methodSymbol.ConstructedFrom?.ReceiverType;
			else
				typeSymbol = symbol as ITypeSymbol ?? (symbol as ILocalSymbol)?.Type ?? (symbol as IPropertySymbol)?.Type ??
							 (symbol as IParameterSymbol)?.Type ?? (symbol as IFieldSymbol)?.Type;

			// For a call such as items.Add(x), the type of the receiver expression items replaces
			// whatever was found above. Calls whose callee is not a member access keep the earlier
			// result.
			var invocationExpression = node as InvocationExpressionSyntax;
			if (node is InvocationExpressionSyntax)
			{
				var expression = invocationExpression.Expression.SkipParenthesize();
				var member = expression as MemberAccessExpressionSyntax;

				expression = member?.Expression.SkipParenthesize();
				if (expression != null)
				{
					typeSymbol = this.GetTypeInfo(expression).Type;
				}
			}


			// Last resort: the type the model assigns to the node itself, used when neither of the
			// earlier steps produced one.
			if (typeSymbol == null)
				typeSymbol = this.GetTypeInfo(node).Type;

			return typeSymbol;
		}

		public CSharpMethodAnnotation GetMethodAnnotation(InvocationExpressionSyntax node)
		{
			// A null node, a node from another tree, or a node whose type cannot be found each
			// yield null, not an exception.
			if (node == null)
				return null;

			if (this._model.SyntaxTree != node.SyntaxTree)
				return null;

			var symbol = this.GetTypeSymbol(node);
			if (symbol == null)
				return null;

			// The factory runs only for a type that is not cached yet, and it filters the
			// annotations by owner using the node captured in that first call. Later calls for the
			// same type reuse that list. Under contention, ConcurrentDictionary may run the
			// factory more than once but keeps only one result.
			var annotations = DictionaryTypeSymbolToMethodAnnotation.GetOrAdd(symbol, (ITypeSymbol typeKey) =>
			{
				List<CSharpMethodAnnotation> closureAnnotations =
					CSharpMethodAnnotationList.Methods.Where(method => method.EqualsOwnerMethod(this, node)).ToList();
				return closureAnnotations;
			});

			// Among the cached annotations for the type, the first whose signature matches this
			// call is returned; null if none matches.
			return annotations.FirstOrDefault(method => method.EqualsSigantureMethod(this, node));
		}

		public bool CheckMethodAnnotation(InvocationExpressionSyntax node, Func<CSharpMethodAnnotation, bool> checkMethod)
		{
			CSharpMethodAnnotation temp;
			return this.CheckMethodAnnotation(node, checkMethod, out temp);
		}

		/// <summary>
		/// Returns false when no annotation is found; otherwise the predicate decides. The
		/// annotation is output either way, possibly null.
		/// </summary>
		public bool CheckMethodAnnotation(InvocationExpressionSyntax node, Func<CSharpMethodAnnotation, bool> checkMethod, out CSharpMethodAnnotation annotation)
		{
			annotation = this.GetMethodAnnotation(node);
			return annotation != null && checkMethod(annotation);
		}

		/// <summary>
		/// Searches from the full expression inward until some level has an annotation. Trace for
		/// x.Items.Count: Count is checked against its containing type, then x.Items. The receiver
		/// x is not a member access, so the loop ends with null, and the identifier x itself is
		/// never checked.
		/// </summary>
		public CSharpPropertyAnnotation GetPropertyAnnotation(ExpressionSyntax node, bool isViewSubexpressions = true)
		{
			CSharpPropertyAnnotation annotation = null;
			while (node != null)
			{
				annotation = null;
				// The cache key is the containing type of the accessed member, not the
				// expression's own type. A level with no symbol or no containing type ends the
				// whole search with null.
				var typeSymbol = this.GetSymbol(node)?.ContainingType;
				if (typeSymbol == null)
					return null;

				// Symbol => List<Annotations>
				List<CSharpPropertyAnnotation> propertyAnnotations = DictionaryTypeSymbolToPropertyAnnotation.GetOrAdd(typeSymbol, (ITypeSymbol typeKey) =>
				{
					List<CSharpPropertyAnnotation> closureProperties =
						CSharpPropertyAnnotationList.Properties.Where(property => property.EqualsOwnerProperty(this, node)).ToList();
					return closureProperties;
				});

				// As with methods, the per-type list was filtered by owner using the first node
				// seen for that type. The first entry matching this node is used.
				annotation = propertyAnnotations.FirstOrDefault(property => property.EqualsAnotationProperty(this, node));
				if (annotation != null)
					return annotation;
				// With isViewSubexpressions false, only the given node is checked.
				if (isViewSubexpressions == false)
					break;
				// Steps to the receiver: a.b.c moves to a.b, and a.b() moves to a.b. A receiver
				// that is not a member access becomes null, which ends the loop.
				if (node is MemberAccessExpressionSyntax)
					node = (node as MemberAccessExpressionSyntax).Expression.SkipParenthesize() as MemberAccessExpressionSyntax;

				else if (node is InvocationExpressionSyntax)
					node = (node as InvocationExpressionSyntax).Expression.SkipParenthesize() as MemberAccessExpressionSyntax;

				else
					break;
			}

			return null;
		}

		public bool CheckPropertyAnnotation(ExpressionSyntax node, Func<CSharpPropertyAnnotation, bool> checkProperty, bool isViewSubexpressions = true)
		{
			CSharpPropertyAnnotation temp;
            return this.CheckPropertyAnnotation( node, checkProperty, out temp, isViewSubexpressions );
		}

		public bool CheckPropertyAnnotation(ExpressionSyntax node, Func<CSharpPropertyAnnotation, bool> checkProperty, out CSharpPropertyAnnotation annotation, bool isViewSubexpressions = true)
		{
			annotation = this.GetPropertyAnnotation(node, isViewSubexpressions);
			return annotation != null && checkProperty(annotation);
		}

		/// <summary>
		/// Memoized per adapter. Callers receive the cached list itself, so any changes they make
		/// to it show up in later calls for the same type.
		/// </summary>
		public List<ITypeSymbol> GetBaseTypesAndSelf(ITypeSymbol typeSymbol)
		{
			if (dictionaryBaseType.ContainsKey(typeSymbol))
				return dictionaryBaseType[typeSymbol];

			var result = new List<ITypeSymbol>();
			// GetAllTypeSymbols fills the list. Distinct then drops repeats by the symbols'
			// default equality, keeping the order in which they were first seen.
			GetAllTypeSymbols(result, typeSymbol);
			result = result.Distinct().ToList();

			dictionaryBaseType[typeSymbol] = result;
			return result;
		}
	}
}

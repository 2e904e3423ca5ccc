/*
 * Routes a run of Roslyn syntax node kinds, from interpolation alignment clauses to predefined
 * types, to analyzer rules while the tree is walked. Each override names the rule interface for
 * its node kind and passes CommonVisit two delegates. The first calls that interface's method on a
 * rule, passing the shared Model, a per-rule visit info, the node and the Result. The second
 * resumes the base walker's default descent into the node's children. Method and operator
 * declarations that carry the unsafe modifier return before either delegate is built, so nothing
 * inside them is visited.
 */
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Rules.Base;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
	public partial class CSharpRulesWalker : CSharpSyntaxWalker
	{
		/// <summary>
		/// In an interpolation such as {value,-10} this node is the ",-10" part, and the base visit
		/// descends into its expression, so the walk can go on to reach the literal 10 through
		/// VisitLiteralExpression.
		/// </summary>
		public override void VisitInterpolationAlignmentClause(InterpolationAlignmentClauseSyntax node)
		{
			// The first argument selects which rules apply. The lambda's cast relies on
			// CommonVisit passing only rules that implement that same interface, since any other
			// rule would make the cast yield null. Every override below follows this pattern with
			// its own interface and method.
			CommonVisit(typeof(IVisitInterpolationAlignmentClauseRule), node,
				(rule, visitInfo) => (rule as IVisitInterpolationAlignmentClauseRule).VisitInterpolationAlignmentClause(Model, visitInfo, node, Result),
				() => base.VisitInterpolationAlignmentClause(node));
		}

		public override void VisitInterpolationFormatClause(InterpolationFormatClauseSyntax node)
		{
			CommonVisit(typeof(IVisitInterpolationFormatClauseRule), node,
				(rule, visitInfo) => (rule as IVisitInterpolationFormatClauseRule).VisitInterpolationFormatClause(Model, visitInfo, node, Result),
				() => base.VisitInterpolationFormatClause(node));
		}

		/// <summary>
		/// For x.y.z(), if the base delegate runs, the walker reaches the member access x.y.z and
		/// then x.y through VisitMemberAccessExpression, as well as the argument list. One call can
		/// therefore trigger invocation rules once and member access rules twice.
		/// </summary>
		public override void VisitInvocationExpression(InvocationExpressionSyntax node)
		{
			CommonVisit(typeof(IVisitInvocationExpressionRule), node,
				(rule, visitInfo) => (rule as IVisitInvocationExpressionRule).VisitInvocationExpression(Model, visitInfo, node, Result),
				() => base.VisitInvocationExpression(node));
		}

		public override void VisitJoinClause(JoinClauseSyntax node)
		{
			CommonVisit(typeof(IVisitJoinClauseRule), node,
				(rule, visitInfo) => (rule as IVisitJoinClauseRule).VisitJoinClause(Model, visitInfo, node, Result),
				() => base.VisitJoinClause(node));
		}

		public override void VisitJoinIntoClause(JoinIntoClauseSyntax node)
		{
			CommonVisit(typeof(IVisitJoinIntoClauseRule), node,
				(rule, visitInfo) => (rule as IVisitJoinIntoClauseRule).VisitJoinIntoClause(Model, visitInfo, node, Result),
				() => base.VisitJoinIntoClause(node));
		}

		public override void VisitLabeledStatement(LabeledStatementSyntax node)
		{
			CommonVisit(typeof(IVisitLabeledStatementRule), node,
				(rule, visitInfo) => (rule as IVisitLabeledStatementRule).VisitLabeledStatement(Model, visitInfo, node, Result),
				() => base.VisitLabeledStatement(node));
		}

		public override void VisitLetClause(LetClauseSyntax node)
		{
			CommonVisit(typeof(IVisitLetClauseRule), node,
				(rule, visitInfo) => (rule as IVisitLetClauseRule).VisitLetClause(Model, visitInfo, node, Result),
				() => base.VisitLetClause(node));
		}

		public override void VisitLineDirectiveTrivia(LineDirectiveTriviaSyntax node)
		{
			CommonVisit(typeof(IVisitLineDirectiveTriviaRule), node,
				(rule, visitInfo) => (rule as IVisitLineDirectiveTriviaRule).VisitLineDirectiveTrivia(Model, visitInfo, node, Result),
				() => base.VisitLineDirectiveTrivia(node));
		}

		/// <summary>
		/// Literal nodes have no child nodes, so the base delegate here only reaches the literal's
		/// token and trivia, and the base walker visits those only at token depth or deeper.
		/// </summary>
		public override void VisitLiteralExpression(LiteralExpressionSyntax node)
		{
			CommonVisit(typeof(IVisitLiteralExpressionRule), node,
				(rule, visitInfo) => (rule as IVisitLiteralExpressionRule).VisitLiteralExpression(Model, visitInfo, node, Result),
				() => base.VisitLiteralExpression(node));
		}

		public override void VisitLocalDeclarationStatement(LocalDeclarationStatementSyntax node)
		{
			CommonVisit(typeof(IVisitLocalDeclarationStatementRule), node,
				(rule, visitInfo) => (rule as IVisitLocalDeclarationStatementRule).VisitLocalDeclarationStatement(Model, visitInfo, node, Result),
				() => base.VisitLocalDeclarationStatement(node));
		}

		public override void VisitLockStatement(LockStatementSyntax node)
		{
			CommonVisit(typeof(IVisitLockStatementRule), node,
				(rule, visitInfo) => (rule as IVisitLockStatementRule).VisitLockStatement(Model, visitInfo, node, Result),
				() => base.VisitLockStatement(node));
		}

		public override void VisitMakeRefExpression(MakeRefExpressionSyntax node)
		{
			CommonVisit(typeof(IVisitMakeRefExpressionRule), node,
				(rule, visitInfo) => (rule as IVisitMakeRefExpressionRule).VisitMakeRefExpression(Model, visitInfo, node, Result),
				() => base.VisitMakeRefExpression(node));
		}

		/// <summary>
		/// Member accesses nest to the left: for a.b.c the outer node's expression is a.b. The
		/// visit for a.b.c is therefore entered before the visit for a.b, provided the base
		/// delegate is invoked.
		/// </summary>
		public override void VisitMemberAccessExpression(MemberAccessExpressionSyntax node)
		{
			CommonVisit(typeof(IVisitMemberAccessExpressionRule), node,
				(rule, visitInfo) => (rule as IVisitMemberAccessExpressionRule).VisitMemberAccessExpression(Model, visitInfo, node, Result),
				() => base.VisitMemberAccessExpression(node));
		}

		/// <summary>
		/// This node is the ".Name" after a ?. operator, as in a?.Name. It holds no receiver
		/// expression of its own, so a rule that needs the receiver must read it from the enclosing
		/// conditional access node.
		/// </summary>
		public override void VisitMemberBindingExpression(MemberBindingExpressionSyntax node)
		{
			CommonVisit(typeof(IVisitMemberBindingExpressionRule), node,
				(rule, visitInfo) => (rule as IVisitMemberBindingExpressionRule).VisitMemberBindingExpression(Model, visitInfo, node, Result),
				() => base.VisitMemberBindingExpression(node));
		}

		/// <summary>
		/// A method declared unsafe is skipped entirely: returning here builds neither delegate, so
		/// no method-declaration rule runs and the walk does not enter its parameters, body,
		/// lambdas, literals or invocations. Only this declaration's own modifiers are checked. An
		/// unsafe enclosing type, or an unsafe block inside a method without the modifier, does not
		/// cause the return.
		/// </summary>
		public override void VisitMethodDeclaration(MethodDeclarationSyntax node)
		{
			if (node.Modifiers.Any(m => m.IsKind(SyntaxKind.UnsafeKeyword)))
				return;

			CommonVisit(typeof(IVisitMethodDeclarationRule), node,
				(rule, visitInfo) => (rule as IVisitMethodDeclarationRule).VisitMethodDeclaration(Model, visitInfo, node, Result),
				() => base.VisitMethodDeclaration(node));
		}

		public override void VisitNameColon(NameColonSyntax node)
		{
			CommonVisit(typeof(IVisitNameColonRule), node,
				(rule, visitInfo) => (rule as IVisitNameColonRule).VisitNameColon(Model, visitInfo, node, Result),
				() => base.VisitNameColon(node));
		}

		public override void VisitNameEquals(NameEqualsSyntax node)
		{
			CommonVisit(typeof(IVisitNameEqualsRule), node,
				(rule, visitInfo) => (rule as IVisitNameEqualsRule).VisitNameEquals(Model, visitInfo, node, Result),
				() => base.VisitNameEquals(node));
		}

		/// <summary>
		/// Cref nodes occur inside XML documentation comments, which are structured trivia. This
		/// override and the operator cref override below are reached only when documentation
		/// comments are parsed and the walker's depth includes structured trivia.
		/// </summary>
		public override void VisitNameMemberCref(NameMemberCrefSyntax node)
		{
			CommonVisit(typeof(IVisitNameMemberCrefRule), node,
				(rule, visitInfo) => (rule as IVisitNameMemberCrefRule).VisitNameMemberCref(Model, visitInfo, node, Result),
				() => base.VisitNameMemberCref(node));
		}

		public override void VisitNamespaceDeclaration(NamespaceDeclarationSyntax node)
		{
			CommonVisit(typeof(IVisitNamespaceDeclarationRule), node,
				(rule, visitInfo) => (rule as IVisitNamespaceDeclarationRule).VisitNamespaceDeclaration(Model, visitInfo, node, Result),
				() => base.VisitNamespaceDeclaration(node));
		}

		public override void VisitNullableType(NullableTypeSyntax node)
		{
			CommonVisit(typeof(IVisitNullableTypeRule), node,
				(rule, visitInfo) => (rule as IVisitNullableTypeRule).VisitNullableType(Model, visitInfo, node, Result),
				() => base.VisitNullableType(node));
		}

		public override void VisitObjectCreationExpression(ObjectCreationExpressionSyntax node)
		{
			CommonVisit(typeof(IVisitObjectCreationExpressionRule), node,
				(rule, visitInfo) => (rule as IVisitObjectCreationExpressionRule).VisitObjectCreationExpression(Model, visitInfo, node, Result),
				() => base.VisitObjectCreationExpression(node));
		}

		/// <summary>
		/// This is the empty size slot between brackets, as in new int[] { 1, 2 } or the type
		/// int[]. It has no child nodes, so the rules themselves do all the work here.
		/// </summary>
		public override void VisitOmittedArraySizeExpression(OmittedArraySizeExpressionSyntax node)
		{
			CommonVisit(typeof(IVisitOmittedArraySizeExpressionRule), node,
				(rule, visitInfo) => (rule as IVisitOmittedArraySizeExpressionRule).VisitOmittedArraySizeExpression(Model, visitInfo, node, Result),
				() => base.VisitOmittedArraySizeExpression(node));
		}

		/// <summary>
		/// This is an empty type argument slot, as in typeof(List&lt;&gt;). The form
		/// Dictionary&lt;,&gt; holds two of them, so these rules run twice for it.
		/// </summary>
		public override void VisitOmittedTypeArgument(OmittedTypeArgumentSyntax node)
		{
			CommonVisit(typeof(IVisitOmittedTypeArgumentRule), node,
				(rule, visitInfo) => (rule as IVisitOmittedTypeArgumentRule).VisitOmittedTypeArgument(Model, visitInfo, node, Result),
				() => base.VisitOmittedTypeArgument(node));
		}

		/// <summary>
		/// The same guard as for methods applies. An operator such as public static unsafe Foo
		/// operator +(Foo a, Foo b) is left unvisited together with its parameter list and body, so
		/// parameter and expression rules never see anything inside it.
		/// </summary>
		public override void VisitOperatorDeclaration(OperatorDeclarationSyntax node)
		{
			if (node.Modifiers.Any(m => m.IsKind(SyntaxKind.UnsafeKeyword)))
				return;

			CommonVisit(typeof(IVisitOperatorDeclarationRule), node,
				(rule, visitInfo) => (rule as IVisitOperatorDeclarationRule).VisitOperatorDeclaration(Model, visitInfo, node, Result),
				() => base.VisitOperatorDeclaration(node));
		}

		public override void VisitOperatorMemberCref(OperatorMemberCrefSyntax node)
		{
			CommonVisit(typeof(IVisitOperatorMemberCrefRule), node,
				(rule, visitInfo) => (rule as IVisitOperatorMemberCrefRule).VisitOperatorMemberCref(Model, visitInfo, node, Result),
				() => base.VisitOperatorMemberCref(node));
		}

		public override void VisitOrderByClause(OrderByClauseSyntax node)
		{
			CommonVisit(typeof(IVisitOrderByClauseRule), node,
				(rule, visitInfo) => (rule as IVisitOrderByClauseRule).VisitOrderByClause(Model, visitInfo, node, Result),
				() => base.VisitOrderByClause(node));
		}

		public override void VisitOrdering(OrderingSyntax node)
		{
			CommonVisit(typeof(IVisitOrderingRule), node,
				(rule, visitInfo) => (rule as IVisitOrderingRule).VisitOrdering(Model, visitInfo, node, Result),
				() => base.VisitOrdering(node));
		}

		public override void VisitParameter(ParameterSyntax node)
		{
			CommonVisit(typeof(IVisitParameterRule), node,
				(rule, visitInfo) => (rule as IVisitParameterRule).VisitParameter(Model, visitInfo, node, Result),
				() => base.VisitParameter(node));
		}

		public override void VisitParameterList(ParameterListSyntax node)
		{
			CommonVisit(typeof(IVisitParameterListRule), node,
				(rule, visitInfo) => (rule as IVisitParameterListRule).VisitParameterList(Model, visitInfo, node, Result),
				() => base.VisitParameterList(node));
		}

		public override void VisitParenthesizedExpression(ParenthesizedExpressionSyntax node)
		{
			CommonVisit(typeof(IVisitParenthesizedExpressionRule), node,
				(rule, visitInfo) => (rule as IVisitParenthesizedExpressionRule).VisitParenthesizedExpression(Model, visitInfo, node, Result),
				() => base.VisitParenthesizedExpression(node));
		}

		/// <summary>
		/// For (a, b) =&gt; a + b the base visit reaches the parameter list and each parameter
		/// through VisitParameterList and VisitParameter, and then the body.
		/// </summary>
		public override void VisitParenthesizedLambdaExpression(ParenthesizedLambdaExpressionSyntax node)
		{
			CommonVisit(typeof(IVisitParenthesizedLambdaExpressionRule), node,
				(rule, visitInfo) => (rule as IVisitParenthesizedLambdaExpressionRule).VisitParenthesizedLambdaExpression(Model, visitInfo, node, Result),
				() => base.VisitParenthesizedLambdaExpression(node));
		}

		/// <summary>
		/// A pointer type inside a method or operator declared unsafe is never reached because of
		/// the guards above. One in an unsafe block, or in a field of an unsafe type, is still
		/// visited.
		/// </summary>
		public override void VisitPointerType(PointerTypeSyntax node)
		{
			CommonVisit(typeof(IVisitPointerTypeRule), node,
				(rule, visitInfo) => (rule as IVisitPointerTypeRule).VisitPointerType(Model, visitInfo, node, Result),
				() => base.VisitPointerType(node));
		}

		public override void VisitPostfixUnaryExpression(PostfixUnaryExpressionSyntax node)
		{
			CommonVisit(typeof(IVisitPostfixUnaryExpressionRule), node,
				(rule, visitInfo) => (rule as IVisitPostfixUnaryExpressionRule).VisitPostfixUnaryExpression(Model, visitInfo, node, Result),
				() => base.VisitPostfixUnaryExpression(node));
		}

		public override void VisitPragmaChecksumDirectiveTrivia(PragmaChecksumDirectiveTriviaSyntax node)
		{
			CommonVisit(typeof(IVisitPragmaChecksumDirectiveTriviaRule), node,
				(rule, visitInfo) => (rule as IVisitPragmaChecksumDirectiveTriviaRule).VisitPragmaChecksumDirectiveTrivia(Model, visitInfo, node, Result),
				() => base.VisitPragmaChecksumDirectiveTrivia(node));
		}

		public override void VisitPragmaWarningDirectiveTrivia(PragmaWarningDirectiveTriviaSyntax node)
		{
			CommonVisit(typeof(IVisitPragmaWarningDirectiveTriviaRule), node,
				(rule, visitInfo) => (rule as IVisitPragmaWarningDirectiveTriviaRule).VisitPragmaWarningDirectiveTrivia(Model, visitInfo, node, Result),
				() => base.VisitPragmaWarningDirectiveTrivia(node));
		}

		/// <summary>
		/// Predefined types are keyword types such as int, string or void. For int? the walk meets
		/// VisitNullableType first and then this override for the int element type.
		/// </summary>
		public override void VisitPredefinedType(PredefinedTypeSyntax node)
		{
			CommonVisit(typeof(IVisitPredefinedTypeRule), node,
				(rule, visitInfo) => (rule as IVisitPredefinedTypeRule).VisitPredefinedType(Model, visitInfo, node, Result),
				() => base.VisitPredefinedType(node));
		}
	}
}

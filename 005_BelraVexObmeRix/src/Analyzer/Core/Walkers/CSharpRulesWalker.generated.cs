/*
 * Gives the rules walker a private, named entry point to the inherited CSharpSyntaxWalker
 * traversal, one wrapper per listed syntax node kind. Each wrapper passes its typed node unchanged
 * to the base class's Visit method, which descends into the node's children instead of running a
 * handler the walker itself defines for that kind. `base.` bypasses virtual dispatch, so calling a
 * wrapper from inside an override of the same Visit method continues the descent without
 * re-entering that override and recursing forever. The children are still visited through the
 * walker's own virtual Visit methods, so overrides for nested node kinds still run. The wrappers
 * keep no state and return nothing.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Diagnostics;
using System.Collections.Concurrent;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    public partial class CSharpRulesWalker : CSharpSyntaxWalker
    {
        #region Visit nodes
        /// <summary>
        /// The inherited walk visits the loop's declaration, initializers, condition, incrementors
        /// and body in source order, so checks on those parts run during this call, after whatever
        /// the caller did before it.
        /// </summary>
        private void BaseVisitForStatement(ForStatementSyntax node)
        {
            base.VisitForStatement(node);
        }
        /// <summary>
        /// A from clause heads a query; the default walk enters its optional explicit type, then
        /// the source expression after `in`.
        /// </summary>
        private void BaseVisitFromClause(FromClauseSyntax node)
        {
            base.VisitFromClause(node);
        }
        /// <summary>
        /// For `List&lt;int&gt;` the identifier is a token, not a node, so the walk reaches only
        /// the TypeArgumentList child and through it `int` as a PredefinedType.
        /// </summary>
        private void BaseVisitGenericName(GenericNameSyntax node)
        {
            base.VisitGenericName(node);
        }
        /// <summary>
        /// Top-level statements are each wrapped in a GlobalStatement, so this simply forwards to
        /// the wrapped statement.
        /// </summary>
        private void BaseVisitGlobalStatement(GlobalStatementSyntax node)
        {
            base.VisitGlobalStatement(node);
        }
        private void BaseVisitGotoStatement(GotoStatementSyntax node)
        {
            base.VisitGotoStatement(node);
        }
        private void BaseVisitGroupClause(GroupClauseSyntax node)
        {
            base.VisitGroupClause(node);
        }
        /// <summary>
        /// An IdentifierName has no child nodes, only its identifier token, so this visits nothing
        /// further unless the walker's depth includes tokens.
        /// </summary>
        private void BaseVisitIdentifierName(IdentifierNameSyntax node)
        {
            base.VisitIdentifierName(node);
        }
        /// <summary>
        /// Directive trivia such as #if is structured trivia; the base walker reaches it only when
        /// built with SyntaxWalkerDepth.StructuredTrivia, otherwise this node kind never gets
        /// visited.
        /// </summary>
        private void BaseVisitIfDirectiveTrivia(IfDirectiveTriviaSyntax node)
        {
            base.VisitIfDirectiveTrivia(node);
        }
        /// <summary>
        /// The walk covers the condition, the then-statement and the else clause if present, so an
        /// else-if chain arrives as IfStatement nodes nested under each ElseClause.
        /// </summary>
        private void BaseVisitIfStatement(IfStatementSyntax node)
        {
            base.VisitIfStatement(node);
        }
        private void BaseVisitImplicitArrayCreationExpression(ImplicitArrayCreationExpressionSyntax node)
        {
            base.VisitImplicitArrayCreationExpression(node);
        }
        private void BaseVisitImplicitElementAccess(ImplicitElementAccessSyntax node)
        {
            base.VisitImplicitElementAccess(node);
        }
        private void BaseVisitIncompleteMember(IncompleteMemberSyntax node)
        {
            base.VisitIncompleteMember(node);
        }
        private void BaseVisitIndexerDeclaration(IndexerDeclarationSyntax node)
        {
            base.VisitIndexerDeclaration(node);
        }
        private void BaseVisitIndexerMemberCref(IndexerMemberCrefSyntax node)
        {
            base.VisitIndexerMemberCref(node);
        }
        private void BaseVisitInitializerExpression(InitializerExpressionSyntax node)
        {
            base.VisitInitializerExpression(node);
        }
        private void BaseVisitInterfaceDeclaration(InterfaceDeclarationSyntax node)
        {
            base.VisitInterfaceDeclaration(node);
        }
        /// <summary>
        /// For $"a{x,5:F2}" the contents are an InterpolatedStringText for "a" and then an
        /// Interpolation for the braces, visited in that order.
        /// </summary>
        private void BaseVisitInterpolatedStringExpression(InterpolatedStringExpressionSyntax node)
        {
            base.VisitInterpolatedStringExpression(node);
        }
        private void BaseVisitInterpolatedStringText(InterpolatedStringTextSyntax node)
        {
            base.VisitInterpolatedStringText(node);
        }
        /// <summary>
        /// Continuing that example, the walk of the Interpolation reaches x, then the alignment
        /// clause `,5`, then the format clause `:F2`.
        /// </summary>
        private void BaseVisitInterpolation(InterpolationSyntax node)
        {
            base.VisitInterpolation(node);
        }
        private void BaseVisitInterpolationAlignmentClause(InterpolationAlignmentClauseSyntax node)
        {
            base.VisitInterpolationAlignmentClause(node);
        }
        private void BaseVisitInterpolationFormatClause(InterpolationFormatClauseSyntax node)
        {
            base.VisitInterpolationFormatClause(node);
        }
        /// <summary>
        /// The callee expression is visited before the argument list, so for a.B(c) the member
        /// access a.B is seen before c.
        /// </summary>
        private void BaseVisitInvocationExpression(InvocationExpressionSyntax node)
        {
            base.VisitInvocationExpression(node);
        }
        private void BaseVisitJoinClause(JoinClauseSyntax node)
        {
            base.VisitJoinClause(node);
        }
        private void BaseVisitJoinIntoClause(JoinIntoClauseSyntax node)
        {
            base.VisitJoinIntoClause(node);
        }
        private void BaseVisitLabeledStatement(LabeledStatementSyntax node)
        {
            base.VisitLabeledStatement(node);
        }
        private void BaseVisitLetClause(LetClauseSyntax node)
        {
            base.VisitLetClause(node);
        }
        private void BaseVisitLineDirectiveTrivia(LineDirectiveTriviaSyntax node)
        {
            base.VisitLineDirectiveTrivia(node);
        }
        private void BaseVisitLiteralExpression(LiteralExpressionSyntax node)
        {
            base.VisitLiteralExpression(node);
        }
        private void BaseVisitLocalDeclarationStatement(LocalDeclarationStatementSyntax node)
        {
            base.VisitLocalDeclarationStatement(node);
        }
        private void BaseVisitLockStatement(LockStatementSyntax node)
        {
            base.VisitLockStatement(node);
        }
        private void BaseVisitMakeRefExpression(MakeRefExpressionSyntax node)
        {
            base.VisitMakeRefExpression(node);
        }
        /// <summary>
        /// For a.B.C the outer access holds a.B as its expression and C as its name, so the walk
        /// reaches a, then B, then C.
        /// </summary>
        private void BaseVisitMemberAccessExpression(MemberAccessExpressionSyntax node)
        {
            base.VisitMemberAccessExpression(node);
        }
        private void BaseVisitMemberBindingExpression(MemberBindingExpressionSyntax node)
        {
            base.VisitMemberBindingExpression(node);
        }
        /// <summary>
        /// The walk reaches attributes, return type, type parameters, parameters and constraints,
        /// then whichever of a block body or expression body the method has.
        /// </summary>
        private void BaseVisitMethodDeclaration(MethodDeclarationSyntax node)
        {
            base.VisitMethodDeclaration(node);
        }
        private void BaseVisitNameColon(NameColonSyntax node)
        {
            base.VisitNameColon(node);
        }
        private void BaseVisitNameEquals(NameEqualsSyntax node)
        {
            base.VisitNameEquals(node);
        }
        private void BaseVisitNameMemberCref(NameMemberCrefSyntax node)
        {
            base.VisitNameMemberCref(node);
        }
        private void BaseVisitNamespaceDeclaration(NamespaceDeclarationSyntax node)
        {
            base.VisitNamespaceDeclaration(node);
        }
        private void BaseVisitNullableType(NullableTypeSyntax node)
        {
            base.VisitNullableType(node);
        }
        private void BaseVisitObjectCreationExpression(ObjectCreationExpressionSyntax node)
        {
            base.VisitObjectCreationExpression(node);
        }
        /// <summary>
        /// Stands for the empty size in `new int[]`; it has no child nodes, so the descent ends
        /// here.
        /// </summary>
        private void BaseVisitOmittedArraySizeExpression(OmittedArraySizeExpressionSyntax node)
        {
            base.VisitOmittedArraySizeExpression(node);
        }
        private void BaseVisitOmittedTypeArgument(OmittedTypeArgumentSyntax node)
        {
            base.VisitOmittedTypeArgument(node);
        }
        private void BaseVisitOperatorDeclaration(OperatorDeclarationSyntax node)
        {
            base.VisitOperatorDeclaration(node);
        }
        private void BaseVisitOperatorMemberCref(OperatorMemberCrefSyntax node)
        {
            base.VisitOperatorMemberCref(node);
        }
        private void BaseVisitOrderByClause(OrderByClauseSyntax node)
        {
            base.VisitOrderByClause(node);
        }
        private void BaseVisitOrdering(OrderingSyntax node)
        {
            base.VisitOrdering(node);
        }
        private void BaseVisitParameter(ParameterSyntax node)
        {
            base.VisitParameter(node);
        }
        /// <summary>
        /// Parameters are visited in declaration order through the walker's virtual VisitParameter,
        /// not through the wrapper above.
        /// </summary>
        private void BaseVisitParameterList(ParameterListSyntax node)
        {
            base.VisitParameterList(node);
        }
        private void BaseVisitParenthesizedExpression(ParenthesizedExpressionSyntax node)
        {
            base.VisitParenthesizedExpression(node);
        }
        private void BaseVisitParenthesizedLambdaExpression(ParenthesizedLambdaExpressionSyntax node)
        {
            base.VisitParenthesizedLambdaExpression(node);
        }
        private void BaseVisitPointerType(PointerTypeSyntax node)
        {
            base.VisitPointerType(node);
        }
        private void BaseVisitPostfixUnaryExpression(PostfixUnaryExpressionSyntax node)
        {
            base.VisitPostfixUnaryExpression(node);
        }
        private void BaseVisitPragmaChecksumDirectiveTrivia(PragmaChecksumDirectiveTriviaSyntax node)
        {
            base.VisitPragmaChecksumDirectiveTrivia(node);
        }
        private void BaseVisitPragmaWarningDirectiveTrivia(PragmaWarningDirectiveTriviaSyntax node)
        {
            base.VisitPragmaWarningDirectiveTrivia(node);
        }
        private void BaseVisitPredefinedType(PredefinedTypeSyntax node)
        {
            base.VisitPredefinedType(node);
        }
        private void BaseVisitPrefixUnaryExpression(PrefixUnaryExpressionSyntax node)
        {
            base.VisitPrefixUnaryExpression(node);
        }
        private void BaseVisitPropertyDeclaration(PropertyDeclarationSyntax node)
        {
            base.VisitPropertyDeclaration(node);
        }
        private void BaseVisitQualifiedCref(QualifiedCrefSyntax node)
        {
            base.VisitQualifiedCref(node);
        }
        private void BaseVisitQualifiedName(QualifiedNameSyntax node)
        {
            base.VisitQualifiedName(node);
        }
        /// <summary>
        /// A query body holds the clauses after the first from, then the select or group clause,
        /// then an optional `into` continuation that contains another QueryBody.
        /// </summary>
        private void BaseVisitQueryBody(QueryBodySyntax node)
        {
            base.VisitQueryBody(node);
        }
        private void BaseVisitQueryContinuation(QueryContinuationSyntax node)
        {
            base.VisitQueryContinuation(node);
        }
        /// <summary>
        /// For `from x in xs where x &gt; 0 select x` the walk goes through the FromClause, then
        /// the QueryBody's where clause, then its select clause.
        /// </summary>
        private void BaseVisitQueryExpression(QueryExpressionSyntax node)
        {
            base.VisitQueryExpression(node);
        }
        private void BaseVisitReferenceDirectiveTrivia(ReferenceDirectiveTriviaSyntax node)
        {
            base.VisitReferenceDirectiveTrivia(node);
        }
        private void BaseVisitRefTypeExpression(RefTypeExpressionSyntax node)
        {
            base.VisitRefTypeExpression(node);
        }
        private void BaseVisitRefValueExpression(RefValueExpressionSyntax node)
        {
            base.VisitRefValueExpression(node);
        }
        private void BaseVisitRegionDirectiveTrivia(RegionDirectiveTriviaSyntax node)
        {
            base.VisitRegionDirectiveTrivia(node);
        }
        private void BaseVisitReturnStatement(ReturnStatementSyntax node)
        {
            base.VisitReturnStatement(node);
        }
        private void BaseVisitSelectClause(SelectClauseSyntax node)
        {
            base.VisitSelectClause(node);
        }
        private void BaseVisitSimpleBaseType(SimpleBaseTypeSyntax node)
        {
            base.VisitSimpleBaseType(node);
        }
        private void BaseVisitSimpleLambdaExpression(SimpleLambdaExpressionSyntax node)
        {
            base.VisitSimpleLambdaExpression(node);
        }
        private void BaseVisitSizeOfExpression(SizeOfExpressionSyntax node)
        {
            base.VisitSizeOfExpression(node);
        }
        /// <summary>
        /// Skipped tokens come from parse errors and sit in trivia, so they too are reached only at
        /// structured-trivia depth.
        /// </summary>
        private void BaseVisitSkippedTokensTrivia(SkippedTokensTriviaSyntax node)
        {
            base.VisitSkippedTokensTrivia(node);
        }
        private void BaseVisitStackAllocArrayCreationExpression(StackAllocArrayCreationExpressionSyntax node)
        {
            base.VisitStackAllocArrayCreationExpression(node);
        }
        private void BaseVisitStructDeclaration(StructDeclarationSyntax node)
        {
            base.VisitStructDeclaration(node);
        }
        /// <summary>
        /// A section's labels are visited before its statements, so for `case 1: case 2: f();` both
        /// labels come before f().
        /// </summary>
        private void BaseVisitSwitchSection(SwitchSectionSyntax node)
        {
            base.VisitSwitchSection(node);
        }
        private void BaseVisitSwitchStatement(SwitchStatementSyntax node)
        {
            base.VisitSwitchStatement(node);
        }
        private void BaseVisitThisExpression(ThisExpressionSyntax node)
        {
            base.VisitThisExpression(node);
        }
        private void BaseVisitThrowStatement(ThrowStatementSyntax node)
        {
            base.VisitThrowStatement(node);
        }
        /// <summary>
        /// The try block is visited first, then each catch clause in order, then the finally clause
        /// if there is one.
        /// </summary>
        private void BaseVisitTryStatement(TryStatementSyntax node)
        {
            base.VisitTryStatement(node);
        }
        private void BaseVisitTypeArgumentList(TypeArgumentListSyntax node)
        {
            base.VisitTypeArgumentList(node);
        }
        private void BaseVisitTypeConstraint(TypeConstraintSyntax node)
        {
            base.VisitTypeConstraint(node);
        }
        private void BaseVisitTypeCref(TypeCrefSyntax node)
        {
            base.VisitTypeCref(node);
        }
        private void BaseVisitTypeOfExpression(TypeOfExpressionSyntax node)
        {
            base.VisitTypeOfExpression(node);
        }
        private void BaseVisitTypeParameter(TypeParameterSyntax node)
        {
            base.VisitTypeParameter(node);
        }
        private void BaseVisitTypeParameterConstraintClause(TypeParameterConstraintClauseSyntax node)
        {
            base.VisitTypeParameterConstraintClause(node);
        }
        private void BaseVisitTypeParameterList(TypeParameterListSyntax node)
        {
            base.VisitTypeParameterList(node);
        }
        private void BaseVisitUndefDirectiveTrivia(UndefDirectiveTriviaSyntax node)
        {
            base.VisitUndefDirectiveTrivia(node);
        }
        /// <summary>
        /// This is the import form at file or namespace level; the statement form is handled by the
        /// next wrapper.
        /// </summary>
        private void BaseVisitUsingDirective(UsingDirectiveSyntax node)
        {
            base.VisitUsingDirective(node);
        }
        private void BaseVisitUsingStatement(UsingStatementSyntax node)
        {
            base.VisitUsingStatement(node);
        }
        /// <summary>
        /// For `int a = 1, b;` the type is visited once, then one VariableDeclarator per name, each
        /// with its own initializer.
        /// </summary>
        private void BaseVisitVariableDeclaration(VariableDeclarationSyntax node)
        {
            base.VisitVariableDeclaration(node);
        }
        private void BaseVisitVariableDeclarator(VariableDeclaratorSyntax node)
        {
            base.VisitVariableDeclarator(node);
        }
        private void BaseVisitWarningDirectiveTrivia(WarningDirectiveTriviaSyntax node)
        {
            base.VisitWarningDirectiveTrivia(node);
        }
        private void BaseVisitWhereClause(WhereClauseSyntax node)
        {
            base.VisitWhereClause(node);
        }
        private void BaseVisitWhileStatement(WhileStatementSyntax node)
        {
            base.VisitWhileStatement(node);
        }
        /// <summary>
        /// XML nodes occur only inside documentation-comment structured trivia, so this and the
        /// following Xml wrappers run only at structured-trivia depth.
        /// </summary>
        private void BaseVisitXmlCDataSection(XmlCDataSectionSyntax node)
        {
            base.VisitXmlCDataSection(node);
        }
        private void BaseVisitXmlComment(XmlCommentSyntax node)
        {
            base.VisitXmlComment(node);
        }
        private void BaseVisitXmlCrefAttribute(XmlCrefAttributeSyntax node)
        {
            base.VisitXmlCrefAttribute(node);
        }
        private void BaseVisitXmlElement(XmlElementSyntax node)
        {
            base.VisitXmlElement(node);
        }
        private void BaseVisitXmlElementEndTag(XmlElementEndTagSyntax node)
        {
            base.VisitXmlElementEndTag(node);
        }
        private void BaseVisitXmlElementStartTag(XmlElementStartTagSyntax node)
        {
            base.VisitXmlElementStartTag(node);
        }
        private void BaseVisitXmlEmptyElement(XmlEmptyElementSyntax node)
        {
            base.VisitXmlEmptyElement(node);
        }
        private void BaseVisitXmlName(XmlNameSyntax node)
        {
            base.VisitXmlName(node);
        }
        private void BaseVisitXmlNameAttribute(XmlNameAttributeSyntax node)
        {
            base.VisitXmlNameAttribute(node);
        }
        private void BaseVisitXmlPrefix(XmlPrefixSyntax node)
        {
            base.VisitXmlPrefix(node);
        }
        private void BaseVisitXmlProcessingInstruction(XmlProcessingInstructionSyntax node)
        {
            base.VisitXmlProcessingInstruction(node);
        }
        private void BaseVisitXmlText(XmlTextSyntax node)
        {
            base.VisitXmlText(node);
        }
        private void BaseVisitXmlTextAttribute(XmlTextAttributeSyntax node)
        {
            base.VisitXmlTextAttribute(node);
        }
        /// <summary>
        /// Covers both `yield return x`, whose expression is visited, and `yield break`, which has
        /// no child expression.
        /// </summary>
        private void BaseVisitYieldStatement(YieldStatementSyntax node)
        {
            base.VisitYieldStatement(node);
        }
        #endregion
    }
}

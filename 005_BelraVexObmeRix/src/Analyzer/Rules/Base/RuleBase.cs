/*
 * Declares the interfaces a diagnostic rule implements to be called for specific Roslyn syntax
 * node kinds. Each IVisit…Rule has one method named after its node type. That method receives the
 * SemanticModelAdapter, the VisitInfo of the current walk, the typed node, and the AnalysisResults
 * that findings go into. A rule opts into more node kinds simply by implementing more interfaces,
 * and all of them extend IRuleBase, which identifies the rule.
 */
using System;
using Microsoft.CodeAnalysis.Text;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;

using BelraVex.ObmeRix.CommonTypes;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis;


namespace BelraVex.ObmeRix.Analyzer.Rules.Base
{
    /// <summary>
    /// This is called for each get, set, add or remove accessor, each of which is its own node.
    /// </summary>
    public interface IVisitAccessorDeclarationRule : IRuleBase
    {
        /// <summary>
        /// The global:: prefix keeps Roslyn type names from resolving to any same-named type in the
        /// analyzer's own namespaces.
        /// </summary>
        void VisitAccessorDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AccessorDeclarationSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This is the braces that enclose a property's or event's accessors.
    /// </summary>
    public interface IVisitAccessorListRule : IRuleBase
    {
        void VisitAccessorList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AccessorListSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This covers names such as global::System.String or alias::Type, where the :: operator is
    /// used.
    /// </summary>
    public interface IVisitAliasQualifiedNameRule : IRuleBase
    {
        void VisitAliasQualifiedName(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AliasQualifiedNameSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This matches only delegate (…) { … } syntax; lambdas are different node types.
    /// </summary>
    public interface IVisitAnonymousMethodExpressionRule : IRuleBase
    {
        void VisitAnonymousMethodExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AnonymousMethodExpressionSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This matches new { A = 1, B }; each member inside is visited through the declarator
    /// interface below.
    /// </summary>
    public interface IVisitAnonymousObjectCreationExpressionRule : IRuleBase
    {
        void VisitAnonymousObjectCreationExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AnonymousObjectCreationExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitAnonymousObjectMemberDeclaratorRule : IRuleBase
    {
        void VisitAnonymousObjectMemberDeclarator(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AnonymousObjectMemberDeclaratorSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This is the parenthesised argument list of a call or object creation; each entry, including
    /// named and ref or out arguments, is an ArgumentSyntax.
    /// </summary>
    public interface IVisitArgumentListRule : IRuleBase
    {
        void VisitArgumentList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ArgumentListSyntax node, AnalysisResults results);
    }

    public interface IVisitArgumentRule : IRuleBase
    {
        void VisitArgument(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ArgumentSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This matches new int[3] or new int[] { … }, whose size brackets are ArrayRankSpecifier
    /// nodes.
    /// </summary>
    public interface IVisitArrayCreationExpressionRule : IRuleBase
    {
        void VisitArrayCreationExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ArrayCreationExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitArrayRankSpecifierRule : IRuleBase
    {
        void VisitArrayRankSpecifier(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ArrayRankSpecifierSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This is a type written as int[] or int[,]; its brackets also come as rank specifiers.
    /// </summary>
    public interface IVisitArrayTypeRule : IRuleBase
    {
        void VisitArrayType(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ArrayTypeSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This is the =&gt; expression body of a method, property or other member.
    /// </summary>
    public interface IVisitArrowExpressionClauseRule : IRuleBase
    {
        void VisitArrowExpressionClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ArrowExpressionClauseSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This covers plain = and compound forms such as += and -=.
    /// </summary>
    public interface IVisitAssignmentExpressionRule : IRuleBase
    {
        void VisitAssignmentExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AssignmentExpressionSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This is the parenthesised argument list of an attribute such as [Obsolete("x", true)].
    /// </summary>
    public interface IVisitAttributeArgumentListRule : IRuleBase
    {
        void VisitAttributeArgumentList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AttributeArgumentListSyntax node, AnalysisResults results);
    }

    public interface IVisitAttributeArgumentRule : IRuleBase
    {
        void VisitAttributeArgument(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AttributeArgumentSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This is one bracket group, [A, B], which may hold several attributes.
    /// </summary>
    public interface IVisitAttributeListRule : IRuleBase
    {
        void VisitAttributeList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AttributeListSyntax node, AnalysisResults results);
    }

    public interface IVisitAttributeRule : IRuleBase
    {
        void VisitAttribute(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AttributeSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This is the prefix that names what an attribute applies to, such as assembly: or return:.
    /// </summary>
    public interface IVisitAttributeTargetSpecifierRule : IRuleBase
    {
        void VisitAttributeTargetSpecifier(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AttributeTargetSpecifierSyntax node, AnalysisResults results);
    }

    public interface IVisitAwaitExpressionRule : IRuleBase
    {
        void VisitAwaitExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AwaitExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitBadDirectiveTriviaRule : IRuleBase
    {
        /// <summary>
        /// This is a line starting with # that is not a recognised directive.
        /// </summary>
        void VisitBadDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BadDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitBaseExpressionRule : IRuleBase
    {
        /// <summary>
        /// This is the base keyword in expressions such as base.M().
        /// </summary>
        void VisitBaseExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BaseExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitBaseListRule : IRuleBase
    {
        void VisitBaseList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BaseListSyntax node, AnalysisResults results);
    }

    public interface IVisitBinaryExpressionRule : IRuleBase
    {
        void VisitBinaryExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BinaryExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitBlockRule : IRuleBase
    {
        void VisitBlock(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BlockSyntax node, AnalysisResults results);
    }

    public interface IVisitBracketedArgumentListRule : IRuleBase
    {
        void VisitBracketedArgumentList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BracketedArgumentListSyntax node, AnalysisResults results);
    }

    public interface IVisitBracketedParameterListRule : IRuleBase
    {
        void VisitBracketedParameterList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BracketedParameterListSyntax node, AnalysisResults results);
    }

    public interface IVisitBreakStatementRule : IRuleBase
    {
        void VisitBreakStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BreakStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitCaseSwitchLabelRule : IRuleBase
    {
        void VisitCaseSwitchLabel(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CaseSwitchLabelSyntax node, AnalysisResults results);
    }

    public interface IVisitCastExpressionRule : IRuleBase
    {
        void VisitCastExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CastExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitCatchClauseRule : IRuleBase
    {
        void VisitCatchClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CatchClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitCatchDeclarationRule : IRuleBase
    {
        void VisitCatchDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CatchDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitCatchFilterClauseRule : IRuleBase
    {
        void VisitCatchFilterClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CatchFilterClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitCheckedExpressionRule : IRuleBase
    {
        void VisitCheckedExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CheckedExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitCheckedStatementRule : IRuleBase
    {
        void VisitCheckedStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CheckedStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitClassDeclarationRule : IRuleBase
    {
        void VisitClassDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ClassDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitClassOrStructConstraintRule : IRuleBase
    {
        void VisitClassOrStructConstraint(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ClassOrStructConstraintSyntax node, AnalysisResults results);
    }

    public interface IVisitCompilationUnitRule : IRuleBase
    {
        void VisitCompilationUnit(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CompilationUnitSyntax node, AnalysisResults results);
    }

    public interface IVisitConditionalAccessExpressionRule : IRuleBase
    {
        void VisitConditionalAccessExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ConditionalAccessExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitConditionalExpressionRule : IRuleBase
    {
        void VisitConditionalExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ConditionalExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitConstructorConstraintRule : IRuleBase
    {
        void VisitConstructorConstraint(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ConstructorConstraintSyntax node, AnalysisResults results);
    }

    public interface IVisitConstructorDeclarationRule : IRuleBase
    {
        void VisitConstructorDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ConstructorDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitConstructorInitializerRule : IRuleBase
    {
        void VisitConstructorInitializer(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ConstructorInitializerSyntax node, AnalysisResults results);
    }

    public interface IVisitContinueStatementRule : IRuleBase
    {
        void VisitContinueStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ContinueStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitConversionOperatorDeclarationRule : IRuleBase
    {
        void VisitConversionOperatorDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ConversionOperatorDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitConversionOperatorMemberCrefRule : IRuleBase
    {
        void VisitConversionOperatorMemberCref(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ConversionOperatorMemberCrefSyntax node, AnalysisResults results);
    }

    public interface IVisitCrefBracketedParameterListRule : IRuleBase
    {
        void VisitCrefBracketedParameterList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CrefBracketedParameterListSyntax node, AnalysisResults results);
    }

    public interface IVisitCrefParameterRule : IRuleBase
    {
        void VisitCrefParameter(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CrefParameterSyntax node, AnalysisResults results);
    }

    public interface IVisitCrefParameterListRule : IRuleBase
    {
        void VisitCrefParameterList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.CrefParameterListSyntax node, AnalysisResults results);
    }

    public interface IVisitDefaultExpressionRule : IRuleBase
    {
        void VisitDefaultExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.DefaultExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitDefaultSwitchLabelRule : IRuleBase
    {
        void VisitDefaultSwitchLabel(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.DefaultSwitchLabelSyntax node, AnalysisResults results);
    }

    public interface IVisitDefineDirectiveTriviaRule : IRuleBase
    {
        void VisitDefineDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.DefineDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitDelegateDeclarationRule : IRuleBase
    {
        void VisitDelegateDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.DelegateDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitDestructorDeclarationRule : IRuleBase
    {
        void VisitDestructorDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.DestructorDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitDoStatementRule : IRuleBase
    {
        void VisitDoStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.DoStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitDocumentationCommentTriviaRule : IRuleBase
    {
        void VisitDocumentationCommentTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.DocumentationCommentTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitElementAccessExpressionRule : IRuleBase
    {
        void VisitElementAccessExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ElementAccessExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitElementBindingExpressionRule : IRuleBase
    {
        void VisitElementBindingExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ElementBindingExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitElifDirectiveTriviaRule : IRuleBase
    {
        void VisitElifDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ElifDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitElseClauseRule : IRuleBase
    {
        void VisitElseClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ElseClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitElseDirectiveTriviaRule : IRuleBase
    {
        void VisitElseDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ElseDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitEmptyStatementRule : IRuleBase
    {
        void VisitEmptyStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.EmptyStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitEndIfDirectiveTriviaRule : IRuleBase
    {
        void VisitEndIfDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.EndIfDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitEndRegionDirectiveTriviaRule : IRuleBase
    {
        void VisitEndRegionDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.EndRegionDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitEnumDeclarationRule : IRuleBase
    {
        void VisitEnumDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.EnumDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitEnumMemberDeclarationRule : IRuleBase
    {
        void VisitEnumMemberDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.EnumMemberDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitEqualsValueClauseRule : IRuleBase
    {
        void VisitEqualsValueClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.EqualsValueClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitErrorDirectiveTriviaRule : IRuleBase
    {
        void VisitErrorDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ErrorDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitEventDeclarationRule : IRuleBase
    {
        void VisitEventDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.EventDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitEventFieldDeclarationRule : IRuleBase
    {
        void VisitEventFieldDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.EventFieldDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitExplicitInterfaceSpecifierRule : IRuleBase
    {
        void VisitExplicitInterfaceSpecifier(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ExplicitInterfaceSpecifierSyntax node, AnalysisResults results);
    }

    public interface IVisitExpressionColonRule : IRuleBase
    {
        void VisitExpressionColon(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ExpressionColonSyntax node, AnalysisResults results);
    }

    public interface IVisitExpressionElementRule : IRuleBase
    {
        void VisitExpressionElement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ExpressionElementSyntax node, AnalysisResults results);
    }

    public interface IVisitExpressionStatementRule : IRuleBase
    {
        void VisitExpressionStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ExpressionStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitExtensionBlockDeclarationRule : IRuleBase
    {
        void VisitExtensionBlockDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ExtensionBlockDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitExtensionMemberCrefRule : IRuleBase
    {
        void VisitExtensionMemberCref(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ExtensionMemberCrefSyntax node, AnalysisResults results);
    }

    public interface IVisitExternAliasDirectiveRule : IRuleBase
    {
        void VisitExternAliasDirective(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ExternAliasDirectiveSyntax node, AnalysisResults results);
    }

    public interface IVisitFieldDeclarationRule : IRuleBase
    {
        void VisitFieldDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FieldDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitFieldExpressionRule : IRuleBase
    {
        void VisitFieldExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FieldExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitFileScopedNamespaceDeclarationRule : IRuleBase
    {
        void VisitFileScopedNamespaceDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FileScopedNamespaceDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitFinallyClauseRule : IRuleBase
    {
        void VisitFinallyClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FinallyClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitFixedStatementRule : IRuleBase
    {
        void VisitFixedStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FixedStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitForEachStatementRule : IRuleBase
    {
        void VisitForEachStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ForEachStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitForEachVariableStatementRule : IRuleBase
    {
        void VisitForEachVariableStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ForEachVariableStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitForStatementRule : IRuleBase
    {
        void VisitForStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ForStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitFromClauseRule : IRuleBase
    {
        void VisitFromClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FromClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitFunctionPointerCallingConventionRule : IRuleBase
    {
        void VisitFunctionPointerCallingConvention(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FunctionPointerCallingConventionSyntax node, AnalysisResults results);
    }

    public interface IVisitFunctionPointerParameterRule : IRuleBase
    {
        void VisitFunctionPointerParameter(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FunctionPointerParameterSyntax node, AnalysisResults results);
    }

    public interface IVisitFunctionPointerParameterListRule : IRuleBase
    {
        void VisitFunctionPointerParameterList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FunctionPointerParameterListSyntax node, AnalysisResults results);
    }

    public interface IVisitFunctionPointerTypeRule : IRuleBase
    {
        void VisitFunctionPointerType(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FunctionPointerTypeSyntax node, AnalysisResults results);
    }

    public interface IVisitFunctionPointerUnmanagedCallingConventionRule : IRuleBase
    {
        void VisitFunctionPointerUnmanagedCallingConvention(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FunctionPointerUnmanagedCallingConventionSyntax node, AnalysisResults results);
    }

    public interface IVisitFunctionPointerUnmanagedCallingConventionListRule : IRuleBase
    {
        void VisitFunctionPointerUnmanagedCallingConventionList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.FunctionPointerUnmanagedCallingConventionListSyntax node, AnalysisResults results);
    }

    public interface IVisitGenericNameRule : IRuleBase
    {
        void VisitGenericName(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.GenericNameSyntax node, AnalysisResults results);
    }

    public interface IVisitGlobalStatementRule : IRuleBase
    {
        void VisitGlobalStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.GlobalStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitGotoStatementRule : IRuleBase
    {
        void VisitGotoStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.GotoStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitGroupClauseRule : IRuleBase
    {
        void VisitGroupClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.GroupClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitIdentifierNameRule : IRuleBase
    {
        void VisitIdentifierName(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.IdentifierNameSyntax node, AnalysisResults results);
    }

    public interface IVisitIfDirectiveTriviaRule : IRuleBase
    {
        void VisitIfDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.IfDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitIfStatementRule : IRuleBase
    {
        void VisitIfStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.IfStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitIgnoredDirectiveTriviaRule : IRuleBase
    {
        void VisitIgnoredDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.IgnoredDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitImplicitArrayCreationExpressionRule : IRuleBase
    {
        void VisitImplicitArrayCreationExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ImplicitArrayCreationExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitImplicitElementAccessRule : IRuleBase
    {
        void VisitImplicitElementAccess(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ImplicitElementAccessSyntax node, AnalysisResults results);
    }

    public interface IVisitImplicitObjectCreationExpressionRule : IRuleBase
    {
        void VisitImplicitObjectCreationExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ImplicitObjectCreationExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitImplicitStackAllocArrayCreationExpressionRule : IRuleBase
    {
        void VisitImplicitStackAllocArrayCreationExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ImplicitStackAllocArrayCreationExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitIncompleteMemberRule : IRuleBase
    {
        void VisitIncompleteMember(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.IncompleteMemberSyntax node, AnalysisResults results);
    }

    public interface IVisitIndexerDeclarationRule : IRuleBase
    {
        void VisitIndexerDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.IndexerDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitIndexerMemberCrefRule : IRuleBase
    {
        void VisitIndexerMemberCref(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.IndexerMemberCrefSyntax node, AnalysisResults results);
    }

    public interface IVisitInitializerExpressionRule : IRuleBase
    {
        void VisitInitializerExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.InitializerExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitInterfaceDeclarationRule : IRuleBase
    {
        void VisitInterfaceDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.InterfaceDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitInterpolatedStringExpressionRule : IRuleBase
    {
        void VisitInterpolatedStringExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.InterpolatedStringExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitInterpolatedStringTextRule : IRuleBase
    {
        void VisitInterpolatedStringText(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.InterpolatedStringTextSyntax node, AnalysisResults results);
    }

    public interface IVisitInterpolationRule : IRuleBase
    {
        void VisitInterpolation(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.InterpolationSyntax node, AnalysisResults results);
    }

    public interface IVisitInterpolationAlignmentClauseRule : IRuleBase
    {
        void VisitInterpolationAlignmentClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.InterpolationAlignmentClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitInterpolationFormatClauseRule : IRuleBase
    {
        void VisitInterpolationFormatClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.InterpolationFormatClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitInvocationExpressionRule : IRuleBase
    {
        void VisitInvocationExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.InvocationExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitJoinClauseRule : IRuleBase
    {
        void VisitJoinClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.JoinClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitJoinIntoClauseRule : IRuleBase
    {
        void VisitJoinIntoClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.JoinIntoClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitLabeledStatementRule : IRuleBase
    {
        void VisitLabeledStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.LabeledStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitLetClauseRule : IRuleBase
    {
        void VisitLetClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.LetClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitLineDirectiveTriviaRule : IRuleBase
    {
        void VisitLineDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.LineDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitLiteralExpressionRule : IRuleBase
    {
        void VisitLiteralExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.LiteralExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitLocalDeclarationStatementRule : IRuleBase
    {
        void VisitLocalDeclarationStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.LocalDeclarationStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitLockStatementRule : IRuleBase
    {
        void VisitLockStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.LockStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitMakeRefExpressionRule : IRuleBase
    {
        void VisitMakeRefExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.MakeRefExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitMemberAccessExpressionRule : IRuleBase
    {
        void VisitMemberAccessExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.MemberAccessExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitMemberBindingExpressionRule : IRuleBase
    {
        void VisitMemberBindingExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.MemberBindingExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitMethodDeclarationRule : IRuleBase
    {
        void VisitMethodDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.MethodDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitNameColonRule : IRuleBase
    {
        void VisitNameColon(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.NameColonSyntax node, AnalysisResults results);
    }

    public interface IVisitNameEqualsRule : IRuleBase
    {
        void VisitNameEquals(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.NameEqualsSyntax node, AnalysisResults results);
    }

    public interface IVisitNameMemberCrefRule : IRuleBase
    {
        void VisitNameMemberCref(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.NameMemberCrefSyntax node, AnalysisResults results);
    }

    public interface IVisitNamespaceDeclarationRule : IRuleBase
    {
        void VisitNamespaceDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.NamespaceDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitNullableTypeRule : IRuleBase
    {
        void VisitNullableType(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.NullableTypeSyntax node, AnalysisResults results);
    }

    public interface IVisitObjectCreationExpressionRule : IRuleBase
    {
        void VisitObjectCreationExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ObjectCreationExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitOmittedArraySizeExpressionRule : IRuleBase
    {
        void VisitOmittedArraySizeExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.OmittedArraySizeExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitOmittedTypeArgumentRule : IRuleBase
    {
        void VisitOmittedTypeArgument(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.OmittedTypeArgumentSyntax node, AnalysisResults results);
    }

    public interface IVisitOperatorDeclarationRule : IRuleBase
    {
        void VisitOperatorDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.OperatorDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitOperatorMemberCrefRule : IRuleBase
    {
        void VisitOperatorMemberCref(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.OperatorMemberCrefSyntax node, AnalysisResults results);
    }

    public interface IVisitOrderByClauseRule : IRuleBase
    {
        void VisitOrderByClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.OrderByClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitOrderingRule : IRuleBase
    {
        void VisitOrdering(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.OrderingSyntax node, AnalysisResults results);
    }

    public interface IVisitParameterRule : IRuleBase
    {
        void VisitParameter(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ParameterSyntax node, AnalysisResults results);
    }

    public interface IVisitParameterListRule : IRuleBase
    {
        void VisitParameterList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ParameterListSyntax node, AnalysisResults results);
    }

    public interface IVisitParenthesizedExpressionRule : IRuleBase
    {
        void VisitParenthesizedExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ParenthesizedExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitParenthesizedLambdaExpressionRule : IRuleBase
    {
        void VisitParenthesizedLambdaExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ParenthesizedLambdaExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitPointerTypeRule : IRuleBase
    {
        void VisitPointerType(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PointerTypeSyntax node, AnalysisResults results);
    }

    public interface IVisitPostfixUnaryExpressionRule : IRuleBase
    {
        void VisitPostfixUnaryExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PostfixUnaryExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitPragmaChecksumDirectiveTriviaRule : IRuleBase
    {
        void VisitPragmaChecksumDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PragmaChecksumDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitPragmaWarningDirectiveTriviaRule : IRuleBase
    {
        void VisitPragmaWarningDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PragmaWarningDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitPredefinedTypeRule : IRuleBase
    {
        void VisitPredefinedType(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PredefinedTypeSyntax node, AnalysisResults results);
    }

    public interface IVisitPrefixUnaryExpressionRule : IRuleBase
    {
        void VisitPrefixUnaryExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PrefixUnaryExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitPrimaryConstructorBaseTypeRule : IRuleBase
    {
        void VisitPrimaryConstructorBaseType(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PrimaryConstructorBaseTypeSyntax node, AnalysisResults results);
    }

    public interface IVisitPropertyDeclarationRule : IRuleBase
    {
        void VisitPropertyDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PropertyDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitPropertyPatternClauseRule : IRuleBase
    {
        void VisitPropertyPatternClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PropertyPatternClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitQualifiedCrefRule : IRuleBase
    {
        void VisitQualifiedCref(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.QualifiedCrefSyntax node, AnalysisResults results);
    }

    public interface IVisitQualifiedNameRule : IRuleBase
    {
        void VisitQualifiedName(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.QualifiedNameSyntax node, AnalysisResults results);
    }

    public interface IVisitQueryBodyRule : IRuleBase
    {
        void VisitQueryBody(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.QueryBodySyntax node, AnalysisResults results);
    }

    public interface IVisitQueryContinuationRule : IRuleBase
    {
        void VisitQueryContinuation(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.QueryContinuationSyntax node, AnalysisResults results);
    }

    public interface IVisitQueryExpressionRule : IRuleBase
    {
        void VisitQueryExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.QueryExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitRangeExpressionRule : IRuleBase
    {
        void VisitRangeExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.RangeExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitRecordDeclarationRule : IRuleBase
    {
        void VisitRecordDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.RecordDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitRecursivePatternRule : IRuleBase
    {
        void VisitRecursivePattern(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.RecursivePatternSyntax node, AnalysisResults results);
    }

    public interface IVisitRefExpressionRule : IRuleBase
    {
        void VisitRefExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.RefExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitRefStructConstraintRule : IRuleBase
    {
        void VisitRefStructConstraint(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.RefStructConstraintSyntax node, AnalysisResults results);
    }

    public interface IVisitRefTypeRule : IRuleBase
    {
        void VisitRefType(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.RefTypeSyntax node, AnalysisResults results);
    }

    public interface IVisitRefTypeExpressionRule : IRuleBase
    {
        void VisitRefTypeExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.RefTypeExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitRefValueExpressionRule : IRuleBase
    {
        void VisitRefValueExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.RefValueExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitReferenceDirectiveTriviaRule : IRuleBase
    {
        void VisitReferenceDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ReferenceDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitRegionDirectiveTriviaRule : IRuleBase
    {
        void VisitRegionDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.RegionDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitRelationalPatternRule : IRuleBase
    {
        void VisitRelationalPattern(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.RelationalPatternSyntax node, AnalysisResults results);
    }

    public interface IVisitReturnStatementRule : IRuleBase
    {
        void VisitReturnStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ReturnStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitScopedTypeRule : IRuleBase
    {
        void VisitScopedType(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ScopedTypeSyntax node, AnalysisResults results);
    }

    public interface IVisitSelectClauseRule : IRuleBase
    {
        void VisitSelectClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SelectClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitShebangDirectiveTriviaRule : IRuleBase
    {
        void VisitShebangDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ShebangDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitSimpleBaseTypeRule : IRuleBase
    {
        void VisitSimpleBaseType(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SimpleBaseTypeSyntax node, AnalysisResults results);
    }

    public interface IVisitSimpleLambdaExpressionRule : IRuleBase
    {
        void VisitSimpleLambdaExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SimpleLambdaExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitSingleVariableDesignationRule : IRuleBase
    {
        void VisitSingleVariableDesignation(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SingleVariableDesignationSyntax node, AnalysisResults results);
    }

    public interface IVisitSizeOfExpressionRule : IRuleBase
    {
        void VisitSizeOfExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SizeOfExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitSkippedTokensTriviaRule : IRuleBase
    {
        void VisitSkippedTokensTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SkippedTokensTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitSlicePatternRule : IRuleBase
    {
        void VisitSlicePattern(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SlicePatternSyntax node, AnalysisResults results);
    }

    public interface IVisitSpreadElementRule : IRuleBase
    {
        void VisitSpreadElement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SpreadElementSyntax node, AnalysisResults results);
    }

    public interface IVisitStackAllocArrayCreationExpressionRule : IRuleBase
    {
        void VisitStackAllocArrayCreationExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.StackAllocArrayCreationExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitStructDeclarationRule : IRuleBase
    {
        void VisitStructDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.StructDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitSubpatternRule : IRuleBase
    {
        void VisitSubpattern(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SubpatternSyntax node, AnalysisResults results);
    }

    public interface IVisitSwitchExpressionRule : IRuleBase
    {
        void VisitSwitchExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SwitchExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitSwitchExpressionArmRule : IRuleBase
    {
        void VisitSwitchExpressionArm(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SwitchExpressionArmSyntax node, AnalysisResults results);
    }

    public interface IVisitSwitchSectionRule : IRuleBase
    {
        void VisitSwitchSection(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SwitchSectionSyntax node, AnalysisResults results);
    }

    public interface IVisitSwitchStatementRule : IRuleBase
    {
        void VisitSwitchStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SwitchStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitThisExpressionRule : IRuleBase
    {
        void VisitThisExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ThisExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitThrowExpressionRule : IRuleBase
    {
        void VisitThrowExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ThrowExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitThrowStatementRule : IRuleBase
    {
        void VisitThrowStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ThrowStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitTryStatementRule : IRuleBase
    {
        void VisitTryStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TryStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitTupleElementRule : IRuleBase
    {
        void VisitTupleElement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TupleElementSyntax node, AnalysisResults results);
    }

    public interface IVisitTupleExpressionRule : IRuleBase
    {
        void VisitTupleExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TupleExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitTupleTypeRule : IRuleBase
    {
        void VisitTupleType(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TupleTypeSyntax node, AnalysisResults results);
    }

    public interface IVisitTypeArgumentListRule : IRuleBase
    {
        void VisitTypeArgumentList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TypeArgumentListSyntax node, AnalysisResults results);
    }

    public interface IVisitTypeConstraintRule : IRuleBase
    {
        void VisitTypeConstraint(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TypeConstraintSyntax node, AnalysisResults results);
    }

    public interface IVisitTypeCrefRule : IRuleBase
    {
        void VisitTypeCref(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TypeCrefSyntax node, AnalysisResults results);
    }

    public interface IVisitTypeOfExpressionRule : IRuleBase
    {
        void VisitTypeOfExpression(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TypeOfExpressionSyntax node, AnalysisResults results);
    }

    public interface IVisitTypeParameterRule : IRuleBase
    {
        void VisitTypeParameter(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TypeParameterSyntax node, AnalysisResults results);
    }

    public interface IVisitTypeParameterConstraintClauseRule : IRuleBase
    {
        void VisitTypeParameterConstraintClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TypeParameterConstraintClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitTypeParameterListRule : IRuleBase
    {
        void VisitTypeParameterList(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TypeParameterListSyntax node, AnalysisResults results);
    }

    public interface IVisitTypePatternRule : IRuleBase
    {
        void VisitTypePattern(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TypePatternSyntax node, AnalysisResults results);
    }

    public interface IVisitUnaryPatternRule : IRuleBase
    {
        void VisitUnaryPattern(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.UnaryPatternSyntax node, AnalysisResults results);
    }

    public interface IVisitUndefDirectiveTriviaRule : IRuleBase
    {
        void VisitUndefDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.UndefDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitUnionDeclarationRule : IRuleBase
    {
        void VisitUnionDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.UnionDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitUnsafeStatementRule : IRuleBase
    {
        void VisitUnsafeStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.UnsafeStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitUsingDirectiveRule : IRuleBase
    {
        void VisitUsingDirective(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.UsingDirectiveSyntax node, AnalysisResults results);
    }

    public interface IVisitUsingStatementRule : IRuleBase
    {
        void VisitUsingStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.UsingStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitVarPatternRule : IRuleBase
    {
        void VisitVarPattern(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.VarPatternSyntax node, AnalysisResults results);
    }

    public interface IVisitVariableDeclarationRule : IRuleBase
    {
        void VisitVariableDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.VariableDeclarationSyntax node, AnalysisResults results);
    }

    public interface IVisitVariableDeclaratorRule : IRuleBase
    {
        void VisitVariableDeclarator(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.VariableDeclaratorSyntax node, AnalysisResults results);
    }

    public interface IVisitWarningDirectiveTriviaRule : IRuleBase
    {
        void VisitWarningDirectiveTrivia(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.WarningDirectiveTriviaSyntax node, AnalysisResults results);
    }

    public interface IVisitWhereClauseRule : IRuleBase
    {
        void VisitWhereClause(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.WhereClauseSyntax node, AnalysisResults results);
    }

    public interface IVisitWhileStatementRule : IRuleBase
    {
        void VisitWhileStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.WhileStatementSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlCDataSectionRule : IRuleBase
    {
        void VisitXmlCDataSection(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlCDataSectionSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlCommentRule : IRuleBase
    {
        void VisitXmlComment(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlCommentSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlCrefAttributeRule : IRuleBase
    {
        void VisitXmlCrefAttribute(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlCrefAttributeSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlElementRule : IRuleBase
    {
        void VisitXmlElement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlElementSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlElementEndTagRule : IRuleBase
    {
        void VisitXmlElementEndTag(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlElementEndTagSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlElementStartTagRule : IRuleBase
    {
        void VisitXmlElementStartTag(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlElementStartTagSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlEmptyElementRule : IRuleBase
    {
        void VisitXmlEmptyElement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlEmptyElementSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlNameRule : IRuleBase
    {
        void VisitXmlName(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlNameSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlNameAttributeRule : IRuleBase
    {
        void VisitXmlNameAttribute(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlNameAttributeSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlPrefixRule : IRuleBase
    {
        void VisitXmlPrefix(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlPrefixSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlProcessingInstructionRule : IRuleBase
    {
        void VisitXmlProcessingInstruction(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlProcessingInstructionSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlTextRule : IRuleBase
    {
        void VisitXmlText(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlTextSyntax node, AnalysisResults results);
    }

    public interface IVisitXmlTextAttributeRule : IRuleBase
    {
        void VisitXmlTextAttribute(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.XmlTextAttributeSyntax node, AnalysisResults results);
    }

    public interface IVisitYieldStatementRule : IRuleBase
    {
        void VisitYieldStatement(SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.YieldStatementSyntax node, AnalysisResults results);
    }

    /// <summary>
    /// This is called for every node, before the interface for the node's own kind.
    /// </summary>
    public interface IVisitRule : IRuleBase
    {
        void Visit(SemanticModelAdapter model, VisitInfo visitInfo, SyntaxNode node, AnalysisResults results);
    }

    public interface IDefaultVisitRule : IRuleBase
    {
        /// <summary>
        /// This takes any SyntaxNode, so a rule can handle node kinds that have no dedicated
        /// interface.
        /// </summary>
        void DefaultVisit(SemanticModelAdapter model, VisitInfo visitInfo, SyntaxNode node, AnalysisResults results);
    }

    /// <summary>
    /// This does not extend IRuleBase, so a rule implements it separately to report whether it is
    /// switched off.
    /// </summary>
    public interface IDisableableRule
    {
        bool Disable { get; }
    }

    /// <summary>
    /// Every visit interface extends this, so any rule can report its error code, level and
    /// analyzer type.
    /// </summary>
    public interface IRuleBase
    {
        String ErrorCode { get; }

        UInt32 Level { get; }

        AnalyzerType AnalyzerType { get; }
    }
}

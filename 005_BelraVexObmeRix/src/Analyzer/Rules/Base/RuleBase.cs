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

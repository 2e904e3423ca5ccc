using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace BelraVex.ObmeRix.Analyzer.Core.Utils
{
    public static class SyntaxNodeExtensions
    {
        /// <summary>The 1-based line the node starts on, leading trivia left out.</summary>
        public static int GetLineNumber(this SyntaxNode node) => node.GetLocation().GetLineSpan().StartLinePosition.Line + 1;

        public static int GetLineNumber(this SyntaxToken token) => token.GetLocation().GetLineSpan().StartLinePosition.Line + 1;

        public static int GetLineNumber(this SyntaxTrivia trivia) => trivia.GetLocation().GetLineSpan().StartLinePosition.Line + 1;

        public static SyntaxNode SkipParenthesize(this SyntaxNode node)
        {
            while (node is ParenthesizedExpressionSyntax parenthesized)
                node = parenthesized.Expression;
            return node;
        }

        /// <summary>The first ancestor that is not a parenthesized expression.</summary>
        public static SyntaxNode ParentSkippingParenthesized(this SyntaxNode node)
        {
            var parent = node.Parent;
            while (parent is ParenthesizedExpressionSyntax)
                parent = parent.Parent;
            return parent;
        }

        /// <summary>The first ancestor that is not a block.</summary>
        public static SyntaxNode ParentSkippingBlock(this SyntaxNode node)
        {
            var parent = node.Parent;
            while (parent is BlockSyntax)
                parent = parent.Parent;
            return parent;
        }

        /// <summary>++x or --x.</summary>
        public static bool IsPrefixOperation(this SyntaxNode node) =>
            node.IsKind(SyntaxKind.PreIncrementExpression) || node.IsKind(SyntaxKind.PreDecrementExpression);

        /// <summary>x++ or x--.</summary>
        public static bool IsPostfixOperation(this SyntaxNode node) =>
            node.IsKind(SyntaxKind.PostIncrementExpression) || node.IsKind(SyntaxKind.PostDecrementExpression);

        public static bool IsKindEqual(this SyntaxNode node, params SyntaxKind[] kinds) => kinds.Any(kind => node.IsKind(kind));

        /// <summary>A node without child nodes, such as an empty statement or default:.</summary>
        public static bool IsTerminal(this SyntaxNode node) => !node.ChildNodes().Any();

        /// <summary>True if the then-branch of the if ends in return or throw.</summary>
        public static bool AlwaysReturn(this IfStatementSyntax node)
        {
            StatementSyntax statement = node.Statement;
            while (statement is BlockSyntax block)
            {
                if (block.Statements.Count == 0)
                    return false;
                statement = block.Statements.Last();
            }
            return statement is ReturnStatementSyntax || statement is ThrowStatementSyntax;
        }

        public static List<AttributeSyntax> GetAllAttributes(this BaseMethodDeclarationSyntax node) =>
            node.AttributeLists.SelectMany(list => list.Attributes).ToList();

        /// <summary>IsSubclassOf for the type of the expression (the receiver's type for a call).</summary>
        public static bool IsSubclassOf(this SyntaxNode node, SemanticModelAdapter model, string namespaceName, string className,
            Func<string, string, bool> compare = null)
        {
            var type = model.GetTypeSymbol(node);
            return type != null && type.IsSubclassOf(model, namespaceName, className, compare);
        }
    }
}

/*
 * Flags a simple assignment written as "x =- y", where a minus stuck to "=" and followed by a
 * space or tab reads like a mistyped "-=" compound assignment.
 */
namespace BelraVex.ObmeRix.Analyzer.Rules
{
    using System;
    using BelraVex.ObmeRix.Analyzer.Core;
    using BelraVex.ObmeRix.Analyzer.Core.Utils;
    using BelraVex.ObmeRix.Analyzer.Rules.Base;
    using BelraVex.ObmeRix.CommonTypes;
    using Microsoft.CodeAnalysis.CSharp.Syntax;
    using Microsoft.CodeAnalysis.CSharp;

    using BelraVex.ObmeRix.Analyzer.Core.Walkers;

    public class V3036CSharpRule : IVisitAssignmentExpressionRule
    {
        public const string errorCode = "V3036";
        private const uint defaultLevel = 2u;
        public AnalyzerType AnalyzerType => AnalyzerType.General;
        public string ErrorCode => errorCode;
        public uint Level => defaultLevel;

        public void VisitAssignmentExpression(SemanticModelAdapter model, VisitInfo visitInfo, AssignmentExpressionSyntax node, AnalysisResults results)
        {
            // A pre-decrement on the right is skipped before the text check.
            if (node.Kind() != SyntaxKind.SimpleAssignmentExpression || node.Right.Kind() == SyntaxKind.PreDecrementExpression)
                return;

            // The whitespace after "-" is required, so "x =-1" and "x =-y" pass, while "x =- 1" is
            // reported.
            if (node.OperatorToken.TrailingTrivia.Count == 0 &&
                (node.Right.ToFullString().StartsWith("- ") ||
                 node.Right.ToFullString().StartsWith("-\t")))
            {
                var right = node.Right as PrefixUnaryExpressionSyntax;

                // "x =- x" is left alone as an in-place sign change, when CompareExpressions finds
                // that the operand matches the left side.
                if (right != null && SyntaxNodeUtils.CompareExpressions(model, node.Left, right.Operand, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
                    return;

                results.AppendError(this, node, AnalyzerResources.V3036Message,
                    string.Format(AnalyzerResources.V3036VerboseMessage, node));
            }
        }
    }
}

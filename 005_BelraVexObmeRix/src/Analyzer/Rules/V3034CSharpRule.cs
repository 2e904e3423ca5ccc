/*
 * Flags a simple assignment written as "x =!y", where the "!" follows "=" with no whitespace and
 * so reads like a mistyped "!=" comparison.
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

    public class V3034CSharpRule : IVisitAssignmentExpressionRule
    {
        public const string errorCode = "V3034";
        private const uint defaultLevel = 2u;
        public AnalyzerType AnalyzerType => AnalyzerType.General;
        public string ErrorCode => errorCode;
        public uint Level => defaultLevel;

        public void VisitAssignmentExpression(SemanticModelAdapter model, VisitInfo visitInfo, AssignmentExpressionSyntax node, AnalysisResults results)
        {
            if (node.Kind() != SyntaxKind.SimpleAssignmentExpression)
                return;

            // Whitespace or a line break after "=" becomes trailing trivia of the operator token.
            // A zero count therefore means the right operand's full text, leading trivia included,
            // begins right at "=".
            if (node.OperatorToken.TrailingTrivia.Count == 0 &&
                node.Right.ToFullString().StartsWith("!"))
            {
                var right = node.Right as PrefixUnaryExpressionSyntax;

                // "x =!x" is taken as a deliberate flip of a value and not reported, when
                // CompareExpressions finds that the negated operand matches the left side.
                if (right != null && SyntaxNodeUtils.CompareExpressions(model, node.Left, right.Operand, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
                    return;

                results.AppendError(this, node, AnalyzerResources.V3034Message,
                    string.Format(AnalyzerResources.V3034VerboseMessage, node));
            }
        }
    }
}

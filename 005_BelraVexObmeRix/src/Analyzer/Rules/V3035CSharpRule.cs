/*
 * Flags a simple assignment written as "x =+y", where a "+" directly after "=" reads like a
 * mistyped "+=" compound assignment.
 */
namespace BelraVex.ObmeRix.Analyzer.Rules
{
    using System;
    using BelraVex.ObmeRix.Analyzer.Core;
    using BelraVex.ObmeRix.Analyzer.Rules.Base;
    using BelraVex.ObmeRix.CommonTypes;
    using Microsoft.CodeAnalysis.CSharp.Syntax;
    using Microsoft.CodeAnalysis.CSharp;

    using BelraVex.ObmeRix.Analyzer.Core.Walkers;

    public class V3035CSharpRule : IVisitAssignmentExpressionRule
    {
        public const string errorCode = "V3035";
        private const uint defaultLevel = 2u;
        public AnalyzerType AnalyzerType => AnalyzerType.General;
        public string ErrorCode => errorCode;
        public uint Level => defaultLevel;

        public void VisitAssignmentExpression(SemanticModelAdapter model, VisitInfo visitInfo, AssignmentExpressionSyntax node, AnalysisResults results)
        {
            // "x =++y" also starts with "+", so a pre-increment on the right is skipped before the
            // text check below.
            if (node.Kind() != SyntaxKind.SimpleAssignmentExpression || node.Right.Kind() == SyntaxKind.PreIncrementExpression)
                return;

            // No trailing trivia on "=" means the "+" sits right after it, as in "a =+b"; "a = +b"
            // is not reported.
            if (node.OperatorToken.TrailingTrivia.Count == 0 &&
                node.Right.ToFullString().StartsWith("+"))
            {
                results.AppendError(this, node, AnalyzerResources.V3035Message,
                    string.Format(AnalyzerResources.V3035VerboseMessage, node));
            }
        }
    }
}

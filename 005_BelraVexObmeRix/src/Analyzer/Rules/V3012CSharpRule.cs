/*
 * Reports conditional expressions whose true and false branches compare as the same, so the result
 * does not depend on the condition. ApplyRuleV3012 compares the two branches with
 * CompareExpressions under a fixed set of options. It then exempts identical numeric zero
 * literals, and the visitor puts the WhenTrue text into the verbose message.
 */
using System;
using BelraVex.ObmeRix.CommonTypes;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Rules.Base;

using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Core.Utils;



namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3012CSharpRule : IVisitConditionalExpressionRule
    {
        public AnalyzerType AnalyzerType { get { return AnalyzerType.General; } }

        public const string errorCode = "V3012";
        const uint defaultLevel = 1;

        public string ErrorCode { get { return errorCode; } }

        public uint Level { get { return defaultLevel; } }

        public void VisitConditionalExpression(SemanticModelAdapter model, VisitInfo visitInfo, ConditionalExpressionSyntax node, AnalysisResults results)
        {
            if (ApplyRuleV3012(model, node))
            {
                results.AppendError(this, node, AnalyzerResources.V3012Message, string.Format(AnalyzerResources.V3012VerboseMessage, node.WhenTrue));
            }
        }

        private bool ApplyRuleV3012(SemanticModelAdapter model, ConditionalExpressionSyntax node)
        {
            // These flags are combined into one option value and passed to CompareExpressions for
            // the branch comparison.
            var compareOptions = SyntaxNodeUtils.NodesComparrisonOptions.CompareByExpressionValue | SyntaxNodeUtils.NodesComparrisonOptions.CompareLiteralByValue |
                SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueRest | SyntaxNodeUtils.NodesComparrisonOptions.CompareStructPrefixOperation |
                SyntaxNodeUtils.NodesComparrisonOptions.CompareStructPostfixOperation | SyntaxNodeUtils.NodesComparrisonOptions.CompareStructCast |
                SyntaxNodeUtils.NodesComparrisonOptions.CompareStructAssignment | SyntaxNodeUtils.NodesComparrisonOptions.IgnoreVolatile;

            if (!SyntaxNodeUtils.CompareExpressions(model, node.WhenTrue, node.WhenFalse, compareOptions))
                return false;

            // Only syntactically identical numeric literals reach the zero check. Other equal
            // branches are reported at once.
            if (SyntaxFactory.AreEquivalent(node.WhenTrue, node.WhenFalse) && node.WhenTrue.Kind() == SyntaxKind.NumericLiteralExpression)
            {
                var constantValue = model.GetConstantValue(node.WhenTrue).Value;
                // The boxed constant must equal an int 0 or a double 0.0, so c ? 0 : 0 and c ? 0.0
                // : 0.0 pass silently. A float 0f or long 0L matches neither and is still
                // reported.
                if (constantValue != null && (constantValue.Equals(0) || constantValue.Equals(0.0)))
                    return false;
            }

            return true;
        }
    }
}

/*
 * Reports a && or || chain where one operand compares an expression with == against a constant and
 * another compares the same expression with != against a different constant, as in x == 1 || x !=
 * 2. VisitBinaryExpression passes each binary node to ApplyRuleV3023, which splits the chain into
 * operands and tries every pair with IsExcessExprs. TryGetExprAndConstVal splits each comparison
 * into its variable side and its constant side, and the sides are then compared by value.
 */
using System.Collections.Generic;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;


namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3023CSharpRule : IVisitBinaryExpressionRule
    {
		#region Внутренние поля, свойства.
        /// <summary>
        /// Returned by Level; nothing in this class changes it, so every instance reports level 1.
        /// </summary>
        private uint level = 1;
		public const string errorCode = "V3023";
		private const uint defaultLevel = 1;
		
		public AnalyzerType AnalyzerType
		{
			get
			{
				return AnalyzerType.General;
			}
		}
		
		public string ErrorCode
		{
			get
			{
				return errorCode;
			}
		}
		
		public uint Level
		{
			get
			{
				return level;
			}
		}
		#endregion
		
        #region IVisitOperatorsRule

        /// <summary>
        /// One error is appended per offending node, and the verbose message embeds the node's
        /// source text.
        /// </summary>
        public void VisitBinaryExpression(SemanticModelAdapter model, VisitInfo visitInfo, BinaryExpressionSyntax node, AnalysisResults results)
        {
            if (ApplyRuleV3023(model, node))
            {
                results.AppendError(this, node, AnalyzerResources.V3023Message,
                    string.Format(AnalyzerResources.V3023VerboseMessage, node));
            }
        }

        #endregion

        #region Вспомогательные методы.

        private bool ApplyRuleV3023(SemanticModelAdapter model, BinaryExpressionSyntax node)
        {
            // Only && and || are checked, so a lone comparison such as x != 2 is never reported.
            if (node.Kind() != SyntaxKind.LogicalAndExpression && node.Kind() != SyntaxKind.LogicalOrExpression)
            {
                return false;
            }

            var exprs = new List<ExpressionSyntax>();
            var ops = new List<ExpressionSyntax>();

            // The helper fills exprs with the operands split from the node; only exprs is read
            // afterwards.
            SyntaxNodeUtils.ParseBooleanBinaryExpression(model, exprs, ops, node, node.OperatorToken);
            // Every unordered pair is tried once, so three operands give three checks. The first
            // match reports the node.
            for (var i = 0; i < exprs.Count - 1; i++)
                for (var j = i + 1; j < exprs.Count; j++)
                    if (IsExcessExprs(model, exprs[i], exprs[j])) return true;

            return false;
        }

        private bool IsExcessExprs(SemanticModelAdapter model, ExpressionSyntax firstExpr, ExpressionSyntax secondExpr)
        {
            var bfExpr = firstExpr as BinaryExpressionSyntax;
            var bsExpr = secondExpr as BinaryExpressionSyntax;
            // Operands that are not binary expressions, such as method calls or negations, cannot
            // form a pair.
            if (bfExpr == null || bsExpr == null) return false;

            // Only an == paired with a != qualifies, in either order. Two == or two != operands
            // are never reported.
            if (firstExpr.Kind() == SyntaxKind.EqualsExpression &&
                secondExpr.Kind() == SyntaxKind.NotEqualsExpression ||
                firstExpr.Kind() == SyntaxKind.NotEqualsExpression &&
                secondExpr.Kind() == SyntaxKind.EqualsExpression)
            {
                ExpressionSyntax fExpr, sExpr, fConstVal, sConstVal;
                // Both comparisons need exactly one constant side; otherwise there is nothing to
                // match.
                if (!TryGetExprAndConstVal(model, bfExpr, out fExpr, out fConstVal) ||
                    !TryGetExprAndConstVal(model, bsExpr, out sExpr, out sConstVal)) return false;

                if (!SyntaxNodeUtils.CompareExpressions(model, fExpr, sExpr,
                    SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
                    return false;

                // A call on the variable side counts only when IsReentrantMethod returns true. A
                // false or null result drops the pair, because two calls may yield different
                // values.
                if (fExpr is InvocationExpressionSyntax &&
                    SyntaxNodeUtils.IsReentrantMethod(model, fExpr as InvocationExpressionSyntax) != true)
                    return false;

                // Pairs that test against null are skipped.
                if (fConstVal.Kind() == SyntaxKind.NullLiteralExpression ||
                    sConstVal.Kind() == SyntaxKind.NullLiteralExpression)
                    return false;

                // Reported only when the constants differ, as in x == 1 || x != 2. With equal
                // constants, as in x == 1 || x != 1, nothing is reported.
                if (!SyntaxNodeUtils.CompareExpressions(model, fConstVal, sConstVal,
                    SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
                    return true;

                return false;
            }

            return false;
        }

        /// <summary>
        /// Both outputs stay null unless exactly one side has a compile-time constant. For 5 == y,
        /// constVal is 5 and expr is y.
        /// </summary>
        private bool TryGetExprAndConstVal(SemanticModelAdapter model, BinaryExpressionSyntax binExpr, out ExpressionSyntax expr, out ExpressionSyntax constVal)
        {
            expr = null;
            constVal = null;

            var lExpr = binExpr.Left.SkipParenthesize();
            var rExpr = binExpr.Right.SkipParenthesize();

            var leftConstVal = model.GetConstantValue(lExpr);
            var rightConstVal = model.GetConstantValue(rExpr);

            var leftIsConst = leftConstVal.HasValue;
            var rightIsConst = rightConstVal.HasValue;

            if (leftIsConst && !rightIsConst)
            {
                constVal = lExpr;
                expr = rExpr;
            }
            else if (!leftIsConst && rightIsConst)
            {
                constVal = rExpr;
                expr = lExpr;
            }

            // Both sides constant or both non-constant leave the outputs null, so false is
            // returned.
            return constVal != null && expr != null;
        }

        #endregion
    }
}

/*
 * Reports an `||` expression where one operand is an `&&` whose left or right side is the exact
 * opposite of another operand in the same chain, as in `a || (!a && b)`. VisitBinaryExpression
 * hands each binary node to ApplyRuleV3031, which fills `operands` from the chain through
 * SyntaxNodeUtils.ParseBooleanBinaryExpression and skips the node if any call inside it may change
 * state. It then tests operand pairs through IsLogicalAndContainsAntiExpr, IsExprPartOfBinExpr and
 * IsAntiExpressions, down to the operator table in IsAbsoluteAntiOperations. The first matching
 * pair is reported with both nodes.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
	public class V3031CSharpRule : IVisitBinaryExpressionRule
	{
		public const string errorCode = "V3031";
		const uint defaultLevel = 3;

		uint level = defaultLevel;

		public AnalyzerType AnalyzerType => AnalyzerType.General;

		public string ErrorCode => errorCode;

		public uint Level => level;

		public void VisitBinaryExpression(SemanticModelAdapter model, VisitInfo visitInfo, BinaryExpressionSyntax node, AnalysisResults results)
		{
			KeyValuePair<SyntaxNode, SyntaxNode> errNodes;
			// On a match, both operands of the pair are attached to the error and formatted into
			// the verbose message.
			if (ApplyRuleV3031(model, node, out errNodes))
			{
				results.AppendError(this, new List<SyntaxNode>() { errNodes.Key, errNodes.Value }, AnalyzerResources.V3031Message, string.Format(AnalyzerResources.V3031VerboseMessage, errNodes.Key, errNodes.Value));
			}
		}

		bool ApplyRuleV3031(SemanticModelAdapter model, BinaryExpressionSyntax node, out KeyValuePair<SyntaxNode, SyntaxNode> errNodes)
		{
			errNodes = new KeyValuePair<SyntaxNode, SyntaxNode>();
			// Only `||` nodes start a check; `&&` nodes are examined only as operands of one.
			if (!node.IsKind(SyntaxKind.LogicalOrExpression))
				return false;

			List<ExpressionSyntax> operands = new List<ExpressionSyntax>();
			List<ExpressionSyntax> leftToRightOrder = new List<ExpressionSyntax>();
			SyntaxNodeUtils.ParseBooleanBinaryExpression(model, operands, leftToRightOrder, node, node.OperatorToken);

			// A call that may return a different value each time would make `f(x)` and `!f(x)`
			// independent, so one such call anywhere under the node cancels the whole check.
			if (node.DescendantNodes().OfType<InvocationExpressionSyntax>().Any(p => IsModifyingMethod(model, p)))
				return false;

			// Each pair is tested in both directions because either operand may be the `&&`; the
			// method returns on the first hit, so one `||` node yields at most one error.
			for (int i = 0; i < operands.Count - 1; i++)
			{
				for (int j = i + 1; j < operands.Count; j++)
				{
					if ((operands[i] is BinaryExpressionSyntax && IsLogicalAndContainsAntiExpr(model, operands[j], operands[i] as BinaryExpressionSyntax)) ||
						(operands[j] is BinaryExpressionSyntax && IsLogicalAndContainsAntiExpr(model, operands[i], operands[j] as BinaryExpressionSyntax)))
					{
						errNodes = new KeyValuePair<SyntaxNode, SyntaxNode>(operands[i], operands[j]);
						return true;
					}
				}
			}
			return false;
		}

		bool IsLogicalAndContainsAntiExpr(SemanticModelAdapter model, ExpressionSyntax expr, BinaryExpressionSyntax binExpr)
		{
			if (!binExpr.IsKind(SyntaxKind.LogicalAndExpression))
				return false;

			// When `expr` is binary, it matches if it is the opposite of a side of `binExpr`, as
			// in `x == 1 || (x != 1 && y)`. It also matches if `binExpr` as a whole is the
			// opposite of a side of `expr`, but only when `expr` is itself an `&&`.
			BinaryExpressionSyntax secondBinExpr = expr as BinaryExpressionSyntax;
			if (secondBinExpr != null)
				return IsExprPartOfBinExpr(model, secondBinExpr, binExpr) || (IsExprPartOfBinExpr(model, binExpr, secondBinExpr) && secondBinExpr.IsKind(SyntaxKind.LogicalAndExpression));

			return IsExprPartOfBinExpr(model, expr, binExpr);
		}

		bool IsAntiExpressions(SemanticModelAdapter model, ExpressionSyntax first, ExpressionSyntax second)
		{
			bool comparisonResult = false;
			bool operationInvertCompareResult = false;
			first = first.SkipParenthesize();
			second = second.SkipParenthesize();

			// With a negation on either side, the other expression is compared by value with the
			// negated operand, so `a` and `!(a)` match once parentheses are skipped.
			if (first.IsKind(SyntaxKind.LogicalNotExpression) || second.IsKind(SyntaxKind.LogicalNotExpression))
			{
				PrefixUnaryExpressionSyntax operand = (first.IsKind(SyntaxKind.LogicalNotExpression) ? first : second) as PrefixUnaryExpressionSyntax;
				ExpressionSyntax expr = first.IsKind(SyntaxKind.LogicalNotExpression) ? second : first;
				ExpressionSyntax indirectExpr = operand.Operand.SkipParenthesize();

				return SyntaxNodeUtils.CompareExpressions(model, expr, indirectExpr, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
			}
			else if (first is BinaryExpressionSyntax && second is BinaryExpressionSyntax)
			{
				BinaryExpressionSyntax firstConverted = first as BinaryExpressionSyntax;
				BinaryExpressionSyntax secondConverted = second as BinaryExpressionSyntax;
				// Direct match has the same operands on the same sides, e.g. `x < y` against `x >=
				// y`.
				comparisonResult = SyntaxNodeUtils.CompareExpressions(model, firstConverted.Left, secondConverted.Left, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways) &&
					SyntaxNodeUtils.CompareExpressions(model, firstConverted.Right, secondConverted.Right, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
				if (!comparisonResult)
					operationInvertCompareResult = SyntaxNodeUtils.CompareExpressions(model, firstConverted.Left, secondConverted.Right, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways) &&
					SyntaxNodeUtils.CompareExpressions(model, firstConverted.Right, secondConverted.Left, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);

				// Rejects the case where neither layout matches. It also rejects the case where
				// both match, which happens when left and right compare equal, as in `x == x`.
				if (comparisonResult == operationInvertCompareResult)
					return false;

				bool resultDirectComparsion = comparisonResult && IsAbsoluteAntiOperations(firstConverted.OperatorToken, secondConverted.OperatorToken);
				// Swapped sides count only for `==` and `!=`, because `x < y` against `y >= x`
				// reads as `x <= y`, which is not its opposite.
				bool resultInvertComparsion = operationInvertCompareResult && IsAbsoluteAntiOperations(firstConverted.OperatorToken, secondConverted.OperatorToken)
					&& (firstConverted.OperatorToken.IsOperatorEqual("==") || firstConverted.OperatorToken.IsOperatorEqual("!="));
				return resultDirectComparsion || resultInvertComparsion;
			}
			
			return false;
		}

		bool IsExprPartOfBinExpr(SemanticModelAdapter model, ExpressionSyntax expr, BinaryExpressionSyntax binExpr)
		{
			return IsAntiExpressions(model, expr, binExpr.Left) || IsAntiExpressions(model, expr, binExpr.Right);
		}

		/// <summary>
		/// True only for the complementary pairs `==`/`!=`, `&lt;`/`&gt;=` and `&gt;`/`&lt;=`, in
		/// either order.
		/// </summary>
		bool IsAbsoluteAntiOperations(SyntaxToken fOp, SyntaxToken sOp)
		{
			return (fOp.IsOperatorEqual("==") && sOp.IsOperatorEqual("!=")) || (sOp.IsOperatorEqual("==") && fOp.IsOperatorEqual("!=")) ||
				(fOp.IsOperatorEqual("<") && sOp.IsOperatorEqual(">=")) || (sOp.IsOperatorEqual("<") && fOp.IsOperatorEqual(">=")) ||
				(fOp.IsOperatorEqual(">") && sOp.IsOperatorEqual("<=")) || (sOp.IsOperatorEqual(">") && fOp.IsOperatorEqual("<="));
		}

		bool IsModifyingMethod(SemanticModelAdapter model, InvocationExpressionSyntax node)
		{
			// A call counts as possibly modifying if it passes any argument, or if
			// IsReentrantMethod gives anything other than true.
			return node.ArgumentList.Arguments.Count != 0 || SyntaxNodeUtils.IsReentrantMethod(model, node) != true;
		}
	}
}

/*
 * Reports a relational or equality comparison between an integer-typed operand and a real-typed
 * constant that has a fractional part, such as count == 2.5 with count an int. Parentheses are
 * stripped from both sides before their types are read. Types are matched by full name against six
 * integer types (int, long, short, uint, ulong, ushort) and three real types (float, double,
 * decimal). The real constant is converted to double, and it is reported only when it differs from
 * its truncated value by at least Double.Epsilon.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using System;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules {
	public class V3040CSharpRule : IVisitBinaryExpressionRule {
		public const string errorCode = "V3040";
		private const uint defaultLevel = 1;

		public AnalyzerType AnalyzerType {
			get {
				return AnalyzerType.General;
			}
		}

		public string ErrorCode {
			get {
				return errorCode;
			}
		}

		private uint level = defaultLevel;

		public uint Level {
			get {
				return level;
			}
		}

		public void VisitBinaryExpression(SemanticModelAdapter model, VisitInfo visitInfo, BinaryExpressionSyntax node, AnalysisResults results) {
			string litValOrConstName, litOrConstKeyword, litOrConstType, varType;
			if (ApplyRuleV3040(model, node, out litValOrConstName, out litOrConstKeyword, out litOrConstType, out varType)) {
				results.AppendError(this, node, String.Format(AnalyzerResources.V3040Message, litValOrConstName, litOrConstKeyword, litOrConstType, varType));
			}
		}

		bool ApplyRuleV3040(SemanticModelAdapter model, BinaryExpressionSyntax node, out string litValOrConstName, out string litOrConstKeyword, out string litOrConstType, out string varType) {
			litValOrConstName = litOrConstKeyword = litOrConstType = varType = string.Empty;
			// Only <, >, <=, >=, == and != are checked. Any other binary operator is ignored.
			if (!node.IsKind(SyntaxKind.GreaterThanExpression) && !node.IsKind(SyntaxKind.LessThanExpression)
				&& !node.IsKind(SyntaxKind.GreaterThanOrEqualExpression) && !node.IsKind(SyntaxKind.LessThanOrEqualExpression)
				&& !node.IsKind(SyntaxKind.EqualsExpression) && !node.IsKind(SyntaxKind.NotEqualsExpression)) {

				return false;
			}

			ExpressionSyntax leftPart = node.Left.SkipParenthesize();
			ExpressionSyntax rightPart = node.Right.SkipParenthesize();
			ITypeSymbol leftTypeInfo = model.GetTypeInfo(leftPart).Type;
			ITypeSymbol rightTypeInfo = model.GetTypeInfo(rightPart).Type;
			// When either side has no resolved type, no check is made.
			if (leftTypeInfo == null || rightTypeInfo == null) {
				return false;
			}

			bool leftIsReal = IsRealType(leftTypeInfo);
			bool rightIsReal = IsRealType(rightTypeInfo);
			bool leftIsInteger = IsIntegerType(leftTypeInfo);
			bool rightIsInteger = IsIntegerType(rightTypeInfo);
			// && binds tighter than ||, so this needs one integer side and one real side in either
			// order.
			if (leftIsInteger && rightIsReal || rightIsInteger && leftIsReal) {
				ExpressionSyntax realExpr = leftIsReal ? leftPart : rightPart;
				double realConstValue;
				// For 2.5 the difference from its truncated value is 0.5, so the comparison is
				// reported. For 3.0 the difference is 0, so it is not.
				if (TryGetRealConstValue(model, realExpr, out realConstValue)
					&& !(Math.Abs(realConstValue - Math.Truncate(realConstValue)) < Double.Epsilon)) {
					// A literal is shown by its converted double value. A named constant is shown
					// by its source text, such as Limit.
					if (realExpr.IsKind(SyntaxKind.NumericLiteralExpression)) {
						litValOrConstName = realConstValue.ToString();
						litOrConstKeyword = "literal";
					} else {
						litValOrConstName = realExpr.ToString();
						litOrConstKeyword = "constant";
					}
					// The real operand's type fills the literal-type slot of the message, and the
					// integer operand's type fills the variable-type slot.
					litOrConstType = (leftIsReal ? leftTypeInfo : rightTypeInfo).ToString();
					varType = (leftIsInteger ? leftTypeInfo : rightTypeInfo).ToString();
					return true;
				}
			}

			return false;
		}

		bool IsRealType(ITypeSymbol exprType) {
			string exprTypeName = exprType.FullName();
			return exprTypeName == typeof(float).FullName || exprTypeName == typeof(decimal).FullName || exprTypeName == typeof(double).FullName;
		}

		/// <summary>
		/// byte and sbyte are not in this list, so comparisons on them are never reported.
		/// </summary>
		bool IsIntegerType(ITypeSymbol exprType) {
			string exprTypeName = exprType.FullName();
			return exprTypeName == typeof(int).FullName || exprTypeName == typeof(long).FullName
				|| exprTypeName == typeof(short).FullName || exprTypeName == typeof(uint).FullName
				|| exprTypeName == typeof(ulong).FullName || exprTypeName == typeof(ushort).FullName;
		}

		bool TryGetRealConstValue(SemanticModelAdapter model, ExpressionSyntax expr, out double realConstValue) {
			realConstValue = 0.0;
			var symbol = model.GetConstantValue(expr);
			if (symbol.HasValue) {
				// float and decimal constants are widened to double, so the fraction test sees the
				// double form of the value.
				realConstValue = Convert.ToDouble(symbol.Value);
				return true;
			}

			return false;
		}
	}
}

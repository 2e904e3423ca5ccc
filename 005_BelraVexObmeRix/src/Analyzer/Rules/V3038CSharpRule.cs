/*
 * Reports a call that passes the same value to two parameters that the method's annotation puts in
 * one mutual-exclusion group. Each non-ungrouped group is checked pair by pair, and the first
 * matching pair found ends the search. A pair is exempt when either side is null, string.Empty or
 * "", or when both sides contain an invocation that SyntaxNodeUtils.IsImmutableStateMethod reports
 * as true. For the group {0, 2} and the call M(x, y, x), arguments 0 and 2 match, and the message
 * receives positions 1 and 3.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using System;
using System.Linq;
using BelraVex.ObmeRix.Analyzer.Core.Annotations;
using System.Collections.Generic;
using Microsoft.CodeAnalysis.CSharp;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules {
	public class V3038CSharpRule : IVisitInvocationExpressionRule {
		public const string errorCode = "V3038";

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

		public uint Level {
			get {
				return 1;
			}
		}

		/// <summary>
		/// ApplyRuleV3038 fills the indices zero-based, so one is added here to report one-based
		/// argument positions.
		/// </summary>
		public void VisitInvocationExpression(SemanticModelAdapter model, VisitInfo visitInfo, InvocationExpressionSyntax node, AnalysisResults results) {
			Int32 index1 = 0;
			Int32 index2 = 0;
			if (ApplyRuleV3038(model, node, ref index1, ref index2)) {
				results.AppendError(this, node, String.Format(AnalyzerResources.V3038Message, SyntaxNodeUtils.GetIndexNumbesAsString(index1 + 1), node.GetTokenName(), SyntaxNodeUtils.GetIndexNumbesAsString(index2 + 1)));
			}
		}

		/// <summary>
		/// Returns true on the first matching pair with its argument indices in index1 and index2.
		/// When it returns false they keep their incoming values.
		/// </summary>
		private bool ApplyRuleV3038(SemanticModelAdapter model, InvocationExpressionSyntax node, ref Int32 index1, ref Int32 index2) {
			CSharpMethodAnnotation methodNode = model.GetMethodAnnotation(node);
			// A method with no annotation has no exclusion groups to check.
			if (methodNode == null) {
				return false;
			}

			SeparatedSyntaxList<ArgumentSyntax> args = node.ArgumentList.Arguments;
			// Arguments whose MutualExcludeGroup is -1 are dropped. Each remaining key groups the
			// annotated parameters that are compared with each other.
			foreach (var acc in methodNode.Arguments.GroupBy(a => a.MutualExcludeGroup).Where(ag => ag.Key != -1)) {
				List<CSharpMethodArgumentAnnotation> methodArgNodeList = acc.ToList();
				for (Int32 i = 0; i < methodArgNodeList.Count; i++) {
					for (Int32 j = i + 1; j < methodArgNodeList.Count; j++) {
						// An annotated index beyond the written arguments, as when trailing
						// optional parameters are omitted, is skipped.
						if (methodArgNodeList[i].ArgumentIndex < args.Count && methodArgNodeList[j].ArgumentIndex < args.Count) {
							ExpressionSyntax leftExpr = args[methodArgNodeList[i].ArgumentIndex].Expression;
							ExpressionSyntax rightExpr = args[methodArgNodeList[j].ArgumentIndex].Expression;
							// From here on isEqual means the pair is exempt, not equal. A null
							// literal on either side exempts it.
							bool isEqual = leftExpr.IsKind(SyntaxKind.NullLiteralExpression) || rightExpr.IsKind(SyntaxKind.NullLiteralExpression);
							if (!isEqual) {
								// Matches any member access whose left side lower-cases to
								// "string" and whose name is Empty, so both string.Empty and
								// String.Empty count.
								Func<SyntaxNode, bool> isEmptyStringDescendantNode = currentVal => {
									MemberAccessExpressionSyntax memberAccess = currentVal as MemberAccessExpressionSyntax;
									if (memberAccess != null) {
										if ((memberAccess.Expression != null ? memberAccess.Expression.ToString().ToLower() : null) == "string") {
											if ((memberAccess.Name != null ? memberAccess.Name.ToString() : null) == "Empty") {
												return true;
											}
										}
									}
									return false;
								};
								isEqual = isEmptyStringDescendantNode(leftExpr) || isEmptyStringDescendantNode(rightExpr);
							}

							if (!isEqual) {
								Object leftValue = model.GetConstantValue(leftExpr).Value;
								Object rightValue = model.GetConstantValue(rightExpr).Value;
								// An empty string literal on either side also exempts the pair.
								isEqual = (leftExpr.IsKind(SyntaxKind.StringLiteralExpression) && leftValue.Equals("")) || (rightExpr.IsKind(SyntaxKind.StringLiteralExpression) && rightValue.Equals(""));
							}

							// Compares the two expressions by their values, folding enums,
							// constants and literals, so two names for one constant value can
							// still match.
							if (!isEqual && SyntaxNodeUtils.CompareExpressions(model, leftExpr, rightExpr, SyntaxNodeUtils.NodesComparrisonOptions.CompareByExpressionValue | SyntaxNodeUtils.NodesComparrisonOptions.CompareEnumsByValue
								| SyntaxNodeUtils.NodesComparrisonOptions.CompareConstByValue | SyntaxNodeUtils.NodesComparrisonOptions.CompareLiteralByValue
								| SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueRest | SyntaxNodeUtils.NodesComparrisonOptions.IgnoreVolatile)) {
								// The descent predicate stops at invocation nodes, so only
								// outermost calls are tested. Both sides must contain one such
								// call for the pair to be exempt.
								isEqual = leftExpr.DescendantNodesAndSelf(n => !(n is InvocationExpressionSyntax), false).OfType<InvocationExpressionSyntax>().Any(ie => SyntaxNodeUtils.IsImmutableStateMethod(model, ie) == true)
										   && rightExpr.DescendantNodesAndSelf(n => !(n is InvocationExpressionSyntax), false).OfType<InvocationExpressionSyntax>().Any(ie => SyntaxNodeUtils.IsImmutableStateMethod(model, ie) == true);
								// The pair is not exempt, so its indices are reported and the
								// remaining pairs are not checked.
								if (!isEqual) {
									index1 = methodArgNodeList[i].ArgumentIndex;
									index2 = methodArgNodeList[j].ArgumentIndex;
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}
	}
}

/*
 * Reports two else-less if statements that sit next to each other under the same parent and whose
 * conditions the helpers judge equal. VisitIfStatement runs ApplyRuleV3029 for the visited if.
 * ApplyRuleV3029 finds the else-less if right after it and rejects the pair on non-reentrant
 * condition calls, jumps, await or throw in the first body, comment or directive trivia before the
 * second if, literal true/false conditions, or operands with unequal values. A match puts both
 * condition line numbers into one error, and the level may be lowered for it.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using static BelraVex.ObmeRix.Analyzer.Core.Utils.SyntaxNodeUtils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3029CSharpRule : IVisitIfStatementRule
    {
        public const string errorCode = "V3029";
        /// <summary>
        /// Not const: DecreaseWarningLevel changes this field on the instance, so a lowered level
        /// applies to the report being made and is restored after it.
        /// </summary>
        private uint defaultLevel = 2;

        public AnalyzerType AnalyzerType
        {
            get { return AnalyzerType.General; }
        }

        public string ErrorCode
        {
            get { return errorCode; }
        }

        public uint Level
        {
            get { return defaultLevel; }
        }

        public void VisitIfStatement(SemanticModelAdapter model, VisitInfo visitInfo, IfStatementSyntax node, AnalysisResults results)
        {
            int ifLineNumber1 = 0;
            int ifLineNumber2 = 0;
            uint savedLevel = defaultLevel;

            // Both line numbers are filled only when ApplyRuleV3029 returns true; otherwise they
            // stay 0 and nothing is reported.
            if (ApplyRuleV3029(model, node, ref ifLineNumber1, ref ifLineNumber2))
                results.AppendError(this, new List<int> { ifLineNumber1, ifLineNumber2 }, AnalyzerResources.V3029Message, string.Format(AnalyzerResources.V3029VerboseMessage, ifLineNumber1, ifLineNumber2));
            defaultLevel = savedLevel;
        }

        private bool ApplyRuleV3029(SemanticModelAdapter model, IfStatementSyntax node, ref int line1, ref int line2)
        {
            // Indices are positions among all children of the parent, and an if with else is
            // dropped after numbering, so it still occupies a position and breaks adjacency
            // between its neighbours.
            var ifNodes = GetIfsWithoutElse(node.Parent.ChildNodes());
            if (ifNodes.Length < 2)
                return false;

            // firstIf is null when the visited if has an else, and the loop below then never runs.
            var firstIf = ifNodes.FirstOrDefault(x => x.Item2 == node);

            int i;
            for (i = 0; firstIf != null && i < ifNodes.Length - 1; i++)
            {
                // Only the entry at the visited if's own index can pass, and only when the next
                // else-less if has a child index one greater; for example, children 3 and 4 match,
                // but 3 and 5 do not.
                if (firstIf.Item1 == ifNodes[i].Item1 && firstIf.Item1 == ifNodes[i + 1].Item1 - 1)
                {
                    var secondIf = ifNodes[i + 1];
                    if (SyntaxNodeUtils.CompareExpressions(model, firstIf.Item2.Condition, secondIf.Item2.Condition, NodesComparrisonOptions.CompareByValueAlways))
                    {
                        bool ifWithPrevMethodCalls = false;
                        var conditionMethodCalls = firstIf.Item2.Condition.DescendantNodesAndSelf().OfType<InvocationExpressionSyntax>().ToList();
                        // A call that IsReentrantMethod cannot classify (null) rejects here just
                        // like false, unlike the check on the first body further down.
                        for (var j = 0; j < conditionMethodCalls.Count; j++)
                        {
                            var isReentrant = SyntaxNodeUtils.IsReentrantMethod(model, conditionMethodCalls[j]);
                            if (isReentrant != true)
                                return false;
                        }

                        // If the first body contains goto, break, continue, await or throw
                        // anywhere in its subtree, no report is made.
                        if (HaveJumpControlFlowStatements(firstIf.Item2.Statement.DescendantNodesAndSelf()))
                            return false;

                        int numberOfLines = 0;

                        // The leading and trailing trivia of the second if keyword are scanned,
                        // and each comment adds its line count; a three-line block comment plus
                        // one // line totals 4 and passes, while a fifth line rejects.
                        foreach (var tr in secondIf.Item2.IfKeyword.GetAllTrivia().ToList())
                        {
                            if (tr.IsKind(SyntaxKind.SingleLineCommentTrivia) || tr.IsKind(SyntaxKind.MultiLineCommentTrivia))
                            {
                                var span = tr.SyntaxTree.GetLineSpan(tr.Span);
                                var lineSpan = span.Span;
                                numberOfLines += (lineSpan.End.Line - lineSpan.Start.Line + 1);
                            }
                            else if (tr.IsKind(SyntaxKind.EndIfDirectiveTrivia) || tr.IsKind(SyntaxKind.EndRegionDirectiveTrivia))
                                return false;
                        }
                        if (numberOfLines > 4)
                            return false;

                        // A condition that is only true or false once parentheses are skipped is
                        // not reported.
                        var condition = firstIf.Item2.Condition.SkipParenthesize();
                        if (condition != null)
                        {
                            if (condition.IsKind(SyntaxKind.TrueLiteralExpression) || condition.IsKind(SyntaxKind.FalseLiteralExpression))
                                return false;
                        }

                        List<SyntaxNode> conditionNodes = GetVerifyNodes(firstIf.Item2.Condition);
                        List<SyntaxNode> ifNodes2 = GetVerifyNodes(secondIf.Item2.Condition);

                        // Distinct drops operands that were collected more than once, such as one
                        // member chain reached from each of its identifiers, before the two lists
                        // are compared by position.
                        conditionNodes = conditionNodes.Distinct().ToList();
                        ifNodes2 = ifNodes2.Distinct().ToList();

                        // Operands are paired by index up to the shorter list; only a definite
                        // false from EqualValues rejects, and a null answer lets the pair pass.
                        for (int index = 0; index < System.Math.Min(conditionNodes.Count, ifNodes2.Count); index++)
                        {
                            var eqNode = SyntaxNodeUtils.EqualValues(model, conditionNodes[index], ifNodes2[index], EqualValuesOptions.WriteValue | EqualValuesOptions.IsNullReentrantEquivalentTrue, NodesComparrisonOptions.CompareByValueAlways);
                            if (eqNode == false)
                                return false;
                        }

                        // Calls in the first body are checked only when HaveFiedsInList returns
                        // false; a false from IsReentrantMethod rejects, and a null marks the
                        // report for a lowered level.
                        var ifMethodCalls = firstIf.Item2.Statement.DescendantNodesAndSelf().OfType<InvocationExpressionSyntax>().ToList();

                        var haveFields = HaveFiedsInList(model, conditionNodes);

                        for (int j = 0; haveFields == false && j < ifMethodCalls.Count; j++)
                        {
                            var ifIsReentrantMethod = SyntaxNodeUtils.IsReentrantMethod(model, ifMethodCalls[j]);
                            if (ifIsReentrantMethod == false)
                                return false;
                            if (ifIsReentrantMethod == null)
                                ifWithPrevMethodCalls = true;
                        }

                        // An unknown (null) answer from HaveFiedsInList also lowers the level.
                        if (haveFields == null)
                            ifWithPrevMethodCalls = true;

                        if (ifWithPrevMethodCalls)
                            SyntaxNodeUtils.DecreaseWarningLevel(ref defaultLevel);

                        // Line numbers come from the two conditions, not from the if keywords.
                        line1 = firstIf.Item2.Condition.GetLineNumber();
                        line2 = secondIf.Item2.Condition.GetLineNumber();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Turns a condition into its operands. A plain identifier stays as it is, and an
        /// identifier inside a member access climbs to the outermost access of its chain. When that
        /// chain is being called, the whole invocation is taken instead; for a.b.c() &gt; x this
        /// yields a.b.c() once per identifier in the chain, then x.
        /// </summary>
        private List<SyntaxNode> GetVerifyNodes(ExpressionSyntax expression)
        {
            var operandList = new List<SyntaxNode>();
            if (expression == null)
                return operandList;

            foreach (var identName in expression.DescendantNodesAndSelf().OfType<IdentifierNameSyntax>())
            {
                if (identName.Parent == null)
                    operandList.Add(identName);
                else if (identName.Parent.IsKind(SyntaxKind.SimpleMemberAccessExpression))
                {
                    var expr = (SyntaxNode)identName;
                    var prev = identName.Parent;
                    while (prev != null && prev.IsKind(SyntaxKind.SimpleMemberAccessExpression))
                    {
                        expr = prev;
                        prev = expr.Parent;
                    }

                    if (prev != null && prev.IsKind(SyntaxKind.InvocationExpression))
                        operandList.Add(expr.Parent);
                    else
                        operandList.Add(expr);
                }
                else
                    operandList.Add(identName);
            }
            return operandList;
        }

        /// <summary>
        /// Gives a three-state result: true at the first node whose type info has a symbol of Kind
        /// Field, null when none matched and at least one node had no type, and false when every
        /// node had a type and none matched.
        /// </summary>
        private bool? HaveFiedsInList(SemanticModelAdapter model, List<SyntaxNode> nodeList)
        {
            bool haveNull = false;
            for (int i = 0; i < nodeList.Count; i++)
            {
                var type = model.GetTypeInfo(nodeList[i]);
                if (type.Type != null)
                {
                    if (type.Type.Kind == SymbolKind.Field)
                        return true;
                    continue;
                }
                haveNull = true;
            }
            if (haveNull)
                return null;
            return false;
        }

        /// <summary>
        /// The index is taken before filtering, so it is the child's position in sourceNodes, not
        /// its rank among the ifs.
        /// </summary>
        private static Tuple<int, IfStatementSyntax>[] GetIfsWithoutElse(IEnumerable<SyntaxNode> sourceNodes)
        {
            return sourceNodes
                    .Select((nodeValue, nodeIndex) => Tuple.Create(nodeIndex, nodeValue))
                    .Select(nodeTuple => new { nodeTuple, ifStatementSyntax = nodeTuple.Item2 as IfStatementSyntax })
                    .Where(a => a.ifStatementSyntax != null && a.ifStatementSyntax.Else == null)
                    .Select(a => Tuple.Create(a.nodeTuple.Item1, a.ifStatementSyntax))
                    .ToArray();
        }

        /// <summary>
        /// Searches the whole given subtree, including nested blocks and lambdas, for goto, break,
        /// continue, await or throw; return is not in the set.
        /// </summary>
        private static bool HaveJumpControlFlowStatements(IEnumerable<SyntaxNode> rangeSiblingNodes)
        {
            return rangeSiblingNodes.Any(rsn => rsn is GotoStatementSyntax || rsn is BreakStatementSyntax || rsn is ContinueStatementSyntax || rsn is AwaitExpressionSyntax || rsn is ThrowStatementSyntax);
        }
    }
}

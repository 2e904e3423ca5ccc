/*
 * Finds an if statement whose condition cannot hold together with the condition of the statement
 * directly inside it: a nested if or while, or an argument of a call statement. ApplyRuleV3011
 * picks that inner statement, and ApplyRuleV3011_Impl extracts its condition. TryGetAntiConditions
 * handles && chains and variables changed inside the outer condition. IsAntiExpressions decides
 * whether two expressions are opposites. The matched outer/inner pair is returned as a key/value
 * pair and reported at both nodes, with both line numbers in the verbose message.
 */
using System;
using System.Collections.Generic;
using BelraVex.ObmeRix.CommonTypes;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

using BelraVex.ObmeRix.Analyzer.Rules.Base;


using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using System.Linq;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3011CSharpRule:IVisitIfStatementRule
    {
        public AnalyzerType AnalyzerType { get { return AnalyzerType.General; } }

        public const string errorCode = "V3011";
        const uint defaultLevel = 1;

        public string ErrorCode { get { return errorCode; } }

        public uint Level { get { return defaultLevel; } }

        public void VisitIfStatement(SemanticModelAdapter model, VisitInfo visitInfo, IfStatementSyntax node, AnalysisResults results)
        {
            KeyValuePair<SyntaxNode, SyntaxNode> antiConditions;
            // The Key holds the outer condition. It stays null unless TryGetAntiConditions stored
            // a pair.
            if (ApplyRuleV3011(model, node, out antiConditions) && antiConditions.Key != null)
            {
                // The inner expression is listed first and the outer condition second. The verbose
                // message uses the same order.
                results.AppendError(this,
                    new List<SyntaxNode> { antiConditions.Value, antiConditions.Key }, AnalyzerResources.V3011Message,
                    string.Format(AnalyzerResources.V3011VerboseMessage, antiConditions.Value.GetLineNumber(), antiConditions.Key.GetLineNumber()));
            }
        }

        private bool ApplyRuleV3011(SemanticModelAdapter model, IfStatementSyntax node, out KeyValuePair<SyntaxNode, SyntaxNode> antiConditions)
        {
            antiConditions = new KeyValuePair<SyntaxNode, SyntaxNode>();
            var stmtNode = node.Statement;

            var condNode1 = node.Condition;
            StatementSyntax stmtNode2 = stmtNode;
            if (stmtNode.IsKind(SyntaxKind.Block))
            {
                var blockNode = stmtNode as BlockSyntax;
                var blockStmts = blockNode.Statements;
                if (blockStmts.Count == 0)
                    return false;

                // Only the first statement of a block is inspected. In if (a) { Log(); if (!a) ...
                // } the nested if is never compared.
                stmtNode2 = blockStmts.First();
            }            

            return ApplyRuleV3011_Impl(model, condNode1, stmtNode2, ref antiConditions);
        }

        private bool ApplyRuleV3011_Impl(SemanticModelAdapter model, ExpressionSyntax firstCond, StatementSyntax statement, ref KeyValuePair<SyntaxNode, SyntaxNode> antiConditions)
        {
            ExpressionSyntax secondCond = null;
            // Parentheses are stripped on both sides so that ((x > y)) and x > y are handled as
            // the same shape.
            firstCond = firstCond.SkipParenthesize();
            if (statement.IsKind(SyntaxKind.IfStatement))
            {
                secondCond = (statement as IfStatementSyntax).Condition.SkipParenthesize();
            }
            else if (statement.IsKind(SyntaxKind.WhileStatement))
            {
                secondCond = (statement as WhileStatementSyntax).Condition.SkipParenthesize();
            }
            else if (statement.IsKind(SyntaxKind.ExpressionStatement))
            {
                var stmtExpr = (statement as ExpressionStatementSyntax).Expression;

                // Assignments and other non-call expression statements become a null invocation
                // here and yield false.
                if (InAntiConditionsInInvocationExpr(model, firstCond, stmtExpr as InvocationExpressionSyntax, ref antiConditions))
                {
                    return true;
                }

                return false;
            }
            else
                return false;


            return TryGetAntiConditions(model, firstCond, secondCond, ref antiConditions);                    
        }

        private bool TryGetAntiConditions(SemanticModelAdapter model, ExpressionSyntax firstCond, ExpressionSyntax secCond, ref KeyValuePair<SyntaxNode, SyntaxNode> antiConditions, 
                                            bool ignoreLogicalNot = false)
        {
            if (firstCond is BinaryExpressionSyntax)
            {
                var firstConditions = new List<ExpressionSyntax>();
                var changedVars = new List<ExpressionSyntax>();

                var binExpr = firstCond as BinaryExpressionSyntax;

                // This fills the two lists. The operand list is tested conjunct by conjunct below,
                // and the other list feeds IsChangedVarsInExprs.
                SyntaxNodeUtils.ParseBooleanBinaryExpression(model, firstConditions, changedVars, binExpr, binExpr.OperatorToken);

                // An || condition never proves the inner one false. In if (a || b) { if (!a) ... }
                // the inner branch runs whenever b holds.
                if (binExpr.OperatorToken.IsOperatorEqual("||"))
                {
                    return false;
                }

                // If the inner condition reads a variable that the outer condition changes, its
                // value may differ by then, so no contradiction is claimed.
                if (IsChangedVarsInExprs(model, changedVars, secCond))
                {
                    return false;
                }

                if (binExpr.OperatorToken.IsOperatorEqual("&&"))
                {
                    // For an && chain one contradicting conjunct is enough. The first matching
                    // conjunct is reported instead of the whole chain.
                    var result = firstConditions.Where(expr => IsAntiExpressions(model, expr, secCond, ignoreLogicalNot));
                    if (result.Count() == 0)
                        return false;

                    antiConditions = new KeyValuePair<SyntaxNode, SyntaxNode>(result.First(), secCond);
                    return true;
                }
                else if (!IsAntiExpressions(model, firstCond, secCond, ignoreLogicalNot))
                {
                    return false;
                }
            }
            else if (firstCond.Kind() != SyntaxKind.LogicalNotExpression &&
                    secCond.Kind() != SyntaxKind.LogicalNotExpression &&
                    firstCond.Kind() != secCond.Kind())
            {
                return false;
            }
            else if (!IsAntiExpressions(model, firstCond, secCond, ignoreLogicalNot))
            {
                return false;
            }

            // The pair is stored outer first and inner second.
            antiConditions = new KeyValuePair<SyntaxNode, SyntaxNode>(firstCond, secCond);
            return true;
        }

        private bool IsAntiExpressions(SemanticModelAdapter model, ExpressionSyntax first, ExpressionSyntax second, bool ignoreLogicalNot = false)
        {
            var isAntiFirstAndSecond = false;
            var isAntiSecondAndFirst = false;


            // This branch covers a plain identifier against a prefix unary. Only ! counts, so a
            // versus -a is not opposite.
            if (first.IsKind(SyntaxKind.IdentifierName) && second is PrefixUnaryExpressionSyntax ||
                first is PrefixUnaryExpressionSyntax && second.IsKind(SyntaxKind.IdentifierName))
            {
                var preUnOp = (first is PrefixUnaryExpressionSyntax) ? first as PrefixUnaryExpressionSyntax : second as PrefixUnaryExpressionSyntax;
                var binExpr = first.IsKind(SyntaxKind.IdentifierName) ? first : second;

                if (!preUnOp.IsKind(SyntaxKind.LogicalNotExpression))
                    return false;

                // For call arguments this flag is set, so if (a) Foo(!a) is not reported.
                if (ignoreLogicalNot)
                    return false;

                return SyntaxNodeUtils.CompareExpressions(model, binExpr, preUnOp.Operand, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
            }
            else if (first is BinaryExpressionSyntax && second is BinaryExpressionSyntax)
            {
                var firstBinExpr = first as BinaryExpressionSyntax;
                var secondBinExpr = second as BinaryExpressionSyntax;

                var firstLeftExpr = firstBinExpr.Left.SkipParenthesize();
                var firstRightExpr = firstBinExpr.Right.SkipParenthesize();

                var secondLeftExpr = secondBinExpr.Left.SkipParenthesize();
                var secondRightExpr = secondBinExpr.Right.SkipParenthesize();

                // Same-side match: x < y against x >= y lines up left with left and right with
                // right.
                isAntiFirstAndSecond = SyntaxNodeUtils.CompareExpressions(model, firstLeftExpr, secondLeftExpr, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways) &&
                    SyntaxNodeUtils.CompareExpressions(model, firstRightExpr, secondRightExpr, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);

                // Crossed match is tried only when the same-side match fails. Example: x < y
                // against y > x.
                if (!isAntiFirstAndSecond)
                    isAntiSecondAndFirst = SyntaxNodeUtils.CompareExpressions(model, firstLeftExpr, secondRightExpr, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways) &&
                        SyntaxNodeUtils.CompareExpressions(model, firstRightExpr, secondLeftExpr, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);

                // If neither order matches, the operands differ. If both match, as with a == a
                // against a != a, the pair is not judged.
                if (isAntiFirstAndSecond == isAntiSecondAndFirst)
                    return false;

                var isAntiOperator = isAntiFirstAndSecond && SyntaxNodeUtils.IsAntiOperations(firstBinExpr.OperatorToken, secondBinExpr.OperatorToken);
                // Anti-operators with crossed operands are accepted only for == and !=, which are
                // symmetric. Example: x == y against y != x.
                var isAntiOperator2 = isAntiSecondAndFirst && SyntaxNodeUtils.IsAntiOperations(firstBinExpr.OperatorToken, secondBinExpr.OperatorToken)
                    && (string.Equals(firstBinExpr.OperatorToken.ValueText, "==") || string.Equals(firstBinExpr.OperatorToken.ValueText, "!="));

                // The same strict operator with crossed operands contradicts. x < y and y < x
                // cannot both hold, whereas x <= y and y <= x can when x equals y.
                var isStrictOperator = isAntiSecondAndFirst &&
                    (firstBinExpr.OperatorToken.IsEquivalentTo(secondBinExpr.OperatorToken) &&
                     (String.Equals(firstBinExpr.OperatorToken.ValueText, "<") || string.Equals(firstBinExpr.OperatorToken.ValueText, ">")));

                return (isAntiOperator || isAntiOperator2 || isStrictOperator);
            }

            return false;                            
        }

        private bool IsChangedVarsInExprs(SemanticModelAdapter model, List<ExpressionSyntax> changedVars, ExpressionSyntax expr)
        {
            if (changedVars.Count == 0)
                return false;

            // Every identifier in the expression, including the expression itself, is compared by
            // value with each changed variable. The first hit returns true.
            foreach (var item in expr.DescendantNodesAndSelf().OfType<IdentifierNameSyntax>())
            {
                if (changedVars.Any(p => SyntaxNodeUtils.CompareExpressions(model, item, p, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways)))
                {
                    return true;
                }
            }

            return false;
        }

        private bool InAntiConditionsInInvocationExpr(SemanticModelAdapter model, ExpressionSyntax firstCond, InvocationExpressionSyntax invocationExpr, ref KeyValuePair<SyntaxNode, SyntaxNode> antiConditions)
        {
            if (invocationExpr == null)
                return false;

            var args = invocationExpr.ArgumentList.Arguments;
            if (args.Count == 0)
                return false;

            // Each argument is tried in order, and the first opposite one is stored and ends the
            // search.
            var exprs = args.Select(p => p.Expression);
            foreach (var item in exprs)
            {
                if (TryGetAntiConditions(model, firstCond, item, ref antiConditions, true))
                {
                    return true;
                }
            }

            return false;
        }
    }
}

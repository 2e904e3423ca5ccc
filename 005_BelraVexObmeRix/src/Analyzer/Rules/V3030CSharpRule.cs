/*
 * Reports an 'if' whose condition, or one '&&' operand of it, repeats the condition of an outer
 * 'if' whose body begins with it. Both visitor entry points call ApplyRuleV3030. It resets the
 * warning level and runs ApplyRuleV3030Impl to find the outer 'if' and the inner 'if' to compare.
 * The inner 'if' is the body's first statement, or its second when the first is shown not to touch
 * the condition's identifiers. GetEqualsIfConditions then compares the two conditions.
 * Whole-condition matches keep the default level; matches on only one '&&' operand lower the
 * shared level field first.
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
    public class V3030CSharpRule : IVisitIfStatementRule, IVisitElseClauseRule
    {
        public const string errorCode = "V3030";
        private const uint defaultLevel = 1;

        /// <summary>
        /// Mutable per instance: reset at the start of each check and lowered by
        /// DecreaseWarningLevel on the partial-match path, then read through Level after 'this' is
        /// passed to AppendError.
        /// </summary>
        private uint level = defaultLevel;

        public AnalyzerType AnalyzerType => AnalyzerType.General;
        public string ErrorCode => errorCode;
        public uint Level => level;

        /// <summary>
        /// 	<para>A similar code fragment exists in another 'if' statement. Check lines: N1, N2.</para>
        /// 	<para>Diagnostic message example:</para>
        /// 	<para>V3030 A similar code fragment exists in another 'if' statement. Check lines: 201, 203. CPageManager.cpp 201</para>
        /// </summary>
        public void VisitIfStatement(SemanticModelAdapter model, VisitInfo visitInfo, IfStatementSyntax node, AnalysisResults results)
        {
            ApplyRuleV3030(model, node, results);
        }

        /// <summary>
        /// 	<para>A similar code fragment exists in another 'if' statement. Check lines: N1, N2.</para>
        /// 	<para>Diagnostic message example:</para>
        /// 	<para>V3030 A similar code fragment exists in another 'if' statement. Check lines: 201, 203. CPageManager.cpp 201</para>
        /// </summary>
        public void VisitElseClause(SemanticModelAdapter model, VisitInfo visitInfo, ElseClauseSyntax node, AnalysisResults results)
        {
            // An else clause is checked against the first 'if' of its if-else chain, found in
            // ApplyRuleV3030Impl.
            ApplyRuleV3030(model, node, results);
        }

        private void ApplyRuleV3030(SemanticModelAdapter model, SyntaxNode node, AnalysisResults results)
        {
            // Without this reset, a full match would be reported at a level lowered by an earlier
            // partial-match check.
            level = defaultLevel;

            KeyValuePair<SyntaxNode, SyntaxNode> errNodes;
            if (ApplyRuleV3030Impl(model, node, out errNodes))
            {
                // The reported nodes are the repeated expression (Key) and the outer 'if' (Value);
                // both messages use the visited node's line.
                results.AppendError(
                    this,
                    new List<SyntaxNode> { errNodes.Key, errNodes.Value },
                    string.Format(AnalyzerResources.V3030Message, node.GetLineNumber()),
                    string.Format(AnalyzerResources.V3030VerboseMessage, errNodes.Key, node.GetLineNumber()));
            }
        }

        private bool ApplyRuleV3030Impl(SemanticModelAdapter model, SyntaxNode node, out KeyValuePair<SyntaxNode, SyntaxNode> errNodes)
        {
            // Every false return leaves this default pair with null nodes.
            errNodes = new KeyValuePair<SyntaxNode, SyntaxNode>();

            IfStatementSyntax firstIfStatement = null;

            StatementSyntax firstIfElseStatement = null;
            if (node.IsKind(SyntaxKind.IfStatement))
            {
                firstIfStatement = node as IfStatementSyntax;
                // For an unbraced nested 'if' the body is the inner 'if' itself, which
                // GetFirstStatement returns unchanged.
                firstIfElseStatement = firstIfStatement.Statement;
            }
            else
            {
                var elseClauseSyntax = node as ElseClauseSyntax;
                firstIfElseStatement = elseClauseSyntax.Statement;

                // Only braced else bodies are checked, so an 'else if' is rejected here.
                if (!firstIfElseStatement.IsKind(SyntaxKind.Block))
                {
                    return false;
                }

                firstIfStatement = elseClauseSyntax.Parent as IfStatementSyntax;

                // Each chained 'if' sits in an ElseClause whose parent is the preceding 'if', so
                // the loop stops at the chain's first 'if'. For if (a) {} else if (b) {} else { if
                // (a) ... } it climbs from if (b) to if (a).
                while (firstIfStatement.Parent.IsKind(SyntaxKind.ElseClause))
                {
                    firstIfStatement = firstIfStatement.Parent.Parent as IfStatementSyntax;
                }
            }

            // For an empty block this returns the block itself, which is neither an 'if' nor an
            // expression statement.
            var firstStatement = GetFirstStatement(firstIfElseStatement);
            var secondStatement = firstStatement as IfStatementSyntax;

            if (secondStatement == null)
            {
                // Second chance: the inner 'if' may be the block's second statement, if the first
                // statement cannot change what the condition reads.
                secondStatement = GetSecondStatement(firstIfElseStatement) as IfStatementSyntax;

                if (secondStatement == null)
                {
                    return false;
                }

                // IsModifyingExpression answers true for anything it cannot rule out, so uncertain
                // cases end the check with no report.
                if (IsModifyingExpression(model, firstStatement, secondStatement))
                {
                    return false;
                }
            }

            if (ArePreprocessingBlocks(firstIfStatement, secondStatement))
            {
                return false;
            }

            var equalsCondition = GetEqualsIfConditions(model, firstIfStatement, secondStatement);
            // Key is either the whole second condition or one of its '&&' operands; it is null
            // when nothing matched, and the final line then returns false.
            errNodes = new KeyValuePair<SyntaxNode, SyntaxNode>(equalsCondition, firstIfStatement);
            return equalsCondition != null;
        }

        /// <summary>
        /// Returns the first statement of a non-empty block; otherwise returns the node itself.
        /// </summary>
        private StatementSyntax GetFirstStatement(StatementSyntax node)
        {
            StatementSyntax result = node;

            if (node.IsKind(SyntaxKind.Block))
            {
                var statements = (node as BlockSyntax).Statements;
                if (statements.Count > 0)
                {
                    result = statements.First();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null for a non-block or a block with fewer than two statements.
        /// </summary>
        private StatementSyntax GetSecondStatement(StatementSyntax node)
        {
            StatementSyntax result = null;

            if (node.IsKind(SyntaxKind.Block))
            {
                var statements = (node as BlockSyntax).Statements;
                if (statements.Count >= 2)
                {
                    result = statements.ElementAt(1);
                }
            }

            return result;
        }

        private bool IsModifyingExpression(SemanticModelAdapter model, StatementSyntax firstStatement, IfStatementSyntax ifStatement)
        {
            // DescendantNodes excludes the node itself, so a bare identifier condition such as if
            // (flag) has to be added separately.
            var ifVarExprs = ifStatement.Condition.DescendantNodes().OfType<IdentifierNameSyntax>().ToList();
            if (ifStatement.Condition.IsKind(SyntaxKind.IdentifierName))
            {
                ifVarExprs.Add(ifStatement.Condition as IdentifierNameSyntax);
            }

            var expressionStatement = firstStatement as ExpressionStatementSyntax;
            if (expressionStatement == null)
            {
                // Declarations, loops, returns and any other non-expression statement count as
                // modifying.
                return true;
            }

            if (expressionStatement.Expression is InvocationExpressionSyntax)
            {
                // A condition identifier passed by 'ref' or 'out' may be changed by the call.
                if ((expressionStatement.Expression as InvocationExpressionSyntax).ArgumentList.Arguments.Any(a =>
                        (a.RefKindKeyword.IsKind(SyntaxKind.RefKeyword) || a.RefKindKeyword.IsKind(SyntaxKind.OutKeyword)) &&
                        a.Expression.DescendantNodesAndSelf().OfType<IdentifierNameSyntax>().Any(p =>
                            ifVarExprs.Any(v => SyntaxNodeUtils.CompareExpressions(model, v, p, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways)))))
                {
                    return true;
                }

                var invokeExpr = model.GetSymbol(expressionStatement.Expression);
                if (invokeExpr == null)
                {
                    // A call whose symbol cannot be resolved counts as modifying.
                    return true;
                }

                // foo(1)
                if (invokeExpr.IsStatic)
                {
                    // A static call is treated as able to change static state. For example, in
                    // Init(); if (Counter > 0) with Counter a static field, this returns true.
                    if (ifVarExprs.Any(p => model.GetSymbol(p).IsStatic))
                    {
                        return true;
                    }
                }
                // this.foo(1)
                else
                {
                    // WrittenOutside lists symbols assigned outside the inner 'if'. Keeping only
                    // locals and parameters gives the names the instance call cannot reassign.
                    var writtenSymbols = model.AnalyzeDataFlow(ifStatement).WrittenOutside.Where(p =>
                        (p.Kind == SymbolKind.Local || p.Kind == SymbolKind.Parameter) &&
                        !(string.Equals(p.Name, "this")));

                    if (writtenSymbols.Count() == 0)
                    {
                        // With no such locals or parameters, nothing proves the condition is out
                        // of the call's reach.
                        return true;
                    }

                    foreach (var ifExprVar in ifVarExprs)
                    {
                        // Each condition identifier must match one of these names by text. Any
                        // member name in the condition, such as Count in list.Count, fails this
                        // test and makes the statement count as modifying.
                        if (!writtenSymbols.Any(p => string.Equals(p.Name, ifExprVar.ToString())))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                // For x++; if (x > 0), the identifier x appears in both and the statement counts
                // as modifying.
                var identifierNodes = expressionStatement.Expression.DescendantNodes().ToList().OfType<IdentifierNameSyntax>().ToList();
                foreach (var ifExprVar in ifVarExprs)
                {
                    if (identifierNodes.Any(p => SyntaxNodeUtils.CompareExpressions(model, ifExprVar, p, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private ExpressionSyntax GetEqualsIfConditions(SemanticModelAdapter model, IfStatementSyntax firstStatement, IfStatementSyntax secondStatement)
        {
            // Null means no match; otherwise the result is the expression that repeats.
            ExpressionSyntax result = null;

            if (firstStatement == null || secondStatement == null)
            {
                return null;
            }

            var firstCondition = firstStatement.Condition;
            var secondCondition = secondStatement.Condition;
            if (SyntaxNodeUtils.CompareExpressions(model, firstCondition, secondCondition, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
            {
                var list = new List<SyntaxNode>(firstCondition.DescendantNodes());
                list.Add(firstCondition);

                // A modifying call anywhere in the repeated condition cancels the match, since
                // evaluating it twice need not give the same value.
                if (list.Any(p => (p is InvocationExpressionSyntax) && (IsModifyingMethod(model, p as InvocationExpressionSyntax))))
                {
                    return null;
                }

                List<ExpressionSyntax> changedVars = null;
                if (firstCondition is BinaryExpressionSyntax)
                {
                    changedVars = SyntaxNodeUtils.GetChangedVars(firstCondition as BinaryExpressionSyntax);
                }

                if (changedVars == null || changedVars.Count == 0)
                {
                    // Reported only when GetChangedVars finds nothing in a binary condition; a
                    // non-binary equal condition is always taken.
                    result = secondCondition;
                }
            }
            else
            {
                // Partial matches are not looked for when the inner 'if' sits in the block of an
                // else clause.
                if (secondStatement.Parent.Parent.IsKind(SyntaxKind.ElseClause))
                {
                    return null;
                }

                // The level is lowered before it is known whether a match exists; ApplyRuleV3030
                // restores it on the next check.
                SyntaxNodeUtils.DecreaseWarningLevel(ref level);
                // When neither condition is binary, result stays null.
                if (firstCondition is BinaryExpressionSyntax || secondCondition is BinaryExpressionSyntax)
                {
                    List<ExpressionSyntax> firstSubExpr, firstChangedVars;
                    GetLogicalAndExpressions(model, firstCondition, out firstSubExpr, out firstChangedVars);

                    List<ExpressionSyntax> secondSubExpr, secondChangedVars;
                    GetLogicalAndExpressions(model, secondCondition, out secondSubExpr, out secondChangedVars);

                    if (firstCondition.DescendantNodes().Any(p => (p is InvocationExpressionSyntax) && (IsModifyingMethod(model, p as InvocationExpressionSyntax))) ||
                        secondCondition.DescendantNodes().Any(p => (p is InvocationExpressionSyntax) && (IsModifyingMethod(model, p as InvocationExpressionSyntax))))
                    {
                        return null;
                    }

                    // Any changed variable reported in either condition cancels the partial match.
                    if (firstChangedVars.Count != 0 || secondChangedVars.Count != 0)
                    {
                        return null;
                    }

                    result = GetEqualsSubExpr(model, firstSubExpr, secondSubExpr);
                }
            }

            // A repeated true or false literal is not reported.
            if (result.IsKind(SyntaxKind.FalseLiteralExpression) || result.IsKind(SyntaxKind.TrueLiteralExpression))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Looks only at nodes up to and including finishNode in the descendant order of startNode for
        /// leading #if or #endif trivia.
        /// </summary>
        private bool ArePreprocessingBlocks(SyntaxNode startNode, SyntaxNode finishNode)
        {
            var nodes = startNode.DescendantNodes().ToList();
            // If finishNode is not a descendant, IndexOf gives -1 and Take(0) finds nothing, so
            // false is returned.
            return nodes.Take(nodes.IndexOf(finishNode) + 1)
                        .Any(currNode => currNode.HasLeadingTrivia &&
                                         currNode.GetLeadingTrivia().Any(p => p.IsKind(SyntaxKind.IfDirectiveTrivia)
                                                                           || p.IsKind(SyntaxKind.EndIfDirectiveTrivia)));
        }

        private bool IsModifyingMethod(SemanticModelAdapter model, InvocationExpressionSyntax node)
        {
            // Only argument-less calls whose IsReentrantMethod result is exactly true count as
            // non-modifying. Any call with arguments counts as modifying.
            if (node.ArgumentList.Arguments.Count == 0)
            {
                return (SyntaxNodeUtils.IsReentrantMethod(model, node) != true);
            }

            return true;
        }

        private ExpressionSyntax GetEqualsSubExpr(SemanticModelAdapter model, List<ExpressionSyntax> firstSubExprs, List<ExpressionSyntax> secondSubExprs)
        {
            // Returns the first expression in the second list that equals any expression in the
            // first list. For example, first [x > 0, ready] and second [ready, y] return ready.
            if (firstSubExprs.Count == 0 || secondSubExprs.Count == 0)
            {
                return null;
            }

            foreach (var secondExpr in secondSubExprs)
            {
                if (firstSubExprs.Any(p => SyntaxNodeUtils.CompareExpressions(model, secondExpr, p, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways)))
                {
                    return secondExpr;
                }
            }

            return null;
        }

        private void GetLogicalAndExpressions(SemanticModelAdapter model, ExpressionSyntax node, out List<ExpressionSyntax> subExprs, out List<ExpressionSyntax> changedVars)
        {
            var binaryExpr = node as BinaryExpressionSyntax;
            subExprs = new List<ExpressionSyntax>();
            changedVars = new List<ExpressionSyntax>();

            // A non-binary condition becomes a one-element list, so it can still match an operand
            // of the other condition.
            if (binaryExpr == null)
            {
                subExprs.Add(node);
                return;
            }

            // Binary operators other than '&&', such as '||', leave both lists empty;
            // GetEqualsSubExpr then returns null.
            if (binaryExpr.OperatorToken.IsOperatorEqual("&&"))
            {
                SyntaxNodeUtils.ParseBooleanBinaryExpression(model, subExprs, changedVars, binaryExpr, binaryExpr.OperatorToken);
            }
        }

    }
}

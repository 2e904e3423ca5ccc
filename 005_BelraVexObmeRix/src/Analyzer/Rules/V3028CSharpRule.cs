/*
 * Reports a for loop whose control variable starts at the same value that the loop condition
 * compares it with, when the loop header does not change that compared value. VisitForStatement
 * gathers the variables assigned in the initializers and incrementors. It then builds {variable,
 * value} pairs from the initializers and {operand, other operand} pairs from each comparison in
 * the condition, and matches every initializer pair against every condition pair. A match whose
 * compared value is not among the header's changed variables produces one error for the loop and
 * ends the visit.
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
    public class V3028CSharpRule : IVisitForStatementRule
    {
        public const string errorCode = "V3028";
        private const uint defaultLevel = 1;

        public AnalyzerType AnalyzerType
        {
            get{ return AnalyzerType.General; }
        }

        public string ErrorCode
        {
            get{ return errorCode; }
        }

        public uint Level
        {
            get{ return defaultLevel; }
        }

        public void VisitForStatement(SemanticModelAdapter model, VisitInfo visitInfo, ForStatementSyntax node, AnalysisResults results)
        {
            // Only the initializers and incrementors are walked, so Variables holds only what the
            // loop header itself assigns, not what the body assigns.
            ChangedVariablesCollector chVariablesCollector = new ChangedVariablesCollector(model);

            foreach (var expr in node.Initializers)
                chVariablesCollector.Visit(expr);

            foreach (var expr in node.Incrementors)
                chVariablesCollector.Visit(expr);

            var changedVariables = chVariablesCollector.Variables;

            List<Tuple<SyntaxNode, ExpressionSyntax>> initializers = CollectInitializers(model, node);
            var conditions = CollectConditionValues(model, node);

            foreach (var expr1 in initializers)
            {
                foreach (var expr2 in conditions)
                {
                    // Item1 of both pairs must be the same variable and Item2 the same value; for
                    // (int i = n; i < n; i++) yields the initializer pair (declarator i, n) and
                    // the condition pair (i, n), so the helpers compare i with i and n with n.
                    if (SyntaxNodeUtils.CheckNodesSimilarity(model, expr1.Item1, expr2.Item1, NodesComparrisonOptions.CompareByValueAlways)
                    && SyntaxNodeUtils.CompareExpressions(model, expr1.Item2, expr2.Item2, NodesComparrisonOptions.CompareByValueAlways))
                    {
                        bool variableChanged = false;

                        // The bound expr2.Item2 counts as changed when any variable assigned in
                        // the header matches it, which suppresses the report for this pair.
                        foreach (var chVar in changedVariables)
                        {
                            if(SyntaxNodeUtils.CheckNodesSimilarity(model, chVar.Item1, expr2.Item2, NodesComparrisonOptions.CompareByValueAlways))
                                variableChanged = true;
                        }

                        if (!variableChanged)
                        {
                            // The first unsuppressed match ends the visit, so a loop gets at most
                            // one V3028 error however many pairs match.
                            results.AppendError(this, node, AnalyzerResources.V3028Message);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects array of 2-packed SyntaxNodes: {variable, value}, that used as initializer of cycle.
        /// </summary>
        /// <param name="model">SemanticModel</param>
        /// <param name="node">for node</param>        
        /// <returns>Array of 2-packed SyntaxNodes {variable, value}.</returns>
        private List<Tuple<SyntaxNode, ExpressionSyntax>> CollectInitializers(SemanticModelAdapter model, ForStatementSyntax node)
        {
            var initializers = new List<Tuple<SyntaxNode, ExpressionSyntax>>(4);

            // Collect initializers
            foreach (var item in node.Initializers)
            {
                // Only the first assignment in each initializer expression is kept; descendants
                // come in pre-order, so for i = j = n the outer pair (i, j = n) is taken.
                var iAssingment = item.DescendantNodesAndSelf().OfType<AssignmentExpressionSyntax>().FirstOrDefault();
                // Initializers that contain no assignment, such as a bare call, add nothing, and
                // assignment initializers are kept whether or not their value is constant.
                if (iAssingment != null)
                    initializers.Add(Tuple.Create<SyntaxNode, ExpressionSyntax>(iAssingment.Left, iAssingment.Right));
            }

            if (node.Declaration != null)
            {
                foreach (var variable in node.Declaration.Variables)
                {
                    // if initializer non constant expression
                    // skip constant expressions - cycleControlVariable not modified in loop 
                    if (variable.Initializer != null)
                    {
                        // The declarator itself, not an identifier, is stored as Item1, so
                        // matching it against a condition operand is left to CheckNodesSimilarity.
                        if (model.GetConstantValue(variable.Initializer.Value).HasValue == false)
                            initializers.Add(Tuple.Create<SyntaxNode, ExpressionSyntax>(variable, variable.Initializer.Value));
                    }
                }
            }
            return initializers;
        }


        /// <summary>
        /// Collects array of 2-packed SyntaxNodes {variable, value}, that used in loop condition. 
        /// </summary>
        /// <param name="model">SemanticModel</param>
        /// <param name="node">for node</param>        
        /// <returns>Array of 2-packed SyntaxNode {variable. value}.</returns>
        private List<Tuple<SyntaxNode, ExpressionSyntax>> CollectConditionValues(SemanticModelAdapter model, ForStatementSyntax node)
        {
            List<Tuple<SyntaxNode, ExpressionSyntax>> conditions = new List<Tuple<SyntaxNode, ExpressionSyntax>>(16);

            // for(var i=0;????;++) - no condition
            if (node.Condition == null)
                return conditions;

            // We need to extract conditions from all compound statements.
            // Формирует список сравнений !=, <, <=, >, >=.
            foreach (var cond in node.Condition.DescendantNodesAndSelf().OfType<BinaryExpressionSyntax>().Where(binary => binary.Kind() == SyntaxKind.NotEqualsExpression ||
                             binary.Kind() == SyntaxKind.LessThanExpression ||
                             binary.Kind() == SyntaxKind.LessThanOrEqualExpression ||
                             binary.Kind() == SyntaxKind.GreaterThanExpression ||
                             binary.Kind() == SyntaxKind.GreaterThanOrEqualExpression))
            {
                // Each comparison is stored in both orders so that n > i pairs (i, n) just as i <
                // n does; for i < n && j != m four pairs are added, and equality comparisons (==)
                // add none.
                conditions.Add(Tuple.Create<SyntaxNode, ExpressionSyntax>(cond.Left, cond.Right));
                conditions.Add(Tuple.Create<SyntaxNode, ExpressionSyntax>(cond.Right, cond.Left));
            }

            return conditions;
        }
    }
}

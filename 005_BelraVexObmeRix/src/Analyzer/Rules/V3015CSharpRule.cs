/*
 * Reports a for loop whose condition reads a control variable of an enclosing loop still being
 * visited, unless the condition also reads one of the loop's own control variables.
 * VisitForStatement collects the loop's control variables, checks its condition against the loops
 * registered in controlVariables, and then registers the loop. The AfterBlockVisit handler removes
 * the loop when its block ends, so only loops that are still open are compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3015CSharpRule : IVisitForStatementRule
    {
        public const string errorCode = "V3015";
        private const uint defaultLevel = 1;

        /// <summary>
        /// Maps each open loop to its control variables, each paired with the node where it was
        /// found.
        /// </summary>
        private Dictionary<ForStatementSyntax, List<Tuple<SyntaxNode, ISymbol>>> controlVariables = new Dictionary<ForStatementSyntax, List<Tuple<SyntaxNode, ISymbol>>>();

        public AnalyzerType AnalyzerType
        {
            get { return AnalyzerType.General; }
        }
        public string ErrorCode { get { return errorCode; } }
        public uint Level { get { return defaultLevel; } }

        public void VisitForStatement(SemanticModelAdapter model, VisitInfo visitInfo, ForStatementSyntax node, AnalysisResults results)
        {
            // Each visit adds one subscription and each handler call removes one, so they pair off
            // one for one.
            visitInfo.AfterBlockVisit += V3015CSharpRule_AfterBlockVisit;

            var currentForControlVariables = SyntaxNodeUtils.CollectControlVariables(model, node);
            // The check runs before registration, so the loop is never compared with its own
            // entry.
            ApplyRuleV3015(model, node, currentForControlVariables, results);

            controlVariables.Add(node, currentForControlVariables);
        }

        private void V3015CSharpRule_AfterBlockVisit(object sender, AfterBlockVisitEventArgs e)
        {
            // Lets unsubscribe from detaching from current block
            ((VisitInfo)sender).AfterBlockVisit -= V3015CSharpRule_AfterBlockVisit;
            var forNode = (ForStatementSyntax)e.Node;
            controlVariables.Remove(forNode);
        }

        private void ApplyRuleV3015(SemanticModelAdapter model, ForStatementSyntax node, List<Tuple<SyntaxNode, ISymbol>> currentForControlVariables, AnalysisResults results)
        {
            if (controlVariables.Count == 0) return;
            if (currentForControlVariables.Count == 0) return;
            // A loop with no condition, such as for (;;), has nothing to check.
            if (node.Condition == null) return;

            // Takes every identifier anywhere in the condition, such as method and member names as
            // well as variables, and each one is resolved to a symbol below.
            var symbols = node.Condition.DescendantNodes().OfType<IdentifierNameSyntax>().ToList();

            var variables = new List<ISymbol>(symbols.Count);
            var conditionVariables = new List<Tuple<SyntaxNode, ISymbol>>(symbols.Count);
            foreach (var symbol in symbols)
            {
                var variable = model.GetSymbol(symbol);
                // Keeps only the first node for each distinct symbol, so i < n && i > 0 yields one
                // entry for i, pointing at its first use.
                if (variables.Contains(variable)) continue;
                variables.Add(variable);
                conditionVariables.Add(Tuple.Create<SyntaxNode, ISymbol>(symbol, variable));
            }

            var suspiciousVariables = new List<Tuple<Tuple<SyntaxNode, ISymbol>, Tuple<SyntaxNode, ISymbol>>>(conditionVariables.Count);

            // Returns false only when the variable is one of this loop's control variables.
            // Otherwise it returns true, after recording a pair if some open loop has the variable
            // as a control variable.
            Func<Tuple<SyntaxNode, ISymbol>, bool> checkConditionals = (variable) =>
            {
                foreach (var control in currentForControlVariables)
                {
                    if (variable.Item2 == control.Item2) return false; // we ignore variables which are used as control variables for the current loop
                }
                foreach (var ctrlVariables in controlVariables)
                {
                    foreach (var ctrlVar in ctrlVariables.Value)
                    {
                        if (variable.Item2 == ctrlVar.Item2)
                        {
                            suspiciousVariables.Add(Tuple.Create(variable, ctrlVar));
                            return true;
                        }
                    }
                }
                return true;
            };

            // A single false discards every pair found so far, including those from earlier
            // variables. With an outer loop controlled by i and an inner condition i < m, i pairs
            // with the outer loop and m matches nothing, so one error results. With j < m && i <
            // n, where j is among the inner control variables, nothing is reported.
            foreach (var variable in conditionVariables)
            {
                if (!checkConditionals(variable))
                {
                    // The condition uses the current loop's own control variable, so there is nothing to report
                    suspiciousVariables.Clear();
                    break;
                }
            }

            if (suspiciousVariables.Count == 0) return;
            // A single pair gets the singular message, carrying both nodes and the variable's
            // name.
            if (suspiciousVariables.Count == 1)
            {
                var info = suspiciousVariables.First();
                results.AppendError(this, new List<SyntaxNode> { info.Item1.Item1, info.Item2.Item1 }, AnalyzerResources.V3015Message, string.Format(AnalyzerResources.V3015VerboseMessage, info.Item1.Item2.Name));
                return;
            }

            // Several pairs become one error; the nodes alternate between condition variable and
            // control variable, and the names are joined with commas.
            var items = new List<SyntaxNode>();
            foreach (var info in suspiciousVariables)
            {
                items.Add(info.Item1.Item1);
                items.Add(info.Item2.Item1);
            }
            results.AppendError(this, items, AnalyzerResources.V3015MessageMultiple, string.Format(AnalyzerResources.V3015VerboseMessageMultiple,
                string.Join(", ", suspiciousVariables.Select(item => item.Item1.Item2.Name))));
        }
    }
}

/*
 * Reports a for loop whose incrementors change a variable that is a control variable of an
 * enclosing loop still being visited, where that enclosing loop's own incrementors also change it.
 * VisitForStatement collects the loop's control variables and the variables its incrementors
 * change, checks them against the loops registered in controlVariables, and then registers the
 * loop itself. The AfterBlockVisit handler removes the loop again, so controlVariables holds only
 * loops whose block has not finished.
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
    public class V3014CSharpRule : IVisitForStatementRule
    {
        public const string errorCode = "V3014";
        private const uint defaultLevel = 1;

        /// <summary>
        /// Maps each registered loop to its control variables, each paired with the syntax node
        /// where it was found; an entry is removed when that loop's block ends.
        /// </summary>
        private Dictionary<ForStatementSyntax, List<Tuple<SyntaxNode, ISymbol>>> controlVariables = new Dictionary<ForStatementSyntax, List<Tuple<SyntaxNode, ISymbol>>>(16);
        /// <summary>
        /// Maps each visited loop to the variables its incrementors change, each paired with its
        /// node; ApplyRuleV3014 reads this for the enclosing loops as well as for the current one.
        /// </summary>
        private Dictionary<ForStatementSyntax, List<Tuple<SyntaxNode, ISymbol>>> changedVariables = new Dictionary<ForStatementSyntax, List<Tuple<SyntaxNode, ISymbol>>>(16);

        public AnalyzerType AnalyzerType
        {
            get { return AnalyzerType.General; }
        }
        public string ErrorCode { get { return errorCode; } }
        public uint Level { get { return defaultLevel; } }

        public void VisitForStatement(SemanticModelAdapter model, VisitInfo visitInfo, ForStatementSyntax node, AnalysisResults results)
        {
            // Each visit adds one subscription and each handler call removes one, so subscriptions
            // and handler calls pair off one for one.
            visitInfo.AfterBlockVisit += V3014CSharpRule_AfterBlockVisit;

            var currentForControlVariables = SyntaxNodeUtils.CollectControlVariables(model, node);
            CollectChangedVariables(model, node, currentForControlVariables);
            // Runs before the Add below, so controlVariables holds only the enclosing loops at
            // this point and never this loop itself.
            ApplyRuleV3014(model, node, currentForControlVariables, results);

            // Registering after the check lets loops nested deeper compare against this one.
            controlVariables.Add(node, currentForControlVariables);
        }

        void V3014CSharpRule_AfterBlockVisit(object sender, AfterBlockVisitEventArgs e)
        {
            // Lets unsubscribe from detaching from current block
            ((VisitInfo)sender).AfterBlockVisit -= V3014CSharpRule_AfterBlockVisit;
            // The key removed is the loop whose block just ended, which leaves the outer loops
            // registered.
            var forNode = (ForStatementSyntax)e.Node;
            controlVariables.Remove(forNode);
        }

        private void CollectChangedVariables(SemanticModelAdapter model, ForStatementSyntax node, List<Tuple<SyntaxNode, ISymbol>> currentForControlVariables)
        {
            // Every loop gets an entry, even one with no incrementors, so the indexer lookup for
            // an enclosing loop in ApplyRuleV3014 finds a key.
            changedVariables.Add(node, new List<Tuple<SyntaxNode, ISymbol>>(4));
            foreach (var incrementor in node.Incrementors)
            {
                // A fresh collector is used per incrementor and its results are appended, so a
                // variable changed by two incrementors may appear more than once.
                var collector = new SyntaxNodeUtils.ChangedVariablesCollector(model);
                collector.Visit(incrementor);
                changedVariables[node].AddRange(collector.Variables);
            }
        }

        private void ApplyRuleV3014(SemanticModelAdapter model, ForStatementSyntax node, List<Tuple<SyntaxNode, ISymbol>> currentForControlVariables, AnalysisResults results)
        {
            // No enclosing loop is registered, as for an outermost loop, so there is nothing to
            // conflict with.
            if (controlVariables.Count == 0) return;
            if (currentForControlVariables.Count == 0) return;

            // Each entry pairs the changed variable from this loop's incrementor with the matching
            // control variable of an enclosing loop.
            var suspiciousVariables = new List<Tuple<Tuple<SyntaxNode, ISymbol>, Tuple<SyntaxNode, ISymbol>>>();

            // Records at most one pair per call: the first enclosing loop, in dictionary
            // enumeration order, that both changes the variable in its incrementors and has it as
            // a control variable.
            Action<Tuple<SyntaxNode, ISymbol>> checkConditionals = (variable) =>
            {
                foreach (var control in currentForControlVariables)
                {
                    if (variable.Item2 == control.Item2) return; // we ignore variables which are used as control variables for the current loop
                }
                foreach (var ctrlVariables in controlVariables)
                {
                    var contains = false;
                    var changedVars = changedVariables[ctrlVariables.Key];
                    foreach(var variable2 in changedVars) {
                        if(variable2.Item2 == variable.Item2) {
                            contains = true;
                        }
                    }

                    // Skips an enclosing loop whose incrementors do not change the
                    // variable, so later enclosing loops are still examined for it.
                    if (!contains) continue;

                    // Suppose an outer loop has control variable i and its incrementor is i++, and
                    // an inner loop's incrementor is also i++ while its own control variables
                    // exclude i; this yields one pair for i.
                    foreach (var ctrlVar in ctrlVariables.Value)
                    {
                        if (variable.Item2 == ctrlVar.Item2)
                        {
                            suspiciousVariables.Add(Tuple.Create(variable, ctrlVar));
                            return;
                        }
                    }
                }
            };

            foreach (var variable in changedVariables[node])
            {
                checkConditionals(variable);
            }

            if (suspiciousVariables.Count == 0) return;
            // A single pair gets the singular message, carrying both nodes and the variable's
            // name.
            if (suspiciousVariables.Count == 1)
            {
                var info = suspiciousVariables.First();
                results.AppendError(this, new List<SyntaxNode> { info.Item1.Item1, info.Item2.Item1 }, AnalyzerResources.V3014Message, string.Format(AnalyzerResources.V3014VerboseMessage, info.Item1.Item2.Name));
                return;
            }

            // Several pairs are flattened into one error; the nodes alternate between changed
            // variable and control variable, and the names are joined with commas.
            var items = new List<SyntaxNode>();
            foreach (var info in suspiciousVariables)
            {
                items.Add(info.Item1.Item1);
                items.Add(info.Item2.Item1);
            }
            results.AppendError(this, items, AnalyzerResources.V3014MessageMultiple, string.Format(AnalyzerResources.V3014VerboseMessageMultiple,
                string.Join(", ", suspiciousVariables.Select(item => item.Item1.Item2.Name))));
        }
    }
}

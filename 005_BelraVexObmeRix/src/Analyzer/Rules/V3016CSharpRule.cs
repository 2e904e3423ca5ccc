/*
 * Reports a 'for' loop whose control variable is the same symbol as a control variable of an
 * enclosing 'for' that is still open. VisitForStatement collects the current loop's control
 * variables and checks them against every loop held in forStatements and controlVariables. It then
 * adds the current loop to both collections, and the AfterBlockVisit handler removes it again. The
 * two collections therefore act as a stack of open loops shared across calls. A match is not
 * reported when a statement after the inner loop leaves the outer loop (return, throw, goto, a
 * break of that loop, or a call annotated as not returning).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Annotations;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
  /// <summary>
  /// Inspect the 'for' statement. There can be several loop counters that are defined in control variables bunch. 
  /// It is an error if some counters come across in both step and expression parts of this statement.
  /// Also, be attentive: new intricate loop counters' list is formed at every 'for' statement's analysis.
  /// </summary>
  public class V3016CSharpRule : IVisitForStatementRule
  {
    public const string errorCode = "V3016";

    /// <summary>
    /// Default level of this diagnostic message.
    /// </summary>
    private const uint defaultLevel = 1;

    /// <summary>
    /// Maps each open enclosing loop to its control variables as (syntax node, symbol) pairs;
    /// entries are added after checking and removed in the AfterBlockVisit handler.
    /// </summary>
    Dictionary<ForStatementSyntax, List<Tuple<SyntaxNode, ISymbol>>> controlVariables =
        new Dictionary<ForStatementSyntax, List<Tuple<SyntaxNode, ISymbol>>>();
    /// <summary>
    /// Open loops in visit order; the last item is the innermost, which is why the handler removes
    /// from the end.
    /// </summary>
    List<ForStatementSyntax> forStatements = new List<ForStatementSyntax>();

    #region IDiagnosticable implementation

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
      get
      {
        return defaultLevel;
      }
    }

    #endregion

    #region IVisitForStatementRule implementation

    public void VisitForStatement(SemanticModelAdapter model, VisitInfo visitInfo, ForStatementSyntax node, AnalysisResults results)
    {
      // One subscription is made per visited loop, and each handler call unsubscribes itself and
      // removes one loop.
      visitInfo.AfterBlockVisit += V3016CSharpRule_AfterBlockVisit;

      var currentForControlVariables = SyntaxNodeUtils.CollectControlVariables(model, node);

      // Runs before the current loop is added, so it is compared only with enclosing loops and
      // never with itself.
      ApplyRuleV3016(model, node, currentForControlVariables, results);

      controlVariables.Add(node, currentForControlVariables);
      forStatements.Add(node);
    }

    private void V3016CSharpRule_AfterBlockVisit(object sender, AfterBlockVisitEventArgs e)
    {
      ((VisitInfo)sender).AfterBlockVisit -= V3016CSharpRule_AfterBlockVisit;

      var node = (ForStatementSyntax)e.Node;

      controlVariables.Remove(node);
      // Removes the last entry rather than looking up the node, so it relies on loops closing in
      // reverse of their opening order.
      forStatements.RemoveAt(forStatements.Count - 1);
    }

    #endregion

    /// <summary>
    /// Realization of rule V3016.
    /// </summary>
    /// <param name="model">Semantic model adapter.</param>
    /// <param name="node">'for' statement node.</param>
    /// <param name="results">Data storage.</param>
    private void ApplyRuleV3016(
      SemanticModelAdapter model,
      ForStatementSyntax node,
      List<Tuple<SyntaxNode, ISymbol>> currentForControlVariables,
      AnalysisResults results)
    {
      // There are no control variables.
      if (controlVariables.Count == 0) return;

      // There are no control variables.
      if (currentForControlVariables.Count == 0) return;

      // Check all control variables.
      var currentForApplicableVariables =
        new List<Tuple<Tuple<SyntaxNode, ISymbol>, Tuple<SyntaxNode, ISymbol>>>(currentForControlVariables.Count);
      // Records every (outer, current) pair that shares a symbol; e.g. an outer 'for (i...; j...)'
      // and an inner 'for (i...)' give one pair, for i.
      foreach (var currentVar in currentForControlVariables)
      {
        foreach (ForStatementSyntax parentForNode in forStatements)
        {
          foreach (var assignedVar in controlVariables[parentForNode])
          {
            if (assignedVar.Item2 == currentVar.Item2)
            {
              currentForApplicableVariables.Add(Tuple.Create(assignedVar, currentVar));
            }
          }
        }
      }
      if (currentForApplicableVariables.Count == 0) return;
      // The exception check runs only once a match exists, since it scans the statements that
      // follow the loop.
      if (isExceptionalCase(model, node, currentForControlVariables)) return;
      if (currentForApplicableVariables.Count == 1)
      {
        var var = currentForApplicableVariables.First();
        // Reports the inner loop's occurrence first, then the outer one.
        results.AppendError(this, new List<SyntaxNode>() { var.Item2.Item1 , var.Item1.Item1 },
          AnalyzerResources.V3016Message,
          string.Format(AnalyzerResources.V3016VerboseMessage, var.Item2.Item2.Name));
      }
      else
      {
        List<SyntaxNode> nodes = new List<SyntaxNode>();
        foreach (var var in currentForApplicableVariables)
        {
          nodes.Add(var.Item2.Item1);
          nodes.Add(var.Item1.Item1);
        }
        // Nodes are listed in inner/outer pairs; a name appears twice in the message if it matched
        // in two enclosing loops.
        results.AppendError(this, nodes,
          AnalyzerResources.V3016MessageMultiple,
          string.Format(AnalyzerResources.V3016VerboseMessageMultiple,
            string.Join(", ", currentForApplicableVariables.Select(item => item.Item2.Item2.Name))));
      }
    }

    /// <summary>
    /// True when a statement after the inner loop in the same block leaves the enclosing loop, so
    /// the shared counter's change does no harm. A loop not placed directly in a block gives false.
    /// </summary>
    private bool isExceptionalCase(
      SemanticModelAdapter model,
      ForStatementSyntax forNode,
      List<Tuple<SyntaxNode, ISymbol>> currentForControlVariables)
    {
      // Check an exceptional case when loop counter is changed in this for and in next(nested) for.
      BlockSyntax forParent = forNode.Parent as BlockSyntax;
      if (forParent == null) return false;

      bool currentForNodeFinded = false;
      foreach (var node in forParent.ChildNodes())
      {
        if (node == forNode)
        {
          currentForNodeFinded = true;
          continue;
        }
        if (!currentForNodeFinded) continue;
        if (node is ReturnStatementSyntax || node is ThrowStatementSyntax ||
            node is GotoStatementSyntax) return true;
        if (node is BreakStatementSyntax)
        {
          // Walks up to find what the break exits; a while, do or switch reached first owns the
          // break, so there is no exception.
          for (SyntaxNode parentNode = node.Parent; parentNode != null; parentNode = parentNode.Parent)
          {
            if (parentNode is WhileStatementSyntax || parentNode is DoStatementSyntax
              || parentNode is SwitchStatementSyntax) return false;
            var parentFor = parentNode as ForStatementSyntax;
            // The nearest tracked 'for' decides the result: true only if it shares a control
            // variable with the inner loop.
            if (parentFor != null && controlVariables.ContainsKey(parentFor))
            {
              foreach (var assignedVar in controlVariables[parentFor])
              {
                foreach (var currentVar in currentForControlVariables)
                {
                  if (assignedVar.Item2 == currentVar.Item2) return true;
                }
              }
              return false;
            }
          }
        }
        var expressionNode = node as ExpressionStatementSyntax;
        if (expressionNode != null)
        {
          var invacationNode = expressionNode.Expression as InvocationExpressionSyntax;

          if (invacationNode != null)
          {
            // A call statement to a method whose annotation says control is not returned also
            // counts as leaving.
            if (model.CheckMethodAnnotation(invacationNode, (CSharpMethodAnnotation annotation) => {
                return annotation.IsControlNotReturned;
            }))
            {
              return true;
            }
          }
        }
      }
      return false;
    }
  }
}

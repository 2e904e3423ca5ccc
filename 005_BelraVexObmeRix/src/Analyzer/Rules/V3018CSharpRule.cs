using System;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
  /// <summary>
  /// Inspect the if(E) statement and report suspicious else-if statements.
  /// </summary>
  public class V3018CSharpRule : IVisitIfStatementRule
  {
    public const string errorCode = "V3018";

    /// <summary>
    /// Default level of this diagnostic message.
    /// </summary>
    private const uint defaultLevel = 2;

    /// <summary>
    /// Current level of this diagnostic message.
    /// </summary>
    private uint level = defaultLevel;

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
      get { return level; }
    }

    #endregion

    #region IVisitIfStatementRule implementation

    public void VisitIfStatement(SemanticModelAdapter model, VisitInfo visitInfo, IfStatementSyntax node, AnalysisResults results)
    {

      if (ApplyRuleV3018(model, node))
      {
        results.AppendError(this, node
          , AnalyzerResources.V3018Message, "");
      }

    }

    #endregion 
    /// <summary>
    /// Realization of rule V3018.
    /// </summary>
    /// <param name="node">Node that visitor came across.</param>
    private bool ApplyRuleV3018(SemanticModelAdapter model, IfStatementSyntax node)
    {

      // Only statements directly inside a braced block have a previous sibling to compare with.
      if (!(node.Parent is BlockSyntax)) return false;
      var blockParent = (BlockSyntax)node.Parent;
      var nodeList = blockParent.Statements;
      int indexOfNode = nodeList.IndexOf(node);
      // IndexOf returns 0 for the first statement, which has no predecessor.
      if (indexOfNode == 0) return false;
      var prevNode = nodeList.ElementAt(indexOfNode - 1);

      BlockSyntax prevBlock;

      // A previous 'if' on the same line as this one is excluded. That likely covers code written
      // entirely on one line.
      if (prevNode is IfStatementSyntax
        && prevNode.GetLineNumber() != node.GetLineNumber())
      { // Check Next if stmt.
        var iif = (IfStatementSyntax)prevNode;
        // Walks the else-if chain to its last branch, whose closing brace is the one next to this
        // 'if'.
        while ((iif.Else != null) && (iif.Else.Statement is IfStatementSyntax)) // Check else-if
        { // Skip normal else-if.
          iif = (IfStatementSyntax)iif.Else.Statement;
        }

        // Fires when the last branch's closing brace shares a line with the new 'if', as in '} if
        // (x)'. That layout reads like a missing 'else'.
        if ((prevBlock = (iif.Statement as BlockSyntax)) != null 
          && (prevBlock.CloseBraceToken.GetLineNumber() == node.GetLineNumber()))
        { // Only LBrace-to-RBrace substatements are handled. No braceless.
          // Ignore "return if" pattern.
          if ((prevBlock.Statements.Count > 0) && ((prevBlock.Statements.Last() as ReturnStatementSyntax) != null))
          {
            // A branch ending in 'return' makes a following plain 'if' behave like an else-if
            // anyway.
            return false;
          }
          return true;
        }
      }
      return false;
    }
  }
}

using System;
using System.Collections.Generic;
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
  /// Inspect '||' expressions. An operand is redundant if it is also a part of another operand that is an '&&'
  /// expression, e.g. 'A || (A && B)'. Operands that call 'ReadNext' are not reported.
  /// </summary>
  public class V3017CSharpRule : IVisitBinaryExpressionRule
  {
    public const string errorCode = "V3017";

    /// <summary>
    /// Default level of this diagnostic message.
    /// </summary>
    private const uint defaultLevel = 2;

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
      get { return defaultLevel; }
    }

    #endregion

    #region IVisitBinaryExpressionRule implementation

    public void VisitBinaryExpression(SemanticModelAdapter model, VisitInfo visitInfo, BinaryExpressionSyntax node, AnalysisResults results)
    {
      List<SyntaxNode> errNodes;

      if (ApplyRuleV3017(model, node, out errNodes))
      {
        foreach (var errIn in errNodes)
        {
          results.AppendError( this
            , errIn
            , AnalyzerResources.V3017Message
            , string.Format(AnalyzerResources.V3017VerboseMessage, errIn.ToString()));
        }
      }

    }

    #endregion

    private bool ApplyRuleV3017(SemanticModelAdapter model, BinaryExpressionSyntax node, out List<SyntaxNode> errNodes)
    {
      var line = node.GetLineNumber();
      errNodes = new List<SyntaxNode>();

      // Only '||' chains are inspected. Any other binary expression yields no errors.
      if (!node.IsKind(SyntaxKind.LogicalOrExpression)) return false;
      var operandList = new List<ExpressionSyntax>();
      var operatorList = new List<ExpressionSyntax>();
      // Populate operandList and operatorList
      SyntaxNodeUtils.ParseBooleanBinaryExpression(model, operandList, operatorList, node, node.OperatorToken);
      // Skip the whole expression if there is at least one invocation that has a reference to invoked method (..., out ...)
      if (node.DescendantNodes()
        .OfType<InvocationExpressionSyntax>()
        .Any(p => IsRefOutInvocation(p))) return false;
      // Filter all the operands within expression that can be skipped if checking a semantic model logic
      // The operands list is formed in the order of their appearance within an expression
      for (var op1 = 0; op1 < operandList.Count - 1; op1++)
      {
        for (var op2 = op1 + 1; op2 < operandList.Count; op2++)
        {
          // Each unordered pair is tested in both directions, because either operand may be the
          // '&&' that contains the other.
          if (((operandList[op1] is BinaryExpressionSyntax) && (IsLogicalAndContainsExpr(model, operandList[op2], (BinaryExpressionSyntax)operandList[op1])))
              || ((operandList[op2] is BinaryExpressionSyntax) && (IsLogicalAndContainsExpr(model, operandList[op1], (BinaryExpressionSyntax)operandList[op2]))))
          {
            // Operands that call 'ReadNext' read new data on each evaluation, so a repeat is not
            // redundant.
            if (!IsInvocationNameEqStr(GetInvocation(operandList[op1]), "ReadNext")
              && !IsInvocationNameEqStr(GetInvocation(operandList[op2]), "ReadNext"))
            {
              // The shorter text is reported as the redundant part. For 'A || (A && B)' that is
              // 'A'. A node can appear more than once if it pairs with several operands.
              errNodes.Add(operandList[op1].ToString().Length < operandList[op2].ToString().Length ? operandList[op1] : operandList[op2]);
            }
          }
        }
      }

      return (errNodes.Count > 0);
    }

    // Check if 'expr' is a part of 'binExpr'. The only '&&' operation has been processed.
    private bool IsLogicalAndContainsExpr(SemanticModelAdapter model, ExpressionSyntax expr, BinaryExpressionSyntax binExpr)
    {
      if (expr is BinaryExpressionSyntax)
      {
        // For two binary operands either one may be the '&&'. For example '(A && B) || ((A && B)
        // && C)'.
        return (binExpr.IsKind(SyntaxKind.LogicalAndExpression) && IsExprPartOfBinExpr(model, (BinaryExpressionSyntax)expr, binExpr))
         || (((BinaryExpressionSyntax)expr).IsKind(SyntaxKind.LogicalAndExpression) && IsExprPartOfBinExpr(model, binExpr, (BinaryExpressionSyntax)expr));
      }
      if (!binExpr.IsKind(SyntaxKind.LogicalAndExpression)) return false;
      return IsExprPartOfBinExpr(model, expr, binExpr);
    }

    // Wrapper for calling binary expression nodes comparison.
    private bool IsExprPartOfBinExpr(SemanticModelAdapter model, ExpressionSyntax expr, BinaryExpressionSyntax binExpr)
    {
      var options = SyntaxNodeUtils.NodesComparrisonOptions.CompareByExpressionValue
        | SyntaxNodeUtils.NodesComparrisonOptions.CompareEnumsByValue
        | SyntaxNodeUtils.NodesComparrisonOptions.CompareConstByValue
        | SyntaxNodeUtils.NodesComparrisonOptions.CompareLiteralByValue
        | SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueRest
        | SyntaxNodeUtils.NodesComparrisonOptions.IgnoreVolatile;
      // Only the direct Left and Right operands are compared. In 'A && B && C', which parses as
      // '(A && B) && C', 'A' is not found at this level.
      return SyntaxNodeUtils.CompareExpressions(model, expr, binExpr.Left, options)
          || SyntaxNodeUtils.CompareExpressions(model, expr, binExpr.Right, options);
    }

    // Check if argument sof invocation expression contains pass-by-reference.
    private bool IsRefOutInvocation(InvocationExpressionSyntax expr)
    {
      // A missing keyword token has a null Value, so this is true only for arguments written with
      // ref or out.
      return (expr.ArgumentList.Arguments.Any(p => p.RefOrOutKeyword.Value != null));
    }

    // Check if invocation name is the same as 'str' string (expr could contain an instance qualification).
    private bool IsInvocationNameEqStr(InvocationExpressionSyntax expr, string str)
    {
      if (expr == null) return false;
      string ExcName;
      if (expr.Expression.IsKind(SyntaxKind.IdentifierName)) // SimpleNameSyntax, ReadNext(...)
      {
        ExcName = expr.Expression.ToString();
      }
      else if (expr.Expression.IsKind(SyntaxKind.SimpleMemberAccessExpression)) // MemberAccessExpressionSyntax, obj.ReadNext(...)
      {
        ExcName = ((MemberAccessExpressionSyntax)(expr.Expression)).Name.Identifier.ValueText;
      }
      else if (expr.Expression.IsKind(SyntaxKind.GenericName)) // GenericNameSyntax, ReadNext<T>(...)
      {
        ExcName = ((GenericNameSyntax)(expr.Expression)).Identifier.ValueText;
      }
      else return false;
      return (String.Equals(ExcName, str));
    }

    private InvocationExpressionSyntax GetInvocation(ExpressionSyntax expr)
    {
      if (expr.IsKind(SyntaxKind.InvocationExpression))
      {
        return expr as InvocationExpressionSyntax;
      }

      else if (expr.IsKind(SyntaxKind.LogicalNotExpression))
      {
        // '!ReadNext()' is unwrapped so negated calls are also recognised.
        return (expr as PrefixUnaryExpressionSyntax).Operand as InvocationExpressionSyntax ;
      }

      return null;
    }
  }
}

/*
 * Reports binary expressions whose boolean value comes out the same for every combination of
 * values tried for the variables they compare. VisitBinaryExpression runs
 * V3022VariablesAndConstantsCollector to gather the compared variables and constants.
 * CollectAllConstants turns these into a list of candidate values per variable, chosen by type.
 * VariableIndexPair.IncrementIndexes then steps through every combination, and a fresh
 * V3022ExpressionEvaluator computes the expression bottom-up for each one. A warning is added only
 * when all combinations yield the same bool. The shared Disable flag is set on entering a binary
 * expression or an assert-style invocation, and AfterBlockVisit handlers that unsubscribe
 * themselves after one call clear it.
 */
namespace BelraVex.ObmeRix.Analyzer.Rules
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Numerics;
  using Core;
  using Core.Utils;
  using Core.Walkers;
  using Base;

  using CommonTypes;
  using Microsoft.CodeAnalysis;
  using Microsoft.CodeAnalysis.CSharp;
  using Microsoft.CodeAnalysis.CSharp.Syntax;

  /// <summary>
  /// V3022. Expression is always true/false.
  /// </summary>
  public class V3022CSharpRule : IVisitBinaryExpressionRule, IVisitInvocationExpressionRule, IDisableableRule
  {
    /// <summary>
    /// V3022. Expression is always true/false.
    /// </summary>
    public const string errorCode = "V3022";

    /// <summary>
    /// Default level
    /// </summary>
    public const uint DefaultLevel = 1;

    /// <summary>
    /// Level
    /// </summary>
    public uint Level { get; private set; } = DefaultLevel;

    /// <summary>
    /// Type of analyzer
    /// </summary>
    public AnalyzerType AnalyzerType => BelraVex.ObmeRix.CommonTypes.AnalyzerType.General;

    /// <summary>
    /// Diagnostic code in such format Vxxx.
    /// </summary>
    public string ErrorCode => errorCode;

    /// <summary>
    /// Determines if the search for errors should be stopped in node
    /// </summary>
    public bool Disable { get; private set; }

    #region Collectors

    /// <summary>
    /// Collector of variables used in the expression
    /// </summary>
    private class V3022IndexedVariableCollector : CSharpSyntaxWalker
    {
      /// <summary>
      /// Semantic model
      /// </summary>
      protected SemanticModelAdapter Model { get; private set; }

      /// <summary>
      /// Expression
      /// </summary>
      protected ExpressionSyntax Expression { get; private set; }

      /// <summary>
      /// Type
      /// </summary>
      protected SpecialType Type { get; private set; }

      /// <summary>
      /// Flag that the type of a variable or a field is nullable
      /// </summary>
      protected bool IsNullable { get; private set; }

      /// <summary>
      /// Success value
      /// </summary>
      protected bool? Success { get; private set; }

      /// <summary>
      /// Indexed Variable
      /// </summary>
      public IndexedVariable IndexedVariable
      {
        // The variable is produced only when Success is true. The first collected node sets it to
        // true and nothing sets it back. Any nested binary or invocation forces it to false, so 'a
        // + b' or 'Foo()' gives null even if identifiers were also met.
        get
        {
          // Success stays null when the walk met no identifier, member access or element access,
          // for example for a literal like 5; that case also yields null.
          if (this.Success.HasValue && this.Success.Value)
            return new IndexedVariable(this.Model, this.Expression, this.Type, this.IsNullable);

          return null;
        }
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="model">Semantic model</param>
      public V3022IndexedVariableCollector(SemanticModelAdapter model)
        : base(depth: SyntaxWalkerDepth.Node)
      {
        // SyntaxWalkerDepth.Node makes the walker visit nodes only, not tokens or trivia. A
        // collector serves one walk, because its properties keep the state of the last walk.
        this.Model = model;
      }

      /// <summary>
      /// Records a candidate operand. Each call overwrites Expression and Type, so if a walk meets
      /// several candidates, for example both branches of a conditional, the last one visited is
      /// the one reported. Success is set only while still undecided, so a false left by a nested
      /// binary or invocation is kept.
      /// </summary>
      private void CollectVariable(ExpressionSyntax expression)
      {
        this.Expression = expression;

        this.ComputeType(expression);

        if (!this.Success.HasValue)
          this.Success = true;
      }

      /// <summary>
      /// Reduces the operand's type to a SpecialType that CollectAllConstants can switch on: enums
      /// map to their underlying type, and Nullable&lt;T&gt; maps to T with IsNullable set.
      /// Example: an 'int?' field gives System_Int32 with IsNullable true, and an enum declared ':
      /// byte' gives System_Byte. When the semantic model returns no type, Type and IsNullable keep
      /// their current values.
      /// </summary>
      private void ComputeType(SyntaxNode node)
      {
        var type = this.Model.GetTypeInfo(node);

        if (type.Type == null)
          return;

        // Types other than the predefined ones give SpecialType.None. These land in the default
        // branch of CollectAllConstants and are tried only as null and as a non-null object.
        this.Type = type.Type.SpecialType;

        INamedTypeSymbol namedType = type.Type as INamedTypeSymbol;

        if (namedType != null && namedType.EnumUnderlyingType != null)
          this.Type = namedType.EnumUnderlyingType.SpecialType;

        // Any named type whose simple name is Nullable is treated as the nullable wrapper; the
        // namespace is not checked.
        bool isNullable = namedType != null && namedType.Name == "Nullable";

        // The argument-count guard keeps First() from throwing. The first type argument's special
        // type replaces the wrapper's own, which is None.
        if (isNullable && namedType.TypeArguments.Count() > 0)
          this.Type = namedType.TypeArguments.First().SpecialType;

        this.IsNullable = isNullable;
      }

      /// <summary>
      /// No base call is made, so the walk stops here and the identifier itself becomes the
      /// candidate.
      /// </summary>
      public override void VisitIdentifierName(IdentifierNameSyntax node)
      {
        this.CollectVariable(node);
      }

      /// <summary>
      /// For 'x.Value' or 'x.HasValue' on a Nullable identifier, the walk descends to 'x', so
      /// 'x.Value &gt; 0' and 'x == null' share one variable. Any other member access, such as
      /// 'this.count', is taken whole without descending.
      /// </summary>
      public override void VisitMemberAccessExpression(MemberAccessExpressionSyntax node)
      {
        if (IsNullableProperty(this.Model, node, new List<string> { "Value"
                                                                  , "HasValue" }))
        {
          // Name of the property Nullable<>.Value or Nullable<>.HasValue,
          // go into the node expression Nullable<>

          node.Expression.Accept(this);
        }
        else
        {
          this.CollectVariable(node);
        }
      }

      /// <summary>
      /// The whole indexed access, such as 'arr[i]', is one candidate; the index expression is not
      /// walked.
      /// </summary>
      public override void VisitElementAccessExpression(ElementAccessExpressionSyntax node)
      {
        this.CollectVariable(node);
      }

      /// <summary>
      /// No base call: an operand such as 'a + 1' yields no variable. Comparisons on arithmetic
      /// results therefore get no candidate values, and the evaluator leaves them unevaluated.
      /// </summary>
      public override void VisitBinaryExpression(BinaryExpressionSyntax node)
      {
        // Stop collecting variables in a nested expression
        this.Success = false;
      }

      /// <summary>
      /// Calls are handled the same way: in "s.Trim() == """ the left side yields no variable.
      /// </summary>
      public override void VisitInvocationExpression(InvocationExpressionSyntax node)
      {
        // Stop collecting variables in a nested expression
        this.Success = false;
      }
    }

    /// <summary>
    /// Collector of variables and constants used in the expression
    /// </summary>
    private class V3022VariablesAndConstantsCollector : CSharpSyntaxWalker
    {
      /// <summary>
      /// Semantic model
      /// </summary>
      protected SemanticModelAdapter Model { get; private set; }

      /// <summary>
      /// Root binary expression
      /// </summary>
      protected BinaryExpressionSyntax Root { get; private set; }

      /// <summary>
      /// The collection of variables in the comparison
      /// </summary>
      public List<IndexedVariable> Variables { get; private set; } = new List<IndexedVariable>(16);

      /// <summary>
      /// The collection of constants in the comparison
      /// </summary>
      public List<object> Constants { get; private set; } = new List<object>(16);

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="model">Semantic model</param>
      /// <param name="root">Root binary expression</param>
      public V3022VariablesAndConstantsCollector(SemanticModelAdapter model, BinaryExpressionSyntax root)
        : base(depth: SyntaxWalkerDepth.Node)
      {
        this.Model = model;
        this.Root = root;
      }

      /// <summary>
      /// The base call comes first, so the walk is post-order. Nested comparisons inside &amp;&amp;
      /// or || are paired before the outer node, and with depth Node every binary in the tree is
      /// reached.
      /// </summary>
      public override void VisitBinaryExpression(BinaryExpressionSyntax node)
      {
        base.VisitBinaryExpression(node);

        var kind = node.Kind();

        // Only comparisons and the short-circuit operators pair operands with constants;
        // arithmetic nodes such as '+' add nothing. Example: 'x > 5 && y == 0' yields variables x
        // and y and constants 5 and 0. The && node adds nothing, since its operands are binaries
        // and have no constant value.
        if (kind == SyntaxKind.LogicalOrExpression
         || kind == SyntaxKind.LogicalAndExpression
         || kind == SyntaxKind.EqualsExpression
         || kind == SyntaxKind.NotEqualsExpression
         || kind == SyntaxKind.GreaterThanExpression
         || kind == SyntaxKind.GreaterThanOrEqualExpression
         || kind == SyntaxKind.LessThanExpression
         || kind == SyntaxKind.LessThanOrEqualExpression)
        {
          // Both orders are tried, so '5 < x' and 'x < 5' give the same variable and constant.
          this.CollectVariableAndConstant(node.Left, node.Right);
          this.CollectVariableAndConstant(node.Right, node.Left);
        }
      }

      /// <summary>
      /// node1 is tried as a variable and node2 as a constant, independently. So '1 == 2' adds two
      /// constants and no variable, while 'x == y' adds two variables and no constant.
      /// </summary>
      private void CollectVariableAndConstant(SyntaxNode node1, SyntaxNode node2)
      {
        var variable = this.GetVariableFromExpression(node1);

        // Contains relies on IndexedVariable.Equals, which compares expressions by value, so 'x'
        // met in several comparisons is kept once. Constants are not deduplicated and may be of
        // any type; CollectAllConstants filters them per variable.
        if (variable != null && !this.Variables.Contains(variable))
          this.Variables.Add(variable);

        var constant = this.Model.GetConstantValue(node2);

        if (constant.HasValue)
          this.Constants.Add(constant.Value);
      }

      /// <summary>
      /// A fresh collector is used for each operand, because a collector's result depends on
      /// everything its walk has seen.
      /// </summary>
      private IndexedVariable GetVariableFromExpression(SyntaxNode expression)
      {
        var collector = new V3022IndexedVariableCollector(this.Model);

        collector.Visit(expression);

        return collector.IndexedVariable;
      }
    }

    #endregion

    #region Evaluators

    /// <summary>
    /// Expression evaluator with different values of the indexed variables
    /// </summary>
    private class V3022ExpressionEvaluator : CSharpSyntaxWalker
    {
      /// <summary>
      /// Type of processed expression node
      /// </summary>
      public enum NodeType
      {
        General,
        Identifier,
        Constant
      }

      /// <summary>
      /// Semantic model
      /// </summary>
      protected SemanticModelAdapter Model { get; private set; }

      /// <summary>
      /// Root binary expression
      /// </summary>
      protected BinaryExpressionSyntax Root { get; private set; }

      /// <summary>
      /// Dictionary, which associates the values stored in the indexed variables with their nodes in the syntax tree
      /// </summary>
      protected Dictionary<SyntaxNode, object> Results { get; private set; } = new Dictionary<SyntaxNode, object>(16);

      /// <summary>
      /// Dictionary of variables and their values
      /// </summary>
      protected Dictionary<IndexedVariable, object> Values { get; private set; }

      /// <summary>
      /// Information message level
      /// </summary>
      public uint MessageLevel { get; private set; } = DefaultLevel;

      /// <summary>
      /// Number of operators && in the expression
      /// </summary>
      public int LogicalAndOperatorCount { get; private set; }

      /// <summary>
      /// Number of operators || in the expression
      /// </summary>
      public int LogicalOrOperatorCount { get; private set; }

      /// <summary>
      /// Stands for 'e * e', whose value is unknown but never negative. It is compared by
      /// reference, so it cannot equal any real value, and ConvertToInteger, ConvertToDouble and
      /// ConvertToDecimal all return null for it.
      /// </summary>
      private static object SquareMark = new object();

      /// <summary>
      /// Stands for the negation of a square, which is never positive; unary minus swaps the two
      /// marks.
      /// </summary>
      private static object NegativeSquareMark = new object();

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="model">Semantic model</param>
      /// <param name="root">Root binary expression</param>
      /// <param name="values">Dictionary of variables and their values</param>
      public V3022ExpressionEvaluator(SemanticModelAdapter model, BinaryExpressionSyntax root, Dictionary<IndexedVariable, object> values)
        : base(depth: SyntaxWalkerDepth.Node)
      {
        // Values fixes one combination of candidate values. Results grows during a walk through
        // Add, which throws on a repeated key, so each combination needs its own evaluator.
        this.Model = model;
        this.Root = root;
        this.Values = values;
      }

      /// <summary>
      /// Looks the node up as a variable. The two-argument IndexedVariable has type None, but
      /// equality compares only expressions, so it matches the collected variable. A node missing
      /// from Values gets no result, which leaves every enclosing node unevaluated.
      /// </summary>
      private void AddResult(ExpressionSyntax node)
      {
        IndexedVariable id = new IndexedVariable(this.Model, node);

        if (this.Values.ContainsKey(id))
        {
          var typeInfo = this.Model.GetTypeInfo(node);

          // Values of integer-typed variables are wrapped, and ConvertToDouble and
          // ConvertToDecimal return null for a wrapper holding a BigInteger, so such a variable
          // enters only integer comparisons. Example: with int i set to 3, 'i < 2.5' gets no
          // result in any stage, so the root stays unevaluated and nothing is reported. Char
          // variables are not in this list and keep a bare BigInteger.
          if (typeInfo.Type != null
           && (typeInfo.Type.SpecialType == SpecialType.System_SByte
            || typeInfo.Type.SpecialType == SpecialType.System_Byte
            || typeInfo.Type.SpecialType == SpecialType.System_Int16
            || typeInfo.Type.SpecialType == SpecialType.System_UInt16
            || typeInfo.Type.SpecialType == SpecialType.System_Int32
            || typeInfo.Type.SpecialType == SpecialType.System_UInt32
            || typeInfo.Type.SpecialType == SpecialType.System_Int64
            || typeInfo.Type.SpecialType == SpecialType.System_UInt64))
          {
            this.Results.Add(node, new IntegerVariableWrapper(this.Values[id]));
          }
          else
          {
            this.Results.Add(node, this.Values[id]);
          }
        }
      }

      /// <summary>
      /// Comparison of the result for an subexpression with root result
      /// </summary>
      /// <param name="totalResult">Root result</param>
      /// <returns>
      /// Returns false if there is no complete expression result in the dictionary of subexpression results.
      /// Returns true if a complete expression result added to the dictionary.
      /// Returns true if the subexpression result matches the root expression result.
      /// Returns false if the subexpression result does not match the root expression result.
      /// </returns>
      public bool CompareWithTotalResult(ref bool? totalResult)
      {
        // VisitBinaryExpression calls this once per combination, passing the same totalResult each
        // time. The first bool result fixes it, and later ones must equal it. A root with no
        // result, or with a non-bool one such as a number, returns false and ends the search
        // without a report.
        if (!this.Results.ContainsKey(this.Root))
          return false;

        object result = this.Results[this.Root];

        if (!(result is bool))
          return false;

        if (!totalResult.HasValue)
        {
          totalResult = (bool)result;
          return true;
        }

        return totalResult.Value == (bool)result;
      }

      #region Visit nodes

      /// <summary>
      /// Identifiers are looked up as variables only. An identifier that is not among the collected
      /// variables gets no result.
      /// </summary>
      public override void VisitIdentifierName(IdentifierNameSyntax node)
      {
        this.AddResult(node);
      }

      /// <summary>
      /// Literals get their compile-time constant, so '5', '"a"' and 'true' evaluate directly; a
      /// literal has no child nodes for the base call to visit.
      /// </summary>
      public override void VisitLiteralExpression(LiteralExpressionSyntax node)
      {
        base.VisitLiteralExpression(node);

        var constant = this.Model.GetConstantValue(node);

        if (constant.HasValue)
          this.Results.Add(node, constant.Value);
      }

      /// <summary>
      /// Parentheses pass their inner result through unchanged, so '(x &gt; 1)' evaluates like 'x
      /// &gt; 1'.
      /// </summary>
      public override void VisitParenthesizedExpression(ParenthesizedExpressionSyntax node)
      {
        base.VisitParenthesizedExpression(node);

        if (this.Results.ContainsKey(node.Expression))
          this.Results.Add(node, this.Results[node.Expression]);
      }

      /// <summary>
      /// Constants are tried first, so 'int.MaxValue' and const fields evaluate to their value
      /// without walking into the node. Otherwise, Nullable properties are resolved through their
      /// operand, and any other access is looked up as a variable.
      /// </summary>
      public override void VisitMemberAccessExpression(MemberAccessExpressionSyntax node)
      {
        var constant = this.Model.GetConstantValue(node);

        if (constant.HasValue)
        {
          this.Results.Add(node, constant.Value);

          return;
        }

        if (IsNullableProperty(this.Model, node, new List<string> { "Value"
                                                                   , "HasValue" }))
        {
          // Name of the property Nullable<>.Value or Nullable<>.HasValue,
          // go into the node expression Nullable<>

          var nodeExpression = node.Expression;

          // Visiting 'x' first stores its value, which both the Value and the HasValue branches
          // below read.
          nodeExpression.Accept(this);

          if (this.Results.ContainsKey(nodeExpression))
          {
            // HasValue becomes true exactly when the operand's stored result is not a null
            // reference; Value simply reuses the operand's result.
            if (IsNullableProperty(this.Model, node, new List<string> { "HasValue" }))
            {
              Results.Add(node, this.Results[nodeExpression] != null);
            }
            else
            {
              this.Results.Add(node, this.Results[nodeExpression]);
            }
          }
        }
        else
        {
          this.AddResult(node);
        }
      }

      /// <summary>
      /// The base call walks the array and index expressions first, which may store results for
      /// them. The access itself is then looked up as a variable, and unlike in AddResult its value
      /// is not wrapped, even for integer element types.
      /// </summary>
      public override void VisitElementAccessExpression(ElementAccessExpressionSyntax node)
      {
        base.VisitElementAccessExpression(node);

        IndexedVariable id = new IndexedVariable(this.Model, node);

        if (this.Values.ContainsKey(id))
          this.Results.Add(node, this.Values[id]);
      }

      /// <summary>
      /// Post-order: the base call evaluates both operands before this node combines them.
      /// </summary>
      public override void VisitBinaryExpression(BinaryExpressionSyntax node)
      {
        base.VisitBinaryExpression(node);

        // This check comes before the operand check, so 'a[i] * a[i]' becomes a square even when
        // neither factor has a value. Operands are compared by value, so 'x * x' qualifies and 'x
        // * y' does not.
        if (node.Kind() == SyntaxKind.MultiplyExpression
         && SyntaxNodeUtils.CompareExpressions(this.Model, node.Left, node.Right, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
        {
          this.Results.Add(node, SquareMark);

          return;
        }

        // An unknown operand leaves this node unknown, and that propagates up to the root.
        if (!this.Results.ContainsKey(node.Left) || !this.Results.ContainsKey(node.Right))
          return;

        // A literal false directly under && or a literal true directly under || leaves the node
        // without a result, so expressions like 'false && x' are never reported.
        if (this.CheckException1(node))
          return;

        // Only nodes with both operands evaluated reach the level update and the operator counts,
        // so the counts cover evaluated && and || nodes only.
        this.UpdateMessageLevel(node);

        if (node.Kind() == SyntaxKind.LogicalAndExpression)
          this.LogicalAndOperatorCount++;

        if (node.Kind() == SyntaxKind.LogicalOrExpression)
          this.LogicalOrOperatorCount++;

        var left = this.Results[node.Left];
        var right = this.Results[node.Right];

        // With a null operand, only == and != get a result: == is true when both sides are null,
        // and != is true when either side is non-null. Example: a null left side against
        // BigInteger 5 gives false for == and true for !=. Other operators with null stay unknown.
        if (left == null || right == null)
        {
          switch (node.Kind())
          {
            case SyntaxKind.EqualsExpression:
              this.Results.Add(node, left == null && right == null);
              break;
            case SyntaxKind.NotEqualsExpression:
              this.Results.Add(node, left != null || right != null);
              break;
          }

          return;
        }

        // Unboxing through 'as bool?' succeeds only for boxed bools. Two bool operands support ==,
        // !=, && and ||; other kinds such as '&' get no result.
        bool? boolLeft = left as bool?;
        bool? boolRight = right as bool?;

        if (boolLeft.HasValue && boolRight.HasValue)
        {
          switch (node.Kind())
          {
            case SyntaxKind.EqualsExpression:
              this.Results.Add(node, boolLeft.Value == boolRight.Value);

              break;
            case SyntaxKind.NotEqualsExpression:
              this.Results.Add(node, boolLeft.Value != boolRight.Value);

              break;
            case SyntaxKind.LogicalAndExpression:
              this.Results.Add(node, boolLeft.Value && boolRight.Value);

              break;
            case SyntaxKind.LogicalOrExpression:
              this.Results.Add(node, boolLeft.Value || boolRight.Value);

              break;
          }
        }
        else
        {
          // Non-bool operands are tried in a fixed order: integer, then double, then decimal, then
          // string. Each numeric stage first handles a square mark on one side and returns, then
          // compares two plain numbers and returns. Wrapped integer variables are unwrapped here.
          BigInteger? integerValueLeft = ConvertToInteger(left);
          BigInteger? integerValueRight = ConvertToInteger(right);

          // A square is known to be at least zero and its negation at most zero, so only
          // comparisons that the sign decides get a result. Example: 'x * x < 0' has SquareMark on
          // the left and 0 on the right, and 0 <= 0, so it is false. 'x * x < 5' matches no
          // condition and stays unknown. '-(x * x) > 0' is false.
          if ((integerValueLeft != null && (right == SquareMark || right == NegativeSquareMark))
           || (integerValueRight != null && (left == SquareMark || left == NegativeSquareMark)))
          {
            switch (node.Kind())
            {
              case SyntaxKind.LessThanExpression:
                if (left == SquareMark && integerValueRight != null && integerValueRight <= 0)
                  this.Results.Add(node, false);
                if (integerValueLeft != null && integerValueLeft < 0 && right == SquareMark)
                  this.Results.Add(node, true);
                if (left == NegativeSquareMark && integerValueRight != null && integerValueRight > 0)
                  this.Results.Add(node, true);
                if (integerValueLeft != null && integerValueLeft >= 0 && right == NegativeSquareMark)
                  this.Results.Add(node, false);
                break;
              case SyntaxKind.LessThanOrEqualExpression:
                if (left == SquareMark && integerValueRight != null && integerValueRight < 0)
                  this.Results.Add(node, false);
                if (integerValueLeft != null && integerValueLeft <= 0 && right == SquareMark)
                  this.Results.Add(node, true);
                if (left == NegativeSquareMark && integerValueRight != null && integerValueRight >= 0)
                  this.Results.Add(node, true);
                if (integerValueLeft != null && integerValueLeft > 0 && right == NegativeSquareMark)
                  this.Results.Add(node, false);
                break;
              case SyntaxKind.GreaterThanExpression:
                if (left == SquareMark && integerValueRight != null && integerValueRight < 0)
                  this.Results.Add(node, true);
                if (integerValueLeft != null && integerValueLeft <= 0 && right == SquareMark)
                  this.Results.Add(node, false);
                if (left == NegativeSquareMark && integerValueRight != null && integerValueRight >= 0)
                  this.Results.Add(node, false);
                if (integerValueLeft != null && integerValueLeft > 0 && right == NegativeSquareMark)
                  this.Results.Add(node, true);
                break;
              case SyntaxKind.GreaterThanOrEqualExpression:
                if (left == SquareMark && integerValueRight != null && integerValueRight <= 0)
                  this.Results.Add(node, true);
                if (integerValueLeft != null && integerValueLeft < 0 && right == SquareMark)
                  this.Results.Add(node, false);
                if (left == NegativeSquareMark && integerValueRight != null && integerValueRight > 0)
                  this.Results.Add(node, false);
                if (integerValueLeft != null && integerValueLeft >= 0 && right == NegativeSquareMark)
                  this.Results.Add(node, true);
                break;
            }

            // Returning even when no case matched keeps the mark from reaching the later stages.
            return;
          }

          // Only the six equality and relational kinds are evaluated on integers.
          if (integerValueLeft != null && integerValueRight != null)
          {
            switch (node.Kind())
            {
              case SyntaxKind.EqualsExpression:
                this.Results.Add(node, integerValueLeft.Value == integerValueRight.Value);

                break;
              case SyntaxKind.NotEqualsExpression:
                this.Results.Add(node, integerValueLeft.Value != integerValueRight.Value);

                break;
              case SyntaxKind.LessThanExpression:
                this.Results.Add(node, integerValueLeft.Value < integerValueRight.Value);

                break;
              case SyntaxKind.LessThanOrEqualExpression:
                this.Results.Add(node, integerValueLeft.Value <= integerValueRight.Value);

                break;
              case SyntaxKind.GreaterThanExpression:
                this.Results.Add(node, integerValueLeft.Value > integerValueRight.Value);

                break;
              case SyntaxKind.GreaterThanOrEqualExpression:
                this.Results.Add(node, integerValueLeft.Value >= integerValueRight.Value);

                break;
            }

            return;
          }

          // Reached when at least one side is not an integer. ConvertToDouble also accepts
          // BigInteger, so a double variable can be compared with an int literal: a value of 2.5
          // against '2' with > gives true.
          double? doubleLeft = ConvertToDouble(left);
          double? doubleRight = ConvertToDouble(right);

          if ((doubleLeft != null && (right == SquareMark || right == NegativeSquareMark))
           || (doubleRight != null && (left == SquareMark || left == NegativeSquareMark)))
          {
            switch (node.Kind())
            {
              case SyntaxKind.LessThanExpression:
                if (left == SquareMark && doubleRight != null && doubleRight <= 0)
                  this.Results.Add(node, false);
                if (doubleLeft != null && doubleLeft < 0 && right == SquareMark)
                  this.Results.Add(node, true);
                if (left == NegativeSquareMark && doubleRight != null && doubleRight > 0)
                  this.Results.Add(node, true);
                if (doubleLeft != null && doubleLeft >= 0 && right == NegativeSquareMark)
                  this.Results.Add(node, false);
                break;
              case SyntaxKind.LessThanOrEqualExpression:
                if (left == SquareMark && doubleRight != null && doubleRight < 0)
                  this.Results.Add(node, false);
                if (doubleLeft != null && doubleLeft <= 0 && right == SquareMark)
                  this.Results.Add(node, true);
                if (left == NegativeSquareMark && doubleRight != null && doubleRight >= 0)
                  this.Results.Add(node, true);
                if (doubleLeft != null && doubleLeft > 0 && right == NegativeSquareMark)
                  this.Results.Add(node, false);
                break;
              case SyntaxKind.GreaterThanExpression:
                if (left == SquareMark && doubleRight != null && doubleRight < 0)
                  this.Results.Add(node, true);
                if (doubleLeft != null && doubleLeft <= 0 && right == SquareMark)
                  this.Results.Add(node, false);
                if (left == NegativeSquareMark && doubleRight != null && doubleRight >= 0)
                  this.Results.Add(node, false);
                if (doubleLeft != null && doubleLeft > 0 && right == NegativeSquareMark)
                  this.Results.Add(node, true);
                break;
              case SyntaxKind.GreaterThanOrEqualExpression:
                if (left == SquareMark && doubleRight != null && doubleRight <= 0)
                  this.Results.Add(node, true);
                if (doubleLeft != null && doubleLeft < 0 && right == SquareMark)
                  this.Results.Add(node, false);
                if (left == NegativeSquareMark && doubleRight != null && doubleRight > 0)
                  this.Results.Add(node, false);
                if (doubleLeft != null && doubleLeft >= 0 && right == NegativeSquareMark)
                  this.Results.Add(node, true);
                break;
            }

            return;
          }

          if (doubleLeft != null && doubleRight != null)
          {
            switch (node.Kind())
            {
              case SyntaxKind.EqualsExpression:
                // NaN handling here treats a NaN as unequal to any value, including another NaN,
                // which the evaluated result follows.
                if (Double.IsNaN(doubleLeft.Value) || Double.IsNaN(doubleRight.Value))
                  this.Results.Add(node, false);
                else
                  this.Results.Add(node, doubleLeft.Value == doubleRight.Value);

                break;
              case SyntaxKind.NotEqualsExpression:
                // != is true whenever either side is NaN, as with the C# operator on doubles.
                if (Double.IsNaN(doubleLeft.Value) || Double.IsNaN(doubleRight.Value))
                  this.Results.Add(node, true);
                else
                  this.Results.Add(node, doubleLeft.Value != doubleRight.Value);

                break;
              case SyntaxKind.LessThanExpression:
                this.Results.Add(node, doubleLeft.Value < doubleRight.Value);

                break;
              case SyntaxKind.LessThanOrEqualExpression:
                this.Results.Add(node, doubleLeft.Value <= doubleRight.Value);

                break;
              case SyntaxKind.GreaterThanExpression:
                this.Results.Add(node, doubleLeft.Value > doubleRight.Value);

                break;
              case SyntaxKind.GreaterThanOrEqualExpression:
                this.Results.Add(node, doubleLeft.Value >= doubleRight.Value);

                break;
            }

            return;
          }

          // Reached when a side is neither an integer nor convertible to double, such as a
          // decimal. A decimal against a double gets no result, since neither conversion accepts
          // the other type.
          decimal? decimalLeft = ConvertToDecimal(left);
          decimal? decimalRight = ConvertToDecimal(right);

          if ((decimalLeft != null && (right == SquareMark || right == NegativeSquareMark))
           || (decimalRight != null && (left == SquareMark || left == NegativeSquareMark)))
          {
            switch (node.Kind())
            {
              case SyntaxKind.LessThanExpression:
                if (left == SquareMark && decimalRight != null && decimalRight <= 0)
                  this.Results.Add(node, false);
                if (decimalLeft != null && decimalLeft < 0 && right == SquareMark)
                  this.Results.Add(node, true);
                if (left == NegativeSquareMark && decimalRight != null && decimalRight > 0)
                  this.Results.Add(node, true);
                if (decimalLeft != null && decimalLeft >= 0 && right == NegativeSquareMark)
                  this.Results.Add(node, false);
                break;
              case SyntaxKind.LessThanOrEqualExpression:
                if (left == SquareMark && decimalRight != null && decimalRight < 0)
                  this.Results.Add(node, false);
                if (decimalLeft != null && decimalLeft <= 0 && right == SquareMark)
                  this.Results.Add(node, true);
                if (left == NegativeSquareMark && decimalRight != null && decimalRight >= 0)
                  this.Results.Add(node, true);
                if (decimalLeft != null && decimalLeft > 0 && right == NegativeSquareMark)
                  this.Results.Add(node, false);
                break;
              case SyntaxKind.GreaterThanExpression:
                if (left == SquareMark && decimalRight != null && decimalRight < 0)
                  this.Results.Add(node, true);
                if (decimalLeft != null && decimalLeft <= 0 && right == SquareMark)
                  this.Results.Add(node, false);
                if (left == NegativeSquareMark && decimalRight != null && decimalRight >= 0)
                  this.Results.Add(node, false);
                if (decimalLeft != null && decimalLeft > 0 && right == NegativeSquareMark)
                  this.Results.Add(node, true);
                break;
              case SyntaxKind.GreaterThanOrEqualExpression:
                if (left == SquareMark && decimalRight != null && decimalRight <= 0)
                  this.Results.Add(node, true);
                if (decimalLeft != null && decimalLeft < 0 && right == SquareMark)
                  this.Results.Add(node, false);
                if (left == NegativeSquareMark && decimalRight != null && decimalRight > 0)
                  this.Results.Add(node, false);
                if (decimalLeft != null && decimalLeft >= 0 && right == NegativeSquareMark)
                  this.Results.Add(node, true);
                break;
            }

            return;
          }

          if (decimalLeft != null && decimalRight != null)
          {
            switch (node.Kind())
            {
              case SyntaxKind.EqualsExpression:
                this.Results.Add(node, decimalLeft.Value == decimalRight.Value);

                break;
              case SyntaxKind.NotEqualsExpression:
                this.Results.Add(node, decimalLeft.Value != decimalRight.Value);

                break;
              case SyntaxKind.LessThanExpression:
                this.Results.Add(node, decimalLeft.Value < decimalRight.Value);

                break;
              case SyntaxKind.LessThanOrEqualExpression:
                this.Results.Add(node, decimalLeft.Value <= decimalRight.Value);

                break;
              case SyntaxKind.GreaterThanExpression:
                this.Results.Add(node, decimalLeft.Value > decimalRight.Value);

                break;
              case SyntaxKind.GreaterThanOrEqualExpression:
                this.Results.Add(node, decimalLeft.Value >= decimalRight.Value);

                break;
            }

            return;
          }

          // Strings support only == and !=, compared by value because both operands are typed
          // string.
          string stringLeft = left as string;
          string stringRight = right as string;

          if (stringLeft != null && stringRight != null)
          {
            switch (node.Kind())
            {
              case SyntaxKind.EqualsExpression:
                this.Results.Add(node, stringLeft == stringRight);

                break;
              case SyntaxKind.NotEqualsExpression:
                this.Results.Add(node, stringLeft != stringRight);

                break;
            }

            return;
          }
        }
      }

      /// <summary>
      /// Handles unary operators on an evaluated operand: ! on a bool, + and - on the square marks,
      /// then + and - on integers, doubles and decimals, in that order. Other kinds such as ~ get
      /// no result. Example: '-i' with i holding 3 gives the unwrapped BigInteger -3.
      /// </summary>
      public override void VisitPrefixUnaryExpression(PrefixUnaryExpressionSyntax node)
      {
        base.VisitPrefixUnaryExpression(node);

        if (!this.Results.ContainsKey(node.Operand))
          return;

        var value = this.Results[node.Operand];

        bool? boolValue = value as bool?;

        if (boolValue.HasValue && node.Kind() == SyntaxKind.LogicalNotExpression)
        {
          this.Results.Add(node, !boolValue.Value);

          return;
        }

        if (node.Kind() == SyntaxKind.UnaryPlusExpression)
        {
          if (value == SquareMark)
            this.Results.Add(node, SquareMark);

          if (value == NegativeSquareMark)
            this.Results.Add(node, NegativeSquareMark);
        }

        if (node.Kind() == SyntaxKind.UnaryMinusExpression)
        {
          if (value == SquareMark)
            this.Results.Add(node, NegativeSquareMark);

          if (value == NegativeSquareMark)
            this.Results.Add(node, SquareMark);
        }

        BigInteger? integerValue = ConvertToInteger(value);

        if (integerValue.HasValue)
        {
          switch (node.Kind())
          {
            case SyntaxKind.UnaryPlusExpression:
              this.Results.Add(node, (BigInteger)integerValue.Value);

              break;
            case SyntaxKind.UnaryMinusExpression:
              this.Results.Add(node, (BigInteger)(-integerValue.Value));

              break;
          }

          return;
        }

        double? doubleValue = ConvertToDouble(value);

        if (doubleValue.HasValue)
        {
          switch (node.Kind())
          {
            case SyntaxKind.UnaryPlusExpression:
              this.Results.Add(node, (double)doubleValue.Value);

              break;
            case SyntaxKind.UnaryMinusExpression:
              this.Results.Add(node, (double)(-doubleValue.Value));

              break;
          }

          return;
        }

        decimal? decimalValue = ConvertToDecimal(value);

        if (decimalValue.HasValue)
        {
          switch (node.Kind())
          {
            case SyntaxKind.UnaryPlusExpression:
              this.Results.Add(node, (decimal)decimalValue.Value);

              break;
            case SyntaxKind.UnaryMinusExpression:
              this.Results.Add(node, (decimal)(-decimalValue.Value));

              break;
          }

          return;
        }
      }

      #endregion

      /// <summary>
      /// Detects a literal false directly under &amp;&amp; or a literal true directly under ||.
      /// Parentheses around the literal are not looked through, so '(false) &amp;&amp; x' is not
      /// matched here.
      /// </summary>
      private bool CheckException1(BinaryExpressionSyntax node)
      {
        LiteralExpressionSyntax leftLiteral = node.Left as LiteralExpressionSyntax;
        LiteralExpressionSyntax rightLiteral = node.Right as LiteralExpressionSyntax;

        if (leftLiteral != null && leftLiteral.Kind() == SyntaxKind.FalseLiteralExpression && node.Kind() == SyntaxKind.LogicalAndExpression)
          return true;

        if (rightLiteral != null && rightLiteral.Kind() == SyntaxKind.FalseLiteralExpression && node.Kind() == SyntaxKind.LogicalAndExpression)
          return true;

        if (leftLiteral != null && leftLiteral.Kind() == SyntaxKind.TrueLiteralExpression && node.Kind() == SyntaxKind.LogicalOrExpression)
          return true;

        if (rightLiteral != null && rightLiteral.Kind() == SyntaxKind.TrueLiteralExpression && node.Kind() == SyntaxKind.LogicalOrExpression)
          return true;

        return false;
      }

      /// <summary>
      /// Raises the level to 2 when both operands are numeric literals, as in '1 == 2', or both are
      /// null literals. Once raised, it stays at 2 for this evaluator.
      /// </summary>
      private void UpdateMessageLevel(BinaryExpressionSyntax node)
      {
        LiteralExpressionSyntax leftLiteral = node.Left as LiteralExpressionSyntax;
        LiteralExpressionSyntax rightLiteral = node.Right as LiteralExpressionSyntax;

        if (leftLiteral == null || rightLiteral == null)
          return;

        if (leftLiteral.Kind() == SyntaxKind.NumericLiteralExpression && rightLiteral.Kind() == SyntaxKind.NumericLiteralExpression)
          this.MessageLevel = 2;

        if (leftLiteral.Kind() == SyntaxKind.NullLiteralExpression && rightLiteral.Kind() == SyntaxKind.NullLiteralExpression)
          this.MessageLevel = 2;
      }
    }

    /// <summary>
    /// Variable wrapper
    /// </summary>
    private class IntegerVariableWrapper
    {
      /// <summary>
      /// Value contained in the variable wrapper
      /// </summary>
      public object Value;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="value">Value</param>
      public IntegerVariableWrapper(object value)
      {
        this.Value = value;
      }
    }

    #endregion

    #region Handlers

    /// <summary>
    /// Runs after the block of the binary expression that subscribed it, then unsubscribes itself
    /// so later blocks do not trigger it. It re-enables the search that VisitBinaryExpression
    /// disabled.
    /// </summary>
    private void V3022CSharpRule_AfterBlockVisitBinary(object sender, AfterBlockVisitEventArgs e)
    {
      ((VisitInfo)sender).AfterBlockVisit -= this.V3022CSharpRule_AfterBlockVisitBinary;

      this.Disable = false;
    }

    /// <summary>
    /// Unsubscribes itself in every case, but clears Disable only when the finished invocation is
    /// one of the assert-style calls that CheckException2 recognizes, which is when
    /// VisitInvocationExpression set it.
    /// </summary>
    private void V3022CSharpRule_AfterBlockVisitInvocation(object sender, AfterBlockVisitEventArgs e)
    {
      ((VisitInfo)sender).AfterBlockVisit -= this.V3022CSharpRule_AfterBlockVisitInvocation;

      if (this.CheckException2((InvocationExpressionSyntax)e.Node))
      {
        this.Disable = false;
      }
    }

    #endregion

    /// <summary>
    /// Handles each binary expression the walk visits. It disables checks on nested nodes, collects
    /// variables and constants, builds value lists, and evaluates the expression for each
    /// combination. A report is added only when every combination gives the same bool.
    /// </summary>
    public void VisitBinaryExpression(SemanticModelAdapter model, VisitInfo visitInfo, BinaryExpressionSyntax node, AnalysisResults results)
    {
      // There is no need to check any subexpressions
      visitInfo.AfterBlockVisit += V3022CSharpRule_AfterBlockVisitBinary;
      // Set before any early return, so nested binaries stay unchecked whether or not this one is
      // reported; the AfterBlockVisit handler clears it.
      this.Disable = true;

      // Collect all constants that will be compared with the indexed variables
      var collector = new V3022VariablesAndConstantsCollector(model, node);
      collector.Visit(node);

      // Maps each variable to its candidate values. A variable whose type accepts no constants
      // still gets fixed candidates, such as false and true, or null and an object.
      var variablesConsts = this.CollectAllConstants(collector.Variables, collector.Constants);

      // Counts the combinations as a BigInteger, so the product cannot overflow. Example: three
      // variables with 20 candidates each give 8000 evaluations; above 100000 the expression is
      // skipped. With no variables the product is 1.
      var n = variablesConsts.Aggregate(BigInteger.One, (acc, constants) => acc * constants.Value.Count);

      if (n > 100000)
        return;

      // Every variable starts at index 0, the first value of its list.
      List<VariableIndexPair> indexes = new List<VariableIndexPair>(variablesConsts.Keys.Count);

      foreach (IndexedVariable variable in variablesConsts.Keys)
      {
        indexes.Add(new VariableIndexPair(variable, 0));
      }

      bool? totalResult = null;
      int logicalAndOperatorCount = 0;
      int logicalOrOperatorCount = 0;

      // A do-while runs at least one evaluation, which is what lets constant-only expressions like
      // '1 == 2' be evaluated with no variables.
      do
      {
        Dictionary<IndexedVariable, object> values = new Dictionary<IndexedVariable, object>(variablesConsts.Keys.Count);

        foreach (VariableIndexPair id in indexes)
        {
          // The values are keyed by IndexedVariable; Dictionary lookups work through Equals, since
          // every hash code is 0.
          values.Add(id.Variable, variablesConsts[id.Variable][id.Index]);
        }

        // The evaluator walks the whole expression, storing a result for each node it can compute.
        V3022ExpressionEvaluator evaluator = new V3022ExpressionEvaluator(model, node, values);

        evaluator.Visit(node);

        // The first unevaluated or disagreeing combination ends the method with no report.
        if (!evaluator.CompareWithTotalResult(ref totalResult))
          return;

        // Level and the operator counts keep the values from the last combination evaluated.
        this.Level = evaluator.MessageLevel;
        logicalAndOperatorCount = evaluator.LogicalAndOperatorCount;
        logicalOrOperatorCount = evaluator.LogicalOrOperatorCount;

      } while (VariableIndexPair.IncrementIndexes(indexes, variablesConsts));

      // Holds a value whenever the loop ran to the end, since the first iteration either sets it
      // or returns.
      if (totalResult != null)
      {
        // The bool is lower-cased, so the message reads "true" or "false".
        var messageText = string.Format(AnalyzerResources.V3022Message, totalResult.Value.ToString().ToLower());

        // The verbose message also carries the full text of the expression.
        var messageVerboseText = string.Format(AnalyzerResources.V3022VerboseMessage, node.ToString(), totalResult.Value.ToString().ToLower());

        // The level passed to AppendError starts at 1. It is raised to 2 for constant-only
        // expressions or for an unsigned variable compared with zero.
        uint messageLevel = 1;

        // With no variables, the expression is built only from constants, as in '1 == 2'.
        if (variablesConsts.Count == 0)
          messageLevel = 2;

        // The extra hints are added only when exactly one variable was found. Example: 'x == 1 &&
        // x == 2' is false for every candidate of x and gets the || hint. 'x != 1 || x != 2' is
        // always true and gets the && hint.
        if (variablesConsts.Count == 1)
        {
          var type = variablesConsts.First().Key.Type;

          if (type == SpecialType.System_Byte
           || type == SpecialType.System_UInt16
           || type == SpecialType.System_UInt32
           || type == SpecialType.System_UInt64)
          {
            // List<object>.Contains compares with a boxed int 0, so only a constant of type int
            // matches. A '0u' constant is a boxed uint and does not match.
            if (collector.Constants.Contains(0))
            {
              var messageTextExt = " Unsigned type value is always >= 0.";

              messageText += messageTextExt;
              messageVerboseText += messageTextExt;
              messageLevel = 2;
            }
          }

          if (logicalAndOperatorCount > 0 && logicalOrOperatorCount == 0)
          {
            var messageTextExt = " Probably the '||' operator should be used here.";

            messageText += messageTextExt;
            messageVerboseText += messageTextExt;
          }

          if (logicalOrOperatorCount > 0 && logicalAndOperatorCount == 0)
          {
            var messageTextExt = " Probably the '&&' operator should be used here.";

            messageText += messageTextExt;
            messageVerboseText += messageTextExt;
          }
        }

        results.AppendError(this, node, messageText, messageVerboseText, messageLevel);
      }
    }

    /// <summary>
    /// Collect all sets of constants for all variables in a comparison
    /// </summary>
    /// <param name="variables">Variables in the comparison</param>
    /// <param name="constants">Constants in the comparison</param>
    /// <returns>
    /// The set of constants for each variable
    /// </returns>
    private Dictionary<IndexedVariable, List<object>> CollectAllConstants(List<IndexedVariable> variables, List<object> constants)
    {
      // Builds one candidate list per variable from the constants its type can accept, plus values
      // derived from them.
      Dictionary<IndexedVariable, List<object>> indexedValues = new Dictionary<IndexedVariable, List<object>>(variables.Count);

      foreach (IndexedVariable variable in variables)
      {
        indexedValues.Add(variable, new List<object>(16));

        List<object> filteredConstants = new List<object>(16);

        // Filter the comparison constants by checking the variable type
        foreach (object value in constants)
        {
          // Filters constants by variable type. Integer and char variables keep integer and char
          // constants. Float and double variables keep float, double and integer constants.
          // Decimal variables keep decimal and integer constants, and string variables keep
          // strings. Bool and all other types keep none.
          switch (variable.Type)
          {
            case SpecialType.System_Char:
            case SpecialType.System_SByte:
            case SpecialType.System_Byte:
            case SpecialType.System_Int16:
            case SpecialType.System_UInt16:
            case SpecialType.System_Int32:
            case SpecialType.System_UInt32:
            case SpecialType.System_Int64:
            case SpecialType.System_UInt64:
              if (HasIntegerTypeOrChar(value))
                filteredConstants.Add(value);

              break;
            case SpecialType.System_Single:
            case SpecialType.System_Double:
              if (value is Single || value is Double || HasIntegerType(value))
                filteredConstants.Add(value);

              break;
            case SpecialType.System_Decimal:
              if (value is decimal || HasIntegerType(value))
                filteredConstants.Add(value);

              break;
            case SpecialType.System_String:
              if (value is string)
                filteredConstants.Add(value);

              break;
          }
        }

        // Chooses candidates by type: bool gets both values, numbers get values built from their
        // constants, and strings get their constants plus extras. Anything else gets null and one
        // non-null object, so a comparison with null can come out both ways.
        switch (variable.Type)
        {
          case SpecialType.System_Boolean:
            indexedValues[variable].Add(false);
            indexedValues[variable].Add(true);

            break;
          case SpecialType.System_Char:
          case SpecialType.System_SByte:
          case SpecialType.System_Byte:
          case SpecialType.System_Int16:
          case SpecialType.System_UInt16:
          case SpecialType.System_Int32:
          case SpecialType.System_UInt32:
          case SpecialType.System_Int64:
          case SpecialType.System_UInt64:
            // The variable count is passed so that the list ends up holding more values than there
            // are variables.
            foreach (BigInteger integer in this.CollectIntegerConstants(filteredConstants, variable.Type, variables.Count))
            {
              indexedValues[variable].Add(integer);
            }

            break;
          case SpecialType.System_Single:
          case SpecialType.System_Double:
            foreach (double doubleValue in this.CollectDoubleConstants(filteredConstants, variables.Count))
            {
              indexedValues[variable].Add(doubleValue);
            }

            break;
          case SpecialType.System_Decimal:
            foreach (decimal decimalValue in this.CollectDecimalConstants(filteredConstants, variables.Count))
            {
              indexedValues[variable].Add(decimalValue);
            }

            break;
          case SpecialType.System_String:
            foreach (string stringValue in this.CollectStringConstants(filteredConstants))
            {
              indexedValues[variable].Add(stringValue);
            }

            break;
          default:
            // Object or other types
            indexedValues[variable].Add(null);
            indexedValues[variable].Add(new object());

            break;
        }

        // Nullable variables also get null, since a null constant never passes the numeric filters
        // above. Example: an 'int?' compared with 5 gets its BigInteger candidates plus null.
        if (variable.IsNullable)
          indexedValues[variable].Add(null); // Additional check for nullable types
      }

      return indexedValues;
    }

    /// <summary>
    /// Determines whether a value has an integer type
    /// </summary>
    /// <param name="value">Value</param>
    /// <returns>True if the value is of an integer type</returns>
    private static bool HasIntegerType(object value)
    {
      // Covers the eight built-in integer types. Char and BigInteger are excluded, so callers that
      // accept them check for them separately.
      return value is sbyte
          || value is byte
          || value is short
          || value is ushort
          || value is int
          || value is uint
          || value is long
          || value is ulong;
    }

    /// <summary>
    /// Determines whether a value has an integer type or is a char
    /// </summary>
    /// <param name="value">Value</param>
    /// <returns>True if the value is of an integer type or a char</returns>
    private static bool HasIntegerTypeOrChar(object value)
    {
      return value is char || HasIntegerType(value);
    }

    /// <summary>
    /// Collect the constant values used in the comparison for integer type variables
    /// and create a new set of constants using the logical operations
    /// as well as set of additional values
    /// </summary>
    /// <param name="expressionConstants">Constants in the comparison</param>
    /// <param name="type">Variable type</param>
    /// <param name="totalVariablesCount">Total Variables Count</param>
    /// <returns>The collection of integer constants</returns>
    private List<BigInteger> CollectIntegerConstants(List<object> expressionConstants, SpecialType type, int totalVariablesCount)
    {
      // min and max stay 0 for an unlisted type, but the caller passes only the listed integer and
      // char types.
      BigInteger minValue = BigInteger.Zero;
      BigInteger maxValue = BigInteger.Zero;

      switch (type)
      {
        case SpecialType.System_Char:
          minValue = new BigInteger(0);
          maxValue = new BigInteger(65535);

          break;
        case SpecialType.System_SByte:
          minValue = new BigInteger(-128);
          maxValue = new BigInteger(127);

          break;
        case SpecialType.System_Byte:
          minValue = new BigInteger(0);
          maxValue = new BigInteger(255);

          break;
        case SpecialType.System_Int16:
          minValue = new BigInteger(Int16.MinValue);
          maxValue = new BigInteger(Int16.MaxValue);

          break;
        case SpecialType.System_UInt16:
          minValue = new BigInteger(UInt16.MinValue);
          maxValue = new BigInteger(UInt16.MaxValue);

          break;
        case SpecialType.System_Int32:
          minValue = new BigInteger(Int32.MinValue);
          maxValue = new BigInteger(Int32.MaxValue);

          break;
        case SpecialType.System_UInt32:
          minValue = new BigInteger(UInt32.MinValue);
          maxValue = new BigInteger(UInt32.MaxValue);

          break;
        case SpecialType.System_Int64:
          minValue = new BigInteger(Int64.MinValue);
          maxValue = new BigInteger(Int64.MaxValue);

          break;
        case SpecialType.System_UInt64:
          minValue = new BigInteger(UInt64.MinValue);
          maxValue = new BigInteger(UInt64.MaxValue);
          break;
      }

      // Create a new set of constants using the logical operations
      // as well as set of additional values in the range of [min, max]

      List<BigInteger> integerList = new List<BigInteger>(expressionConstants.Count);

      // Each constant c contributes c, c+1 and c-1, plus the negations of all three, so both sides
      // of every boundary and the mirrored values are tried.
      foreach (object value in expressionConstants)
      {
        BigInteger? integerValue = ConvertToInteger(value);

        if (integerValue != null)
        {
          integerList.Add(integerValue.Value);
          integerList.Add(integerValue.Value + BigInteger.One);
          integerList.Add(integerValue.Value - BigInteger.One);
          integerList.Add(integerValue.Value * BigInteger.MinusOne);
          integerList.Add((integerValue.Value + BigInteger.One) * BigInteger.MinusOne);
          integerList.Add((integerValue.Value - BigInteger.One) * BigInteger.MinusOne);
        }
      }

      // Zero and the type's limits are always candidates.
      integerList.Add(BigInteger.Zero);
      integerList.Add(minValue);
      integerList.Add(maxValue);

      // Values outside the type's range are dropped before sorting and deduplication. Example: a
      // byte variable compared with 5 gets 5, 6, 4, -5, -6, -4, 0, 0 and 255, which becomes 0, 4,
      // 5, 6, 255.
      integerList = integerList.Where(c => c >= minValue && c <= maxValue).OrderBy(c => c).Distinct().ToList();

      // Fills in the smallest unused values from min upward until the list holds more entries than
      // there are variables. Example: three sbyte variables with no constants start with -128, 0
      // and 127. Adding -127 brings the list to four entries, which ends the loop.
      for (BigInteger i = minValue; i < maxValue; i++)
      {
        if (integerList.Count > totalVariablesCount)
          break;

        if (!integerList.Contains(i))
          integerList.Add(i);
      }

      // The list is sorted again because the filler values were appended at the end.
      return integerList.OrderBy(c => c).ToList();
    }

    /// <summary>
    /// Convert type variables to BigInteger
    /// </summary>
    /// <param name="value">Value</param>
    /// <returns>Converted value</returns>
    private static BigInteger? ConvertToInteger(object value)
    {
      // Unwraps one IntegerVariableWrapper level, then widens char and each built-in integer type
      // to BigInteger. Floating, decimal, string, null and the square marks give null.
      object unwrappedValue = value;
      IntegerVariableWrapper wrapper = value as IntegerVariableWrapper;

      if (wrapper != null)
      {
        unwrappedValue = wrapper.Value;
      }

      if (unwrappedValue is Char)
        return new BigInteger((int)(char)unwrappedValue);
      if (unwrappedValue is SByte)
        return new BigInteger((int)(sbyte)unwrappedValue);
      if (unwrappedValue is Byte)
        return new BigInteger((int)(byte)unwrappedValue);
      if (unwrappedValue is Int16)
        return new BigInteger((int)(Int16)unwrappedValue);
      if (unwrappedValue is UInt16)
        return new BigInteger((int)(UInt16)unwrappedValue);
      if (unwrappedValue is Int32)
        return new BigInteger((Int32)unwrappedValue);
      if (unwrappedValue is UInt32)
        return new BigInteger((UInt32)unwrappedValue);
      if (unwrappedValue is Int64)
        return new BigInteger((Int64)unwrappedValue);
      if (unwrappedValue is UInt64)
        return new BigInteger((UInt64)unwrappedValue);
      if (unwrappedValue is BigInteger)
        return (BigInteger)unwrappedValue;
      return null;
    }

    /// <summary>
    /// Collect the constant values used in the comparison for double type variables
    /// and create a new set of constants using the logical operations
    /// as well as set of additional values
    /// </summary>
    /// <param name="expressionConstants">Constants in the comparison</param>
    /// <param name="totalVariablesCount">Total Variables Count</param>
    /// <returns>The collection of double constants</returns>
    private List<double> CollectDoubleConstants(List<object> expressionConstants, int totalVariablesCount)
    {
      List<double> doubleList = new List<double>(expressionConstants.Count);

      foreach (object value in expressionConstants)
      {
        double? doubleValue = ConvertToDouble(value);

        if (doubleValue != null)
        {
          // Each constant and its negation are candidates, so both signs are tried.
          doubleList.Add(doubleValue.Value);
          doubleList.Add(doubleValue.Value * -1);
        }
      }

      // Zero and the double limits are always candidates.
      doubleList.Add(0);
      doubleList.Add(Double.MinValue);
      doubleList.Add(Double.MaxValue);

      doubleList = doubleList.OrderBy(c => c).Distinct().ToList();

      List<double> centerList = new List<double>(doubleList.Count);

      // Midpoints between sorted neighbours add a value from each gap. Example: one constant 2
      // gives MinValue, -2, 0, 2 and MaxValue, and the midpoints add about MinValue/2, -1, 1 and
      // about MaxValue/2, nine values in all.
      for (int i = 0; i < doubleList.Count - 1; i++)
      {
        centerList.Add((doubleList[i] + doubleList[i + 1]) / 2);
      }

      doubleList.AddRange(centerList);

      // The filler counts up from 0 until the list exceeds the variable count. It usually stops at
      // once, since the list already holds at least five entries.
      for (double i = 0; i < Double.MaxValue; i++)
      {
        if (doubleList.Count > totalVariablesCount)
          break;

        if (!doubleList.Contains(i))
          doubleList.Add(i);
      }

      return doubleList.OrderBy(c => c).ToList();
    }

    /// <summary>
    /// Convert type variables to Double
    /// </summary>
    /// <param name="value">Value</param>
    /// <returns>Converted value</returns>
    private static double? ConvertToDouble(object value)
    {
      // Accepts float, double, the integer types and BigInteger. A wrapper is looked into only
      // when it does not hold a BigInteger; char and decimal give null.
      if (value is Single || value is Double || HasIntegerType(value))
        return Convert.ToDouble(value);

      if (value is BigInteger)
        return (double)(BigInteger)value;

      IntegerVariableWrapper wrapper = value as IntegerVariableWrapper;

      if (wrapper != null && !(wrapper.Value is BigInteger))
        return ConvertToDouble(wrapper.Value);

      return null;
    }

    /// <summary>
    /// Collect the constant values used in the comparison for decimal type variables
    /// and create a new set of constants using the logical operations
    /// as well as set of additional values
    /// </summary>
    /// <param name="expressionConstants">Constants in the comparison</param>
    /// <param name="totalVariablesCount">Total Variables Count</param>
    /// <returns>The collection of decimal constants</returns>
    private List<decimal> CollectDecimalConstants(List<object> expressionConstants, int totalVariablesCount)
    {
      List<decimal> decimalList = new List<decimal>(expressionConstants.Count);

      foreach (object value in expressionConstants)
      {
        decimal? decimalValue = ConvertToDecimal(value);

        if (decimalValue != null)
        {
          decimalList.Add(decimalValue.Value);
          decimalList.Add(decimalValue.Value * (-1));
        }
      }

      // Zero keeps the list non-empty, so First and Last below always exist.
      decimalList.Add(0);

      decimalList = decimalList.OrderBy(c => c).Distinct().ToList();

      // min and max are the extremes of the constants and zero, not the decimal limits, which are
      // added further down.
      decimal min = decimalList.First();
      decimal max = decimalList.Last();

      List<decimal> centerList = new List<decimal>(decimalList.Count);

      for (int i = 0; i < decimalList.Count - 1; i++)
      {
        try
        {
          // The sum of two neighbours can overflow near the decimal limits; such a midpoint is
          // skipped.
          centerList.Add((decimalList[i] + decimalList[i + 1]) / 2);
        }
        catch (OverflowException)
        {
        }
      }

      decimalList.AddRange(centerList);

      try
      {
        // min - 1 and max + 1 reach past the constants. Both are in one try, so if min - 1
        // overflows, max + 1 is not added either. Example: constant 10 gives -10, 0 and 10, then
        // midpoints -5 and 5, then -11 and 11.
        decimalList.Add(min - 1);
        decimalList.Add(max + 1);
      }
      catch (OverflowException)
      {
      }

      // The decimal limits are added only when missing, because the list is not deduplicated
      // again.
      if (!decimalList.Contains(decimal.MinValue))
        decimalList.Add(decimal.MinValue);

      if (!decimalList.Contains(decimal.MaxValue))
        decimalList.Add(decimal.MaxValue);

      // The filler counts up from 0 until the list exceeds the variable count.
      for (decimal i = 0; i < decimal.MaxValue; i++)
      {
        if (decimalList.Count > totalVariablesCount)
          break;

        if (!decimalList.Contains(i))
          decimalList.Add(i);
      }

      return decimalList.OrderBy(c => c).ToList();
    }

    /// <summary>
    /// Convert type variables to decimal
    /// </summary>
    /// <param name="value">Value</param>
    /// <returns>Converted value</returns>
    private static decimal? ConvertToDecimal(object value)
    {
      // Accepts decimal and the integer types. Char, float and double give null, as does a wrapper
      // holding a BigInteger.
      if (value is decimal || HasIntegerType(value))
        return Convert.ToDecimal(value);

      if (value is BigInteger)
      {
        BigInteger bigIntegerValue = (BigInteger)value;

        // A BigInteger outside the decimal range is clamped to the nearest limit instead of
        // throwing.
        if (bigIntegerValue < (BigInteger)decimal.MinValue)
          return decimal.MinValue;

        if (bigIntegerValue > (BigInteger)decimal.MaxValue)
          return decimal.MaxValue;

        return (decimal)bigIntegerValue;
      }

      IntegerVariableWrapper wrapper = value as IntegerVariableWrapper;

      if (wrapper != null && !(wrapper.Value is BigInteger))
        return ConvertToDecimal(wrapper.Value);

      return null;
    }

    /// <summary>
    /// Collect the constant values used in the comparison for string type variables
    /// and create a new set of constants with null values
    /// </summary>
    /// <param name="expressionConstants">Constants in the comparison</param>
    /// <returns>The collection of string constants</returns>
    private List<string> CollectStringConstants(List<object> expressionConstants)
    {
      // Collects the distinct string constants, then adds the empty string, then the first entry
      // with "fake" appended, which differs from that entry, then null. Example: constant "abc"
      // gives "abc", "", "abcfake" and null; no constants give "", "fake" and null.
      List<string> stringList = new List<string>(expressionConstants.Count);

      foreach (object value in expressionConstants)
      {
        string stringValue = value as string;

        if (stringValue != null && !stringList.Contains(stringValue))
          stringList.Add(stringValue);
      }

      // Adding the empty string also guarantees that First() below has an element.
      if (!stringList.Contains(string.Empty))
        stringList.Add(string.Empty);

      stringList.Add(stringList.First() + "fake");

      stringList.Add(null);

      return stringList;
    }

    /// <summary>
    /// Determines whether a node is a nullable property
    /// </summary>
    /// <param name="model">Semantic model</param>
    /// <param name="node">Syntax node</param>
    /// <param name="propertyNames">Names of the nullable properties</param>
    /// <returns>
    /// If true, a node is a property Nullable<>.Value or Nullable<>.HasValue
    /// so it is not necessary to collect this variable and just collect the Nullable<> variable.
    /// If false, a node is not a property or property is not a Nullable<>.Value or Nullable<>.HasValue
    /// so you need to collect this variable.
    /// </returns>
    private static bool IsNullableProperty(SemanticModelAdapter model, MemberAccessExpressionSyntax node, List<string> propertyNames)
    {
      // Only the two-identifier form such as 'x.Value' matches; in 'this.x.Value' the left side is
      // a member access, so the result is false.
      IdentifierNameSyntax identifierName1 = node.Expression as IdentifierNameSyntax;
      IdentifierNameSyntax identifierName2 = node.Name as IdentifierNameSyntax;

      if (identifierName1 != null && identifierName2 != null)
      {
        TypeInfo type = model.GetTypeInfo(identifierName1);

        if (type.Type != null && type.Type.Name == "Nullable")
        {
          // The caller's list decides which properties count: both Value and HasValue when
          // collecting, only HasValue when choosing the bool result.
          if (propertyNames.Contains(identifierName2.Identifier.Text))
            return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Takes the last two identifiers under the callee expression, so 'Debug.Assert(...)' and
    /// 'System.Diagnostics.Debug.Assert(...)' both yield Debug and Assert. A bare 'Assert(x)'
    /// callee has no descendant identifiers and returns false.
    /// </summary>
    private bool CheckException2(InvocationExpressionSyntax node)
    {
      List<IdentifierNameSyntax> identifierNames = node.Expression.DescendantNodes().OfType<IdentifierNameSyntax>().ToList();

      if (identifierNames.Count < 2)
        return false;

      var text1 = identifierNames[identifierNames.Count - 2].Identifier.Text;
      var text2 = identifierNames[identifierNames.Count - 1].Identifier.Text;

      if (text1 == "Debug"
       && text2 == "Assert")
      {
        return true;
      }

      if (text1 == "Contract"
       && text2 == "Assert")
      {
        return true;
      }

      if (text1 == "Contract"
       && text2 == "Invariant")
      {
        return true;
      }

      if (text1 == "Contract"
       && text2 == "Requires")
      {
        return true;
      }

      if (text1 == "Contract"
       && text2 == "Ensures")
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Subscribes the invocation handler for every call. Only assert-style calls set Disable, so
    /// conditions written as their arguments are not reported until the call's block has finished.
    /// </summary>
    public void VisitInvocationExpression(
      SemanticModelAdapter model,
      VisitInfo visitInfo,
      InvocationExpressionSyntax node, AnalysisResults results)
    {
      visitInfo.AfterBlockVisit += V3022CSharpRule_AfterBlockVisitInvocation;

      if (this.CheckException2(node))
      {
        this.Disable = true;
      }
    }

    /// <summary>
    /// Variable contained in the expression
    /// </summary>
    private class IndexedVariable
    {
      /// <summary>
      /// Semantic model
      /// </summary>
      public SemanticModelAdapter Model { get; private set; }

      /// <summary>
      /// Expression
      /// </summary>
      public ExpressionSyntax Expression { get; private set; }

      /// <summary>
      /// Type
      /// </summary>
      public SpecialType Type { get; private set; }

      /// <summary>
      /// Flag that the type of a variable or a field is nullable
      /// </summary>
      public bool IsNullable { get; private set; }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="model">Semantic model</param>
      /// <param name="expression">Expression</param>
      public IndexedVariable(SemanticModelAdapter model, ExpressionSyntax expression)
        : this(model, expression, SpecialType.None, false)
      {
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="model">Semantic model</param>
      /// <param name="expression">Expression</param>
      /// <param name="type">Type</param>
      /// <param name="isNullable">Nullable flag</param>
      public IndexedVariable(SemanticModelAdapter model, ExpressionSyntax expression, SpecialType type, bool isNullable)
      {
        this.Model = model;
        this.Expression = expression;
        this.Type = type;
        this.IsNullable = isNullable;
      }

      /// <summary>
      /// Equality compares only the expressions, by value, and ignores Type and IsNullable. This
      /// lets the untyped lookups made by the evaluator match the typed variables collected
      /// earlier.
      /// </summary>
      public override bool Equals(object obj)
      {
        IndexedVariable o = obj as IndexedVariable;

        // For null or an object of another type, this falls back to reference comparison, which
        // gives false.
        if (o == null)
          return this == obj;

        return SyntaxNodeUtils.CompareExpressions(this.Model, this.Expression, o.Expression, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
      }

      /// <summary>
      /// A constant hash stays consistent with the value-based Equals. Every key shares one bucket,
      /// so lookups run Equals against each entry.
      /// </summary>
      public override int GetHashCode()
      {
        // Do not use hash codes
        return 0;
      }

      /// <summary>
      /// Casting to object avoids recursing into this operator. A null left side equals only a null
      /// right side; otherwise Equals decides.
      /// </summary>
      public static bool operator ==(IndexedVariable a, IndexedVariable b)
      {
        if (((object)a) == null)
          return ((object)a) == ((object)b);

        return a.Equals(b);
      }

      public static bool operator !=(IndexedVariable a, IndexedVariable b)
      {
        if (((object)a) == null)
          return !(((object)a) == ((object)b));

        return !a.Equals(b);
      }
    }

    /// <summary>
    /// Pair consisting of index and variable
    /// </summary>
    private class VariableIndexPair
    {
      /// <summary>
      /// Variable
      /// </summary>
      public IndexedVariable Variable { get; private set; }

      /// <summary>
      /// Index of value from the list of constants
      /// </summary>
      public int Index { get; private set; }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="variable">Variable</param>
      /// <param name="index">Index</param>
      public VariableIndexPair(IndexedVariable variable, int index)
      {
        this.Variable = variable;
        this.Index = index;
      }

      /// <summary>
      /// Pairs are equal when their variables are, whatever their indexes.
      /// </summary>
      public override bool Equals(object obj)
      {
        VariableIndexPair o = obj as VariableIndexPair;

        if (o == null)
          return this == obj;

        return (this.Variable == o.Variable);
      }

      public override int GetHashCode()
      {
        return this.Variable.GetHashCode();
      }

      public static bool operator ==(VariableIndexPair a, VariableIndexPair b)
      {
        if (((object)a) == null)
          return ((object)a) == ((object)b);

        return a.Equals(b);
      }

      public static bool operator !=(VariableIndexPair a, VariableIndexPair b)
      {
        if (((object)a) == null)
          return !(((object)a) == ((object)b));

        return !a.Equals(b);
      }

      /// <summary>
      /// Advances the indexes like an odometer, with the first variable turning fastest. Each index
      /// that passes the end of its list returns to 0 and carries into the next. Example: two
      /// variables with 2 and 3 values step through (0,0), (1,0), (0,1), (1,1), (0,2) and (1,2),
      /// the six combinations the product predicts.
      /// </summary>
      public static bool IncrementIndexes(List<VariableIndexPair> indexes, Dictionary<IndexedVariable, List<object>> allValues)
      {
        for (int i = 0; i < indexes.Count; i++)
        {
          indexes[i].Index++;

          if (indexes[i].Index < allValues[indexes[i].Variable].Count)
            return true;
          else
            indexes[i].Index = 0;
        }

        // Reached only after every index has wrapped, leaving all of them at 0; with no variables
        // it is reached at once.
        return false;
      }
    }
  }
}

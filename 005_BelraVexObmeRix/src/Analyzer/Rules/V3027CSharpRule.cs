/*
 * Reports a C# && or || expression in which an object is dereferenced by member or element access
 * earlier in source order than a null check of that same object within the expression.
 * VisitBinaryExpression passes each binary node to ApplyRuleV3027. That method lists all
 * descendants in pre-order and collects the null checks (== null, != null, IsNullOrEmpty or
 * IsNullOrWhiteSpace calls, Nullable HasValue reads) and the dereferences. It then matches each
 * dereferenced receiver against each checked operand. A match whose access comes first is
 * confirmed by IsPreviousNullCheck, which climbs to the outermost enclosing binary to look for an
 * earlier check of the same object, and a confirmed pair becomes the error's two nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    /*
      V3027
      Either the check or the call is excessive.The object was used before it was verified against null.

      Немного о фильтрах:
      Мы обрабатываем только следующие выражения:
        1) SomeObject != null
        2) SomeObject == null
        3) String.IsNullOrEmpty(SomeObject)
        4) String.IsNullOrWhiteSpace(SomeObject)
        5) SomeNullableObject.HasValue

      Стоит добавить, что условием является попадание проверки выражения до его использования в текущее выражение.
    */
    public class V3027CSharpRule : IVisitBinaryExpressionRule
    {
        public const string errorCode = "V3027";

        private const uint defaultLevel = 1;

        /// <summary>
        /// No member of this class assigns this field, so Level always reports defaultLevel.
        /// </summary>
        private uint level = defaultLevel;

        public AnalyzerType AnalyzerType => AnalyzerType.General;

        public string ErrorCode => errorCode;

        public uint Level => level;

        /// <summary>
        /// Reports at most one error per call, the first offending pair found; the key is the
        /// dereferenced object and its text fills the verbose message, and the value is the null
        /// check.
        /// </summary>
        public void VisitBinaryExpression(SemanticModelAdapter model, Core.Walkers.VisitInfo visitInfo, BinaryExpressionSyntax node, AnalysisResults results)
        {
            KeyValuePair<SyntaxNode, SyntaxNode> errNodes;
            if (ApplyRuleV3027(model, node, out errNodes))
            {
                results.AppendError(this,
                    new List<SyntaxNode>
                    {
                        errNodes.Key, errNodes.Value
                    },
                    AnalyzerResources.V3027Message,
                    string.Format(AnalyzerResources.V3027VerboseMessage, errNodes.Key.ToString()));
            }
        }

        private bool ApplyRuleV3027(SemanticModelAdapter model,
                                    BinaryExpressionSyntax node,
                                    out KeyValuePair<SyntaxNode, SyntaxNode> errNodes)
        {
            errNodes = new KeyValuePair<SyntaxNode, SyntaxNode>();

            // A lone comparison such as "a.B == null" is an EqualsExpression and is rejected here;
            // only the logical operators that combine a check with a use are examined.
            if (!node.IsKind(SyntaxKind.LogicalAndExpression) &&
                !node.IsKind(SyntaxKind.LogicalOrExpression))
            {
                return false;
            }

            // DescendantNodes yields nodes in pre-order and excludes node itself, so a list index
            // works as a source position. For "x.Length > 0 && x != null" the list is: x.Length >
            // 0, x.Length, x, Length, 0, x != null, x, null. The dereferenced x is at index 2 and
            // the check is at index 5.
            var allExprs = node.DescendantNodes().ToList();

            var nullCheckedExprs = GetNullCheckedExprs(model, allExprs);

            if (nullCheckedExprs.Count == 0)
            {
                return false;
            }

            var memberAccessExprs = GetMemberAccessExprs(allExprs);

            // This cycle processes only undesirable expression occurences
            foreach (var memberAccessExpr in memberAccessExprs)
            {
                // For "a.B" and "a[i]" this yields "a", the object whose nullness matters.
                var accessedExpr = GetMemberAccessedExpr(memberAccessExpr);

                foreach (var nullCheckedExpr in nullCheckedExprs)
                {
                    if (IsExprInNullCheckExpr(model, accessedExpr, nullCheckedExpr))
                    {
                        var accessedExprIndex = allExprs.IndexOf(accessedExpr);
                        var nullCheckExprIndex = allExprs.IndexOf(nullCheckedExpr);

                        if (accessedExprIndex == -1 || nullCheckExprIndex == -1)
                        {
                            return false;
                        }

                        // An access at or after its check, as in "a != null && a.B", is the
                        // guarded form. The break skips the remaining checks for this access and
                        // moves on to the next access.
                        if (accessedExprIndex >= nullCheckExprIndex)
                        {
                            break;
                        }

                        // A check earlier than this node's span can still guard the access. In "a
                        // != null && (a.B > 0 || a == null)", visiting the inner || finds a.B
                        // before "a == null". The climb to the outer && then finds "a != null"
                        // earlier, so nothing is reported.
                        var prevCheck = IsPreviousNullCheck(model, accessedExpr);
                        // Null means the access has no binary ancestor; the whole rule then gives
                        // up for this node instead of checking further pairs.
                        if (!prevCheck.HasValue)
                        {
                            return false;
                        }

                        if (prevCheck.Value)
                        {
                            break;
                        }

                        errNodes = new KeyValuePair<SyntaxNode, SyntaxNode>(accessedExpr, nullCheckedExpr);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the list in three groups: comparisons with a null literal on either side,
        /// IsNullOrEmpty or IsNullOrWhiteSpace calls, and HasValue reads. The result is therefore
        /// ordered by kind, not by source position; callers get order only from index lookups in
        /// the pre-order list.
        /// </summary>
        private List<ExpressionSyntax> GetNullCheckedExprs(SemanticModelAdapter model, List<SyntaxNode> exprs)
        {
            var nullCheckedBinExprsResult = exprs.Where(p => p.IsKind(SyntaxKind.EqualsExpression) ||
                                                             p.IsKind(SyntaxKind.NotEqualsExpression))
                                                 .Cast<BinaryExpressionSyntax>()
                                                 .Where(p => p.Left.IsKind(SyntaxKind.NullLiteralExpression) ||
                                                             p.Right.IsKind(SyntaxKind.NullLiteralExpression))
                                                 .Cast<ExpressionSyntax>()
                                                 .ToList();

            var nullCheckedInvocExprsResult = exprs.Where(p => p.IsKind(SyntaxKind.InvocationExpression))
                                                   .Cast<InvocationExpressionSyntax>()
                                                   .Where(p => IsMemberCheckForNull(model, p, "IsNullOrEmpty") ||
                                                               IsMemberCheckForNull(model, p, "IsNullOrWhiteSpace"))
                                                   .Cast<ExpressionSyntax>()
                                                   .ToList();

            var nullCheckedMemAccExprsResult = exprs.Where(p => p.IsKind(SyntaxKind.SimpleMemberAccessExpression))
                                                    .Cast<MemberAccessExpressionSyntax>()
                                                    .Where(p => IsMemberCheckForNull(model, p, "HasValue"))
                                                    .Cast<ExpressionSyntax>()
                                                    .ToList();

            List<ExpressionSyntax> result = new List<ExpressionSyntax>(nullCheckedBinExprsResult.Count
                                                                       + nullCheckedInvocExprsResult.Count
                                                                       + nullCheckedMemAccExprsResult.Count);

            result.AddRange(nullCheckedBinExprsResult);
            result.AddRange(nullCheckedInvocExprsResult);
            result.AddRange(nullCheckedMemAccExprsResult);

            return result;
        }

        /// <summary>
        /// Only plain member access and element access count as dereferences. Null-conditional
        /// forms such as "a?.B" have other syntax kinds and are never collected.
        /// </summary>
        private List<ExpressionSyntax> GetMemberAccessExprs(List<SyntaxNode> exprs)
        {
            return exprs.Where(p => p.IsKind(SyntaxKind.SimpleMemberAccessExpression) ||
                                    p.IsKind(SyntaxKind.ElementAccessExpression))
                        .Select(p => p as ExpressionSyntax)
                        .ToList();
        }

        /// <summary>
        /// Returns the receiver of the access, or null for any other node kind.
        /// </summary>
        private ExpressionSyntax GetMemberAccessedExpr(ExpressionSyntax expr)
        {
            ExpressionSyntax accessedExpr = null;

            if (expr is MemberAccessExpressionSyntax)
            {
                accessedExpr = (expr as MemberAccessExpressionSyntax).Expression;
            }
            else if (expr is InvocationExpressionSyntax)
            {
                accessedExpr = (expr as InvocationExpressionSyntax).Expression;
            }
            else if (expr is ElementAccessExpressionSyntax)
            {
                accessedExpr = (expr as ElementAccessExpressionSyntax).Expression;
            }

            return accessedExpr;
        }

        /// <summary>
        /// Extracts the operand that the null check tests and leaves the match decision to
        /// SyntaxNodeUtils.CompareExpressions with CompareByValueAlways.
        /// </summary>
        private bool IsExprInNullCheckExpr(SemanticModelAdapter model, ExpressionSyntax expr, ExpressionSyntax nullCheckExpr)
        {
            ExpressionSyntax secondExpr = null;

            if (nullCheckExpr is BinaryExpressionSyntax)
            {
                var binNullExpr = nullCheckExpr as BinaryExpressionSyntax;

                // For "null == a" the right side is taken; if both sides are null literals, the
                // right one is taken as well.
                secondExpr = binNullExpr.Left.IsKind(SyntaxKind.NullLiteralExpression) ? binNullExpr.Right : binNullExpr.Left;
            }
            else if (nullCheckExpr is InvocationExpressionSyntax)
            {
                var invocNullExpr = nullCheckExpr as InvocationExpressionSyntax;
                var args = invocNullExpr.ArgumentList.Arguments;

                // A zero-argument call means an extension-style form like "s.IsNullOrEmpty()",
                // whose checked object is the receiver; otherwise the single argument is the
                // checked object, and a call with more than one argument is not a null check.
                if (args.Count > 1)
                {
                    return false;
                }

                secondExpr = args.Count == 0 ? (invocNullExpr.Expression as MemberAccessExpressionSyntax).Expression : args.Single().Expression;
            }
            else if (nullCheckExpr is MemberAccessExpressionSyntax)
            {
                // For "a.HasValue" the tested object is "a".
                secondExpr = (nullCheckExpr as MemberAccessExpressionSyntax).Expression;
            }
            else
            {
                return false;
            }

            return SyntaxNodeUtils.CompareExpressions(model, expr, secondExpr, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
        }

        /// <summary>
        /// Returns true when a check of node's object appears before node anywhere in the outermost
        /// binary tree around it, false when none does, and null when node has no binary ancestor.
        /// </summary>
        private bool? IsPreviousNullCheck(SemanticModelAdapter model, ExpressionSyntax node)
        {
            var binExpr = UpToTopBinary(node);
            if (binExpr == null)
            {
                return null;
            }

            var allExprs = binExpr.DescendantNodes().ToList();

            var nullCheckedExprs = GetNullCheckedExprs(model, allExprs);

            // Earlier is judged by pre-order index within the climbed tree. For that reason this
            // can see checks outside the binary node that the caller is currently visiting.
            var currentNodeIndex = allExprs.IndexOf(node);

            return
                nullCheckedExprs.Any(p => IsExprInNullCheckExpr(model, node, p) && allExprs.IndexOf(p) < currentNodeIndex);
        }

        /// <summary>
        /// Climbs first to the nearest binary expression, then keeps climbing through binary
        /// parents and the parentheses, negations and call arguments between binaries, so "(a != null) &amp;&amp; (a.B || c)"
        /// resolves to the outermost "&amp;&amp;".
        /// </summary>
        private BinaryExpressionSyntax UpToTopBinary(SyntaxNode node)
        {
            // The loop starts at node itself, so a binary node passed in becomes its own starting
            // point.
            while (node != null && (!(node is BinaryExpressionSyntax)))
            {
                node = node.Parent;
            }

            if (node == null)
            {
                return null;
            }

            // Any enclosing expression, including nested parentheses, negations and call
            // arguments, is crossed; the outermost binary reached is kept.
            for (var parent = node.Parent;
                 parent is ExpressionSyntax || parent is ArgumentSyntax || parent is ArgumentListSyntax;
                 parent = parent.Parent)
            {
                // Non-binary parents are crossed without being kept, so a parenthesized or negated
                // operand still resolves to the enclosing && or ||.
                if (parent is BinaryExpressionSyntax)
                {
                    node = parent;
                }
            }

            return node as BinaryExpressionSyntax;
        }

        /// <summary>
        /// Identifies a check by the accessed member's name. For HasValue it also requires a
        /// property read on a type named Nullable.
        /// </summary>
        private bool IsMemberCheckForNull(SemanticModelAdapter model,
                                          ExpressionSyntax node,
                                          string nullCheckMethodName)
        {
            MemberAccessExpressionSyntax memberAccExpr = null;

            if (node.IsKind(SyntaxKind.InvocationExpression))
            {
                memberAccExpr = (node as InvocationExpressionSyntax).Expression
                                as MemberAccessExpressionSyntax;
            }
            else if (node.IsKind(SyntaxKind.SimpleMemberAccessExpression))
            {
                memberAccExpr = node as MemberAccessExpressionSyntax;
            }

            if (memberAccExpr == null)
            {
                return false;
            }

            // Name.ToString includes any type argument list, so a generic name such as
            // "IsNullOrEmpty<T>" does not equal the plain method name.
            var funcName = memberAccExpr.Name.ToString();

            if (String.Equals(nullCheckMethodName, "HasValue") &&
                String.Equals(funcName, "HasValue"))
            {
                // "x.HasValue()" is a method call, not the Nullable property read, so a HasValue
                // access that is being invoked is rejected.
                if (node.Parent.IsKind(SyntaxKind.InvocationExpression))
                {
                    return false;
                }

                var type = model.GetTypeSymbol(memberAccExpr.Expression);
                if (type == null)
                {
                    return false;
                }

                // For a Nullable<T> receiver the symbol's Name is "Nullable" without its type
                // argument. Any type whose simple name is Nullable is accepted.
                return String.Equals(type.Name, "Nullable");
            }

            // IsNullOrEmpty and IsNullOrWhiteSpace match by name alone, whatever type declares
            // them. A HasValue request with any other member name falls through to here and
            // returns false.
            return String.Equals(funcName, nullCheckMethodName);
        }
    }
}

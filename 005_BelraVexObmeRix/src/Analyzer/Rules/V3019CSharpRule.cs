/*
 * Reports an `as` conversion whose result is stored in a variable, when later code null-checks the
 * converted operand instead of that variable. VisitBinaryExpression finds the operand's symbol
 * (base) and the receiving symbol (derived), then runs V3019Walker over the block or node that
 * holds the enclosing statement. The walker ignores nodes until it reaches the `as` expression.
 * After that it keeps the first null check on base, and a null check on derived, or a reassignment
 * of either, ends the search. If a base check is still kept when the walk ends, both nodes are
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3019CSharpRule : IVisitBinaryExpressionRule
    {
        /// <summary>The rule error code</summary>
        public const string errorCode = "V3019";
        /// <summary>The rule diagnostic level</summary>
        private const uint defaultLevel = 1;
        /// <summary> The AnalyzerType, this rule must work with</summary>
        public AnalyzerType AnalyzerType => AnalyzerType.General;
        /// <summary> The name of the rule</summary>
        public string ErrorCode => errorCode;
        /// <summary> The level of the rule</summary>
        public uint Level => defaultLevel;
        /// <summary>
        /// Used as a descent predicate: returning false stops the search from entering a
        /// conditional expression's children, though the node itself is still yielded.
        /// </summary>
        internal static Func<SyntaxNode, bool> ConditionalSkipper = node =>!(node is ConditionalExpressionSyntax);
        /// <summary>
        /// Keeps identifier searches out of nested binary operands, so in `(a ?? b) ?? c` the left
        /// side yields nothing.
        /// </summary>
        internal static Func<SyntaxNode, bool> BinarySkipper = node =>!(node is BinaryExpressionSyntax);
        /// <summary>
        /// Stops descent into `a.b`, so `a.b == null` yields no identifier and does not count as a
        /// check of `a`. It still enters `this.b`, so that case finds `b`.
        /// </summary>
        internal static Func<SyntaxNode, bool> MemberAccessSkipper = node =>
        {
            if(!(node is MemberAccessExpressionSyntax memberAccess))
                return true;
            return memberAccess.Expression is ThisExpressionSyntax;
        };
        public void VisitBinaryExpression(SemanticModelAdapter model, VisitInfo visitInfo, BinaryExpressionSyntax node, AnalysisResults results)
        {
            // Only `x as T` is handled; every other binary kind returns at once.
            if(node.Kind() != SyntaxKind.AsExpression)
                return;
            var baseIdentifier = GetBaseIdentifier(model, node);
            if(baseIdentifier == null)
                return;
            var derivedIdentifier = GetDerivedIdentifier(model, node);
            if(derivedIdentifier == null)
                return;
            // A value-typed local, such as a nullable struct, is excluded from the rule.
            if(derivedIdentifier is ILocalSymbol local && local.Type != null && local.Type.IsValueType)
                return;
            // The statement must have a parent, because the walk starts from that parent so that
            // statements after the conversion are also reached.
            var parentStatement = GetParentStatement(node);
            if(parentStatement == null)
                return;
            var walker = new V3019Walker(model, baseIdentifier, derivedIdentifier, node);
            walker.Visit(parentStatement.Parent);
            // For `var d = o as Foo; if (o == null) return;` base is `o` and derived is `d`, so
            // BadNode is the `o` in the check. If `d == null` appears first, BadNode stays null
            // and nothing is reported.
            if(walker.BadNode != null)
            {
                results.AppendError(this, new List<SyntaxNode>() {walker.BadNode.Item1, node}, AnalyzerResources.V3019Message, string.Format(AnalyzerResources.V3019VerboseMessage, baseIdentifier.Name, derivedIdentifier.Name), null);
            }
        }
        private ISymbol GetBaseIdentifier(SemanticModelAdapter model, BinaryExpressionSyntax asExpression)
        {
            // Takes the first identifier in the left operand, without entering conditional
            // expressions; for `o as Foo` this resolves `o`.
            var baseIdentifier = asExpression.Left.DescendantNodesAndSelf(ConditionalSkipper).OfType<IdentifierNameSyntax>().FirstOrDefault();
            if(baseIdentifier == null)
                return null;
            return model.GetSymbol(baseIdentifier);
        }
        /// <summary>
        /// Walks up from the `as` expression and gives up on reaching a statement or a `??`, so `o
        /// as Foo ?? other` and a bare expression statement are not checked.
        /// </summary>
        private ISymbol GetDerivedIdentifier(SemanticModelAdapter model, BinaryExpressionSyntax asExpression)
        {
            for(var statement = asExpression.Parent; statement != null; statement = statement.Parent)
            {
                if(statement is StatementSyntax)
                    return null;
                if(statement is BinaryExpressionSyntax binaryExpression && binaryExpression.Kind() == SyntaxKind.CoalesceExpression)
                    return null;
                if(statement is AssignmentExpressionSyntax assignmentExpression)
                {
                    // For `d = o as Foo` the target is the first identifier on the left of `=`; a
                    // left side with no identifier lets the search go on upward.
                    var identifier = assignmentExpression.Left.DescendantNodesAndSelf(ConditionalSkipper).OfType<IdentifierNameSyntax>().FirstOrDefault();
                    if(identifier != null)
                        return model.GetSymbol(identifier);
                }
                // In `var d = o as Foo` the declarator itself is resolved to the local `d`.
                if(statement is VariableDeclaratorSyntax variableDeclarator)
                    return model.GetSymbol(variableDeclarator);
            }
            return null;
        }
        private static StatementSyntax GetParentStatement(SyntaxNode asExpression)
        {
            for(var statement = asExpression.Parent; statement != null; statement = statement.Parent)
                if(statement is StatementSyntax statementSyntax && statementSyntax.Parent != null)
                    return statementSyntax;
            return null;
        }
        /// <summary>
        /// Visits the tree in order with one-way flags: StartSearch and StopSearch only ever turn
        /// true. CanCommitBadNode goes true once the `as` expression is finished and back to false
        /// after the first base check is kept.
        /// </summary>
        private class V3019Walker : CSharpSyntaxWalker
        {
            protected SemanticModelAdapter Model { get; private set; }
            protected ISymbol BaseIdentifier { get; private set; }
            protected ISymbol DerivedIdentifier { get; private set; }
            protected BinaryExpressionSyntax AsExpression { get; private set; }
            protected bool CanCommitBadNode { get; private set; }
            protected bool StartSearch { get; private set; }
            protected bool StopSearch { get; private set; }
            /// <summary>
            /// Holds the reported identifier and its symbol; null means there is nothing to report.
            /// </summary>
            public Tuple<SyntaxNode, ISymbol> BadNode { get; private set; }
            public V3019Walker(SemanticModelAdapter model, ISymbol baseIdentifier, ISymbol derivedIdentifier, BinaryExpressionSyntax asExpression) : base(SyntaxWalkerDepth.Node)
            {
                Model = model;
                BaseIdentifier = baseIdentifier;
                DerivedIdentifier = derivedIdentifier;
                AsExpression = asExpression;
            }
            private void CommitBadNode(IdentifierNameSyntax identifier)
            {
                // Null checks that come before the `as` expression are ignored.
                if(!StartSearch)
                    return;
                if(identifier == null)
                    return;
                var symbol = Model.GetSymbol(identifier);
                if(symbol == BaseIdentifier && CanCommitBadNode)
                {
                    BadNode = Tuple.Create((SyntaxNode)identifier, symbol);
                    CanCommitBadNode = false;
                }
                // A check on derived clears any kept base check. When base and derived are the
                // same symbol, this step also undoes the commit just made.
                if(symbol == DerivedIdentifier)
                {
                    BadNode = null;
                    StopSearch = true;
                }
            }
            public override void VisitBinaryExpression(BinaryExpressionSyntax node)
            {
                if(StopSearch)
                    return;
                // StartSearch is set before the children are visited, so a derived check inside
                // the conversion can still stop the search. CanCommitBadNode is set only
                // afterwards, so the operand itself is never taken as a check.
                if(node == AsExpression)
                {
                    StartSearch = true;
                    base.VisitBinaryExpression(node);
                    CanCommitBadNode = true;
                    return;
                }
                // Children are visited first, so an inner check, such as one nested in the left
                // side of `??`, is handled before this node's own check.
                base.VisitBinaryExpression(node);
                if(node.Kind() == SyntaxKind.CoalesceExpression)
                {
                    // `x ?? y` counts as a null check of the first identifier in `x`.
                    var identifier = node.Left.DescendantNodesAndSelf(item => ConditionalSkipper(item) && BinarySkipper(item) && MemberAccessSkipper(item)).OfType<IdentifierNameSyntax>().FirstOrDefault();
                    CommitBadNode(identifier);
                }
                else if(node.Left is LiteralExpressionSyntax literal && literal.Kind() == SyntaxKind.NullLiteralExpression)
                {
                    // `null == x` style: the checked identifier comes from the right operand.
                    var identifier = node.Right.DescendantNodesAndSelf(item => ConditionalSkipper(item) && MemberAccessSkipper(item)).OfType<IdentifierNameSyntax>().FirstOrDefault();
                    CommitBadNode(identifier);
                }
                else if(node.Right is LiteralExpressionSyntax right && right.Kind() == SyntaxKind.NullLiteralExpression)
                {
                    // `x == null` or `x != null` style; any binary operator with a null literal on
                    // the right is treated the same way.
                    var identifier = node.Left.DescendantNodesAndSelf(item => ConditionalSkipper(item) && MemberAccessSkipper(item)).OfType<IdentifierNameSyntax>().FirstOrDefault();
                    CommitBadNode(identifier);
                }
            }
            public override void VisitConditionalAccessExpression(ConditionalAccessExpressionSyntax node)
            {
                if(StopSearch)
                    return;
                // `x?.M` counts as a null check of `x`; this is done before the children are
                // visited.
                var identifier = node.Expression.DescendantNodesAndSelf(item => ConditionalSkipper(item) && BinarySkipper(item) && MemberAccessSkipper(item)).OfType<IdentifierNameSyntax>().FirstOrDefault();
                CommitBadNode(identifier);
                base.VisitConditionalAccessExpression(node);
            }
            public override void VisitMemberAccessExpression(MemberAccessExpressionSyntax node)
            {
                var identifier = node.Expression.DescendantNodesAndSelf(item => ConditionalSkipper(item) && MemberAccessSkipper(item)).OfType<IdentifierNameSyntax>().FirstOrDefault();
                // A member access such as `d.HasValue` on derived, when its type is named
                // `Nullable`, ends the search without touching BadNode.
                if(identifier != null && Model.GetSymbol(identifier) == DerivedIdentifier)
                {
                    var typeInfo = Model.GetTypeInfo(identifier);
                    if(typeInfo.Type != null && typeInfo.Type.Name == "Nullable")
                    {
                        StopSearch = true;
                    }
                }
                base.VisitMemberAccessExpression(node);
            }
            public override void VisitAssignmentExpression(AssignmentExpressionSyntax node)
            {
                // The assignment node is visited before its right side, so `d = o as Foo` does not
                // stop the search itself. Only later assignments to base or derived end it.
                if(StartSearch)
                {
                    var identifier = node.Left.DescendantNodesAndSelf(ConditionalSkipper).OfType<IdentifierNameSyntax>().FirstOrDefault();
                    if(identifier != null)
                    {
                        if(Model.GetSymbol(identifier) == BaseIdentifier || Model.GetSymbol(identifier) == DerivedIdentifier)
                        {
                            StopSearch = true;
                        }
                    }
                }
                base.VisitAssignmentExpression(node);
            }
            public override void VisitInvocationExpression(InvocationExpressionSyntax node)
            {
                if(node.Expression is MemberAccessExpressionSyntax memberAccess)
                {
                    // Matched by method name only. With no arguments the receiver is used, and
                    // with one argument that argument is used.
                    if(memberAccess.Name.Identifier.Text == "IsNullOrEmpty" || memberAccess.Name.Identifier.Text == "IsNullOrWhiteSpace")
                    {
                        IdentifierNameSyntax identifier = null;
                        if(node.ArgumentList.Arguments.Count == 0)
                            identifier = memberAccess.Expression as IdentifierNameSyntax;
                        if(node.ArgumentList.Arguments.Count == 1)
                            identifier = node.ArgumentList.Arguments.First().Expression as IdentifierNameSyntax;
                        // Only derived is accepted here, so such a call clears any kept base check
                        // and stops the search; it never records base.
                        if(identifier != null && Model.GetSymbol(identifier) == DerivedIdentifier)
                        {
                            CommitBadNode(identifier);
                        }
                    }
                }
                base.VisitInvocationExpression(node);
            }
        }
    }
}

/*
 * Reports a variable, field, property or indexed element that is written twice in a row with no
 * read of the first value in between. Syntax visitors feed one shared state object per function
 * body: declarations and plain assignments are recorded as pending writes, and every statement or
 * expression that may read, branch, jump or call out removes or clears matching entries. A second
 * write to a still-pending target is stored as an error pair of earlier and later node. When the
 * enclosing method, accessor, operator or lambda finishes, its collected pairs are turned into
 * reported diagnostics. Branching constructs such as always-returning if statements, switch
 * sections and try statements get their own nested state, merged back into the parent by
 * after-visit handlers.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Annotations;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    /// <summary>
    /// Each Visit method fetches the state of the nearest enclosing container through GetLastTag
    /// and does nothing when none exists; this is why a function-level visitor must have set a tag
    /// first. Several visitors subscribe to AfterBlockVisit, so part of the work runs after a
    /// node's contents have been visited.
    /// </summary>
    public class V3008CSharpRule : IDisableableRule,
        IVisitAssignmentExpressionRule,
        IVisitVariableDeclaratorRule,
        IVisitMethodDeclarationRule,
        IVisitConstructorDeclarationRule,
        IVisitDestructorDeclarationRule,
        IVisitAccessorDeclarationRule,
        IVisitElseClauseRule,
        IVisitSwitchStatementRule,
        IVisitSwitchSectionRule,
        IVisitReturnStatementRule,
        IVisitYieldStatementRule,
        IVisitBreakStatementRule,
        IVisitContinueStatementRule,
        IVisitGotoStatementRule,
        IVisitLabeledStatementRule,
        IVisitLockStatementRule,
        IVisitThrowStatementRule,
        IVisitTryStatementRule,
        IVisitAwaitExpressionRule,
        IVisitCatchClauseRule,
        IVisitArgumentRule,
        IVisitWhileStatementRule,
        IVisitDoStatementRule,
        IVisitInvocationExpressionRule,
        IVisitForEachStatementRule,
        IVisitForStatementRule,
        IVisitPostfixUnaryExpressionRule,
        IVisitPrefixUnaryExpressionRule,
        IVisitParenthesizedLambdaExpressionRule,
        IVisitSimpleLambdaExpressionRule,
        IVisitAnonymousMethodExpressionRule,
        IVisitExpressionStatementRule,
        IVisitOperatorDeclarationRule,
        IVisitConversionOperatorDeclarationRule,
        IVisitBinaryExpressionRule,
        IVisitIfStatementRule,
        IVisitBlockRule
	{
        public AnalyzerType AnalyzerType => AnalyzerType.General;

        public string ErrorCode => errorCode;
        public const string errorCode = "V3008";
        /// <summary>
        /// Set to 3 as a side effect when a declarator with a non-default initializer is
        /// overwritten; each reported error carries its own level independently of this value.
        /// </summary>
        public uint Level { get; set; }
        /// <summary>
        /// Recomputed on entry to every function-like node and reset to false when that node's
        /// visit ends.
        /// </summary>
        public bool Disable { get; set; }

        /// <summary>
        /// Every same-variable comparison made through AreNodesTheSameVariable uses this single
        /// option set.
        /// </summary>
        private const SyntaxNodeUtils.NodesComparrisonOptions options = SyntaxNodeUtils.NodesComparrisonOptions.None;
        /// <summary>
        /// Used as a descend predicate: the walk does not enter indexer argument lists or the
        /// right-hand side of an assignment, though those nodes themselves are still yielded. In "a
        /// = b + c" the node "b + c" is seen but "b" and "c" are not, so reads on a right-hand side
        /// are left to the assignment visitor.
        /// </summary>
        private static Func<SyntaxNode, bool> defaultFuncdescendIntoChildren = syntaxNode => !(syntaxNode is BracketedArgumentListSyntax) && (syntaxNode.Parent as AssignmentExpressionSyntax)?.Right != syntaxNode;


        /// <summary>
        /// Pairs the earlier write (Val1) with the later write that overwrote it (Val2), plus the
        /// severity level used when the pair is reported.
        /// </summary>
        class ErrorBox
        {
            public SyntaxNode Val1 { get; }
            public SyntaxNode Val2 { get; }
            public uint Level { get; }

            public ErrorBox(SyntaxNode val1, SyntaxNode val2, uint level)
            {
                Val1 = val1;
                Val2 = val2;
                Level = level;
            }
        }

        /// <summary>
        /// State for one scope. Declarator and assignment lists hold writes whose values have not
        /// yet been read; the Top lists are copies of the parent's pending writes and errors, taken
        /// on entry to a switch section or try statement.
        /// </summary>
        class V3008CSharpRuleInfo
        {
            /// <summary>
            /// Declarators with a non-bool initializer outside a for header; a later assignment to
            /// the same local while it is still listed means the initial value was never used.
            /// </summary>
            public List<VariableDeclaratorSyntax> ListDeclarationIdentifier { get; }
            /// <summary>
            /// Targets of plain assignments still awaiting a read: identifiers, member accesses or
            /// element accesses. Entries are removed as soon as any visitor sees a matching
            /// mention.
            /// </summary>
            public List<SyntaxNode> ListAssignmentIdentifier { get; }

            /// <summary>
            /// Parent pending writes visible inside a nested switch section or try; ApplyRuleV3008
            /// only uses one of these if it already appears as Val1 in TopErrorList.
            /// </summary>
            public List<SyntaxNode> TopAssignmentIdentifier { get; }
            /// <summary>
            /// Collected overwrite pairs; child scopes append theirs to the parent through the
            /// after-visit handlers, and only the function-level list is reported.
            /// </summary>
            public List<ErrorBox> ErrorList { get; set; }
            public List<ErrorBox> TopErrorList { get; set; }

            public V3008CSharpRuleInfo()
            {
                ListDeclarationIdentifier = new List<VariableDeclaratorSyntax>();
                ListAssignmentIdentifier = new List<SyntaxNode>();
                TopAssignmentIdentifier = new List<SyntaxNode>();
                ErrorList = new List<ErrorBox>();
                TopErrorList = new List<ErrorBox>();
            }
        }
        /// <summary>
        /// An argument counts as a read, but only exact targets are dropped here (isDescendantNodes
        /// false): passing "a" removes a pending "a", not a pending "a.b".
        /// </summary>
        public void VisitArgument(SemanticModelAdapter model, VisitInfo visitInfo, ArgumentSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            foreach (var inNode in node.DescendantNodesAndSelf().Where(dn => dn is IdentifierNameSyntax || dn is ElementAccessExpressionSyntax || dn is MemberAccessExpressionSyntax))
                ExcludeIdentifiersAssigment(model, info, inNode, false);
        }

        /// <summary>
        /// Unless every call in the node is reentrant according to IsReentrantMethod, all non-local
        /// pending writes are dropped, since the callee may read fields or properties. Then every
        /// identifier or access below the invocation, excluding the invocation itself, clears
        /// pending writes that contain it, along with element accesses indexed by it.
        /// </summary>
        public void VisitInvocationExpression(SemanticModelAdapter model, VisitInfo visitInfo, InvocationExpressionSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            ExcludeGlobalIdentifier(model, info, new List<InvocationExpressionSyntax>() { node });

            foreach (var inNode in node.DescendantNodes().Where(dn => dn is IdentifierNameSyntax || dn is ElementAccessExpressionSyntax || dn is MemberAccessExpressionSyntax))
                RemoveDeclarationAndAssignmentNodes(model, info, inNode, true);
        }

        /// <summary>
        /// Names read by the initializer are cleared first, so "var y = x;" consumes a pending
        /// write to x before y is recorded.
        /// </summary>
        public void VisitVariableDeclarator(SemanticModelAdapter model, VisitInfo visitInfo, VariableDeclaratorSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            if (node.Initializer != null)
                RemoveDeclarationAndAssignmentNodes(model, info, node.Initializer, false);

            var valueVariableDeclarator = node.Initializer?.Value;

            // Declarators initialized with true or false, and those whose grandparent is a for
            // statement (the loop header declaration), are never tracked as pending.
            if (valueVariableDeclarator is LiteralExpressionSyntax && (valueVariableDeclarator.IsKind(SyntaxKind.TrueLiteralExpression) || valueVariableDeclarator.IsKind(SyntaxKind.FalseLiteralExpression)) || node?.ParentSkippingParenthesized()?.ParentSkippingParenthesized() is ForStatementSyntax)
                return;

            info.ListDeclarationIdentifier.Add(node);
        }

        /// <summary>
        /// Constructors, destructors, methods, operators, conversions, lambdas, anonymous methods
        /// and accessors all start a fresh scope through CommonProcessingForMethod.
        /// </summary>
        public void VisitConstructorDeclaration(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, VisitInfo visitInfo, ConstructorDeclarationSyntax node, AnalysisResults results)
        {
            CommonProcessingForMethod(visitInfo, node);
        }

        public void VisitDestructorDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, DestructorDeclarationSyntax node, AnalysisResults results)
        {
            CommonProcessingForMethod(visitInfo, node);
        }

        public void VisitMethodDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, MethodDeclarationSyntax node, AnalysisResults results)
        {
            CommonProcessingForMethod(visitInfo, node);
        }

        public void VisitOperatorDeclaration(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.OperatorDeclarationSyntax node, AnalysisResults results)
        {
            CommonProcessingForMethod(visitInfo, node);
        }

        public void VisitConversionOperatorDeclaration(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ConversionOperatorDeclarationSyntax node, AnalysisResults results)
        {
            CommonProcessingForMethod(visitInfo, node);
        }

        public void VisitParenthesizedLambdaExpression(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ParenthesizedLambdaExpressionSyntax node, AnalysisResults results)
        {
            CommonProcessingForMethod(visitInfo, node);
        }

        public void VisitSimpleLambdaExpression(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SimpleLambdaExpressionSyntax node, AnalysisResults results)
        {
            CommonProcessingForMethod(visitInfo, node);
        }

        public void VisitAnonymousMethodExpression(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AnonymousMethodExpressionSyntax node, AnalysisResults results)
        {
            CommonProcessingForMethod(visitInfo, node);
        }

        public void VisitAccessorDeclaration(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AccessorDeclarationSyntax node, AnalysisResults results)
        {
            CommonProcessingForMethod(visitInfo, node);
        }

        /// <summary>
        /// The condition is a read. When AlwaysReturn holds for the if statement, every name
        /// anywhere in it is cleared from the parent, and the statement gets its own empty state
        /// whose errors are merged back afterwards.
        /// </summary>
        public void VisitIfStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.IfStatementSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            RemoveDeclarationAndAssignmentNodes(model, info, node.Condition.SkipParenthesize(), true);

            if (node.AlwaysReturn())
            {
                RemoveDeclarationAndAssignmentNodes(model, info, node, true);
                visitInfo.Tag.Set(this, new V3008CSharpRuleInfo());
                visitInfo.AfterBlockVisit += VisitInfo_AfterIfStatementVisit;
            }
        }

        /// <summary>
        /// Parent errors gain the if-scope's errors; pending writes to non-locals in the parent are
        /// dropped, while pending local writes survive the early-returning branch.
        /// </summary>
        private void VisitInfo_AfterIfStatementVisit(object sender, AfterBlockVisitEventArgs e)
        {
            var info = GetLastTag(e.VisitInfo);
            var ifInfo = e.VisitInfo.Tag.Get<V3008CSharpRuleInfo>(this);
            info.ErrorList.AddRange(ifInfo.ErrorList);

            RemoveAssignmentGlobalIdentifier(e.Model, info);
        }

        /// <summary>
        /// Statement and block visitors only act on direct children of an if statement (the
        /// then-branch), clearing names mentioned there so that a write in a conditional branch is
        /// not taken as overwriting an earlier unconditional write.
        /// </summary>
        public void VisitExpressionStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ExpressionStatementSyntax node, AnalysisResults results)
        {
            RemoveDeclarationForIfStatementSyntax(model, GetLastTag(visitInfo), node);
        }

        public void VisitBlock(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BlockSyntax node, AnalysisResults results)
        {
            RemoveDeclarationForIfStatementSyntax(model, GetLastTag(visitInfo), node);
        }

        /// <summary>
        /// The default descend predicate keeps names on assignment right sides and inside indexers
        /// from being cleared here.
        /// </summary>
        private void RemoveDeclarationForIfStatementSyntax(SemanticModelAdapter model, V3008CSharpRuleInfo info, StatementSyntax node)
        {
            if (info == null) return;

            if (node.Parent is IfStatementSyntax)
                RemoveDeclarationAndAssignmentNodes(model, info, node, true, defaultFuncdescendIntoChildren);
        }

        /// <summary>
        /// Everything mentioned in the else clause is treated as read, under the same descend
        /// limits as the then-branch.
        /// </summary>
        public void VisitElseClause(SemanticModelAdapter model, VisitInfo visitInfo, ElseClauseSyntax node, AnalysisResults results)
        {
            RemoveDeclarationAndAssignmentNodes(model, GetLastTag(visitInfo), node, true, defaultFuncdescendIntoChildren);
        }

        /// <summary>
        /// Loop bodies run repeatedly, so names used inside are cleared both on entry and again by
        /// AfterVisitBlockCycle once the loop has been visited, removing writes made inside the
        /// loop before code after it is checked.
        /// </summary>
        public void VisitForEachStatement(SemanticModelAdapter model, VisitInfo visitInfo, ForEachStatementSyntax node, AnalysisResults results)
        {
            visitInfo.AfterBlockVisit += AfterVisitBlockCycle;
            RemoveDeclarationAndAssignmentNodes(model, GetLastTag(visitInfo), node, true, defaultFuncdescendIntoChildren);
        }

        public void VisitForStatement(SemanticModelAdapter model, VisitInfo visitInfo, ForStatementSyntax node, AnalysisResults results)
        {
            visitInfo.AfterBlockVisit += AfterVisitBlockCycle;
            RemoveDeclarationAndAssignmentNodes(model, GetLastTag(visitInfo), node, true, defaultFuncdescendIntoChildren);
        }


        /// <summary>
        /// Only the switch expression is treated as a read here; sections are handled individually
        /// by VisitSwitchSection.
        /// </summary>
        public void VisitSwitchStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SwitchStatementSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            RemoveDeclarationAndAssignmentNodes(model, info, node.Expression.SkipParenthesize(), true);
        }

        /// <summary>
        /// The section receives a copy of the parent's pending writes and errors in its Top lists
        /// (skipping references already copied), then the parent's pending entries for names
        /// mentioned in the section are cleared. Writes and errors produced inside the section are
        /// merged back to the parent by VisitInfo_AfterSwitchBlockVisit.
        /// </summary>
        public void VisitSwitchSection(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.SwitchSectionSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            var newInfo = new V3008CSharpRuleInfo();
            newInfo.TopAssignmentIdentifier.AddRange(info.ListAssignmentIdentifier);

            newInfo.TopAssignmentIdentifier.AddRange(info.TopAssignmentIdentifier.Where(ta => !newInfo.TopAssignmentIdentifier.Contains(ta)));
            newInfo.TopErrorList.AddRange(info.ErrorList);
            newInfo.TopErrorList.AddRange(info.TopErrorList.Where(err => !newInfo.TopErrorList.Contains(err)));

            RemoveDeclarationAndAssignmentNodes(model, info, node, true, defaultFuncdescendIntoChildren);

            visitInfo.Tag.Set(this, newInfo);
            visitInfo.AfterBlockVisit += VisitInfo_AfterSwitchBlockVisit;
        }

        /// <summary>
        /// Shared by switch sections and try statements: child pending assignments and errors are
        /// appended to the parent; child declarator entries are not carried back.
        /// </summary>
        private void VisitInfo_AfterSwitchBlockVisit(object sender, AfterBlockVisitEventArgs e)
        {
            var info = GetLastTag(e.VisitInfo);
            var newInfo = e.VisitInfo.Tag.Get<V3008CSharpRuleInfo>(this);
            info.ListAssignmentIdentifier.AddRange(newInfo.ListAssignmentIdentifier);
            info.ErrorList.AddRange(newInfo.ErrorList);
        }

        /// <summary>
        /// A returned expression is read, and after the statement non-local pending writes are
        /// dropped because their values remain visible to callers.
        /// </summary>
        public void VisitReturnStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ReturnStatementSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            RemoveDeclarationAndAssignmentNodes(model, info, node, true, defaultFuncdescendIntoChildren);

            visitInfo.AfterBlockVisit += AfterReturnBlockVisit;
        }

        /// <summary>
        /// Handled like a return: yielded values are reads, and non-local pending writes are
        /// dropped once the statement has been visited.
        /// </summary>
        public void VisitYieldStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.YieldStatementSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            RemoveDeclarationAndAssignmentNodes(model, info, node, true, defaultFuncdescendIntoChildren);

            visitInfo.AfterBlockVisit += AfterReturnBlockVisit;
        }

        /// <summary>
        /// Runs after a return or yield; a missing state is tolerated because no enclosing function
        /// scope may exist.
        /// </summary>
        private void AfterReturnBlockVisit(object sender, AfterBlockVisitEventArgs e)
        {
            var info = GetLastTag(e.VisitInfo);

            if (info == null)
                return;

            RemoveAssignmentGlobalIdentifier(e.Model, info);
        }

        /// <summary>
        /// A break that belongs directly to a switch section (skipping one block) leaves pending
        /// state intact; any other break, such as one leaving a loop, forgets all pending writes.
        /// </summary>
        public void VisitBreakStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BreakStatementSyntax node, AnalysisResults results)
        {
            if (!(node.ParentSkippingBlock() is SwitchSectionSyntax))
                ClearListIdentifiers(GetLastTag(visitInfo));
        }

        /// <summary>
        /// Continue, goto, labels, throw and catch all change control flow in ways this rule does
        /// not follow, so every pending declaration and assignment is forgotten.
        /// </summary>
        public void VisitContinueStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ContinueStatementSyntax node, AnalysisResults results)
        {
            ClearListIdentifiers(GetLastTag(visitInfo));
        }

        public void VisitGotoStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.GotoStatementSyntax node, AnalysisResults results)
        {
            ClearListIdentifiers(GetLastTag(visitInfo));
        }

        public void VisitLabeledStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.LabeledStatementSyntax node, AnalysisResults results)
        {
            ClearListIdentifiers(GetLastTag(visitInfo));
        }

        /// <summary>
        /// Entering a lock drops pending writes to non-locals, since other threads may read them;
        /// pending local writes are kept.
        /// </summary>
        public void VisitLockStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.LockStatementSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            RemoveAssignmentGlobalIdentifier(model, info);
        }

        public void VisitThrowStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.ThrowStatementSyntax node, AnalysisResults results)
        {
            ClearListIdentifiers(GetLastTag(visitInfo));
        }

        /// <summary>
        /// Same scoping as a switch section: the try body gets its own state seeded from the parent
        /// and merged back through VisitInfo_AfterSwitchBlockVisit.
        /// </summary>
        public void VisitTryStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.TryStatementSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);
            var newInfo = new V3008CSharpRuleInfo();

            newInfo.TopAssignmentIdentifier.AddRange(info.ListAssignmentIdentifier);
            newInfo.TopAssignmentIdentifier.AddRange(info.TopAssignmentIdentifier.Where(ta => !newInfo.TopAssignmentIdentifier.Contains(ta)));

            newInfo.TopErrorList.AddRange(info.ErrorList);
            newInfo.TopErrorList.AddRange(info.TopErrorList.Where(err => !newInfo.TopErrorList.Contains(err)));

            RemoveDeclarationAndAssignmentNodes(model, info, node, true, defaultFuncdescendIntoChildren);

            visitInfo.Tag.Set(this, newInfo);
            visitInfo.AfterBlockVisit += VisitInfo_AfterSwitchBlockVisit;
        }

        /// <summary>
        /// Catch blocks may run after any statement of the try, so pending state is cleared rather
        /// than tracked.
        /// </summary>
        public void VisitCatchClause(SemanticModelAdapter model, VisitInfo visitInfo, CatchClauseSyntax node, AnalysisResults results)
        {
            ClearListIdentifiers(GetLastTag(visitInfo));
        }

        public void VisitWhileStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.WhileStatementSyntax node, AnalysisResults results)
        {
            visitInfo.AfterBlockVisit += AfterVisitBlockCycle;
            RemoveDeclarationAndAssignmentNodes(model, GetLastTag(visitInfo), node, true, defaultFuncdescendIntoChildren);
        }

        /// <summary>
        /// Unlike the other loops, no descend predicate is passed, so names on assignment right
        /// sides and inside indexers in the do body are also cleared.
        /// </summary>
        public void VisitDoStatement(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.DoStatementSyntax node, AnalysisResults results)
        {
            visitInfo.AfterBlockVisit += AfterVisitBlockCycle;
            RemoveDeclarationAndAssignmentNodes(model, GetLastTag(visitInfo), node, true);
        }

        /// <summary>
        /// Only boolean or bitwise operators count as reads here; arithmetic operands reach the
        /// rule through the other visitors, such as the right side of an assignment.
        /// </summary>
        public void VisitBinaryExpression(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.BinaryExpressionSyntax node, AnalysisResults results)
        {
            if (node.OperatorToken.IsBoolOperation() || node.OperatorToken.IsBitwiseOperation())
            {
                var info = GetLastTag(visitInfo);

                if (info == null)
                    return;

                RemoveDeclarationAndAssignmentNodes(model, info, node, true, defaultFuncdescendIntoChildren);
            }
        }

        /// <summary>
        /// Increment and decrement read their operand; with index exclusion on, "i++" also drops a
        /// pending "arr[i]".
        /// </summary>
        public void VisitPostfixUnaryExpression(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PostfixUnaryExpressionSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            RemoveDeclarationAndAssignmentNodes(model, info, node.Operand, true);
        }

        public void VisitPrefixUnaryExpression(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.PrefixUnaryExpressionSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null) return;

            RemoveDeclarationAndAssignmentNodes(model, info, node.Operand, true);
        }

        /// <summary>
        /// An assignment that is directly an if condition clears every name it mentions; otherwise
        /// only its right side is treated as a read, without dropping element accesses indexed by
        /// those names. Non-reentrant calls on the right side then drop non-local pending writes,
        /// and the overwrite check runs last, after the reads it performs have been applied.
        /// </summary>
        public void VisitAssignmentExpression(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AssignmentExpressionSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            if (node.ParentSkippingParenthesized() is IfStatementSyntax)
                RemoveDeclarationAndAssignmentNodes(model, info, node, true, defaultFuncdescendIntoChildren);
            else
                RemoveDeclarationAndAssignmentNodes(model, info, node.Right, false);
            
            ExcludeGlobalIdentifier(model, info, node.Right.DescendantNodesAndSelf().OfType<InvocationExpressionSyntax>());

            ApplyRuleV3008(model, info, node);
        }

        public void VisitAwaitExpression(global::BelraVex.ObmeRix.Analyzer.Core.SemanticModelAdapter model, global::BelraVex.ObmeRix.Analyzer.Core.Walkers.VisitInfo visitInfo, global::Microsoft.CodeAnalysis.CSharp.Syntax.AwaitExpressionSyntax node, AnalysisResults results)
        {
            var info = GetLastTag(visitInfo);

            if (info == null)
                return;

            RemoveDeclarationAndAssignmentNodes(model, info, node, true);
        }

        /// <summary>
        /// Records a pending write for the assignment target, or an error pair if a pending write
        /// to the same target already exists. Example: "x = 1; x = 2;" — the first call adds x to
        /// ListAssignmentIdentifier, the second finds it and adds ErrorBox(first x, second x,
        /// level) without replacing the entry.
        /// </summary>
        private void ApplyRuleV3008(SemanticModelAdapter model, V3008CSharpRuleInfo info, AssignmentExpressionSyntax node)
        {
            var left = node.Left.SkipParenthesize();
            SyntaxNode oldNodeAssignmentIdentifier = null;

            // The overwrite lookup runs only when IsAssignmentOperation rejects the operator token
            // and no outer assignment encloses this one, so "a = b = c" does not compare its inner
            // write.
            if (!node.OperatorToken.IsAssignmentOperation())
                if (!node.Ancestors(true).Any(n => n is AssignmentExpressionSyntax))
                {
                    oldNodeAssignmentIdentifier = info.TopAssignmentIdentifier.FirstOrDefault(identifier => SyntaxNodeUtils.AreNodesTheSameVariable(model, identifier, left, options));
                    // A parent pending write is reused inside a switch section or try only if it
                    // was already flagged there; otherwise the lookup falls back to this scope's
                    // own list.
                    if (oldNodeAssignmentIdentifier != null && !info.TopErrorList.Any(err => err.Val1 == oldNodeAssignmentIdentifier))
                        oldNodeAssignmentIdentifier = null;

                    oldNodeAssignmentIdentifier = oldNodeAssignmentIdentifier ?? info.ListAssignmentIdentifier.FirstOrDefault(identifier => SyntaxNodeUtils.AreNodesTheSameVariable(model, identifier, left, options));
                    if (oldNodeAssignmentIdentifier != null)
                    {
                        info.ErrorList.Add(new ErrorBox(oldNodeAssignmentIdentifier, left, GetLevelToPropety(model, left)));
                        return;
                    }
                }

            var right = node.Right.SkipParenthesize();       

            // Names in the member target are cleared first (so "a.b" clears pending "a" and
            // "a.b"), and then the member is re-added as the newest pending write, unless
            // IsTrivialProperty returned false or the assignment is ignored.
            if (left is MemberAccessExpressionSyntax member)
            {
                RemoveDeclarationAndAssignmentNodes(model, info, member, true);

                var memberIsTrivial = SyntaxNodeUtils.IsTrivialProperty(model, member);
                if (memberIsTrivial != false && !IgnoreAddListAssignment(model, left, right))
                    info.ListAssignmentIdentifier.Add(member);

                return;
            }

            // For plain identifiers the declarator check in AdditionalStepsForIdentifier may
            // return the overwritten declaration; that error has fixed level 3 and is skipped when
            // the assignment sits inside another variable declarator.
            if (left is IdentifierNameSyntax assignmentIdentifier)
            {
                var oldIdentifier = AdditionalStepsForIdentifier(model, info, assignmentIdentifier, node);

                if (oldIdentifier != null)
                    if (!node.Ancestors(true).Any(n => n is VariableDeclaratorSyntax))
                        info.ErrorList.Add(new ErrorBox(oldIdentifier, left, 3));

                return;
            }

            // Element accesses are cleared and re-added as pending like member accesses, without
            // the trivial-property test.
            if (left is ElementAccessExpressionSyntax assignment)
            {
                RemoveDeclarationAndAssignmentNodes(model, info, assignment, true);

                if(!IgnoreAddListAssignment(model, left, right))
                info.ListAssignmentIdentifier.Add(assignment);

                return;
            }
        }

        /// <summary>
        /// Writes not tracked as pending: assignments whose grandparent is a for statement (header
        /// initializers and incrementors), assignments of null, true or false, and member writes
        /// whose target carries the Reappointment annotation.
        /// </summary>
        private static bool IgnoreAddListAssignment(SemanticModelAdapter model, ExpressionSyntax left, ExpressionSyntax right)
            => left?.ParentSkippingParenthesized()?.ParentSkippingParenthesized() is ForStatementSyntax ||
            right.IsKind(SyntaxKind.NullLiteralExpression) || (right is LiteralExpressionSyntax && (right.IsKind(SyntaxKind.TrueLiteralExpression) || right.IsKind(SyntaxKind.FalseLiteralExpression))) ||
            model.CheckPropertyAnnotation((left as MemberAccessExpressionSyntax)?.Expression, anotation => anotation.Reappointment);

        /// <summary>
        /// Level for a reported overwrite: a non-property target gets 3 when its token name is
        /// "result" in any case and 2 otherwise; a property gets 3 only when it has no declaring
        /// syntax in source and is not an element access, and 2 in every other case.
        /// </summary>
        private uint GetLevelToPropety(SemanticModelAdapter model, ExpressionSyntax expressionSyntax)
        {
            var symbol = model.GetSymbol(expressionSyntax);
            if (symbol?.Kind != SymbolKind.Property)
            {
                if (expressionSyntax.GetTokenName()?.ToString().ToLower() == "result")
                    return 3;
                return 2;
            }

            var declarationSyntaxReferences = symbol?.DeclaringSyntaxReferences;

            if (declarationSyntaxReferences == null)
                return 2;

            if (declarationSyntaxReferences.Value.Count() == 0 && !(expressionSyntax is ElementAccessExpressionSyntax))
                return 3;

            return 2;
        }

        /// <summary>
        /// Returns the declarator whose non-default initializer is being overwritten, or null after
        /// updating pending state. Example: "int n = 5; n = 6;" returns the declarator of n, while
        /// "int n = 0; n = 6;" does not because 0 counts as default.
        /// </summary>
        private SyntaxNode AdditionalStepsForIdentifier(SemanticModelAdapter model, V3008CSharpRuleInfo info, IdentifierNameSyntax assignmentIdentifier, AssignmentExpressionSyntax node)
        {
            var declarationIdentifier = info.ListDeclarationIdentifier.FirstOrDefault(ldi => SyntaxNodeUtils.CheckNodesSimilarity(model, ldi, assignmentIdentifier, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways));
            if (declarationIdentifier?.Initializer != null && !IsInitializeDefault(model, declarationIdentifier) && !node.OperatorToken.IsAssignmentOperation())
            {
                Level = 3;
                return declarationIdentifier;
            }


            // The whole assignment is treated as mentioning the target, so any earlier declarator
            // or pending write for it is dropped before the new write is added below.
            RemoveDeclarationAndAssignmentNodes(model, info, node, true);
            if (model.GetSymbol(assignmentIdentifier)?.Kind == SymbolKind.Property)
                if (model.CheckPropertyAnnotation(assignmentIdentifier, anotation => anotation.Reappointment))
                    return null;

            // Assignments inside object or collection initializers are not tracked as pending
            // writes.
            if (!assignmentIdentifier.Ancestors(true).Any(parent => parent is InitializerExpressionSyntax))
            {
                var propertyIsTrivial = SyntaxNodeUtils.IsTrivialProperty(model, assignmentIdentifier);
                if (propertyIsTrivial != false && !IgnoreAddListAssignment(model, node.Left.SkipParenthesize(), node.Right.SkipParenthesize()))
                    info.ListAssignmentIdentifier.Add(assignmentIdentifier);
            }
            return null;
        }

        /// <summary>
        /// True for default(...) expressions, member accesses named Zero or Empty
        /// (case-insensitive), and literals whose constant equals the type default, equals -1 or is
        /// the empty string; such initial values are not reported when overwritten.
        /// </summary>
        private bool IsInitializeDefault(SemanticModelAdapter model, VariableDeclaratorSyntax variableDeclarator)
        {
            if (variableDeclarator?.Initializer?.Value is DefaultExpressionSyntax)
                return true;

            var initValue = model.GetConstantValue(variableDeclarator.Initializer.Value).Value;
            var memberName = (variableDeclarator?.Initializer?.Value as MemberAccessExpressionSyntax)?.Name.ToString();

            return memberName != null && (memberName.ToLower() == "zero" || memberName.ToLower() == "empty") || (variableDeclarator.Initializer.Value.IsLiteralExpression() && (initValue.IsEqualsDefault() || initValue.ToString() == "-1" || initValue.Equals("")));
        }

        /// <summary>
        /// Forgets every pending declaration and assignment of the scope; Top lists and errors are
        /// kept.
        /// </summary>
        private void ClearListIdentifiers(V3008CSharpRuleInfo info)
        {
            info.ListDeclarationIdentifier.Clear();
            info.ListAssignmentIdentifier.Clear();
        }

        /// <summary>
        /// First pass: each identifier or access mentioned clears declarators of the same local or
        /// parameter and every pending write containing it. Second pass, only when
        /// isExcludeElementAccessWithIndex is true, also clears pending element accesses whose
        /// index mentions it.
        /// </summary>
        private void RemoveDeclarationAndAssignmentNodes(SemanticModelAdapter model, V3008CSharpRuleInfo info, SyntaxNode node, bool isExcludeElementAccessWithIndex, Func<SyntaxNode, bool> descendIntoChildren = null)
        {
            foreach (var inNode in node.DescendantNodesAndSelf(descendIntoChildren).Where(dn => dn is IdentifierNameSyntax || dn is ElementAccessExpressionSyntax || dn is MemberAccessExpressionSyntax))
                ExcludeIdentifiersAssigment(model, info, inNode, true);

            if (!isExcludeElementAccessWithIndex)
                return;

            foreach (var inNode in node.DescendantNodesAndSelf(descendIntoChildren).Where(dn => dn is IdentifierNameSyntax || dn is ElementAccessExpressionSyntax || dn is MemberAccessExpressionSyntax))
                ExcludeIdentifiersMentioningIdentifierAsArgument(model, info, inNode);
        }

        /// <summary>
        /// With isDescendantNodes true, a pending entry is removed if any node inside it is the
        /// same variable (mentioning "a" clears pending "a.b"); with false, only an entry that is
        /// itself the same variable is removed.
        /// </summary>
        private void ExcludeIdentifiersAssigment(SemanticModelAdapter model, V3008CSharpRuleInfo info, SyntaxNode childNode, bool isDescendantNodes)
        {
            var symbol = model.GetSymbol(childNode);
            if (symbol?.Kind == SymbolKind.Local || symbol?.Kind == SymbolKind.Parameter)
                info.ListDeclarationIdentifier.RemoveAll(di => SyntaxNodeUtils.CheckNodesSimilarity(model, di, childNode, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways));

            if (isDescendantNodes)
                info.ListAssignmentIdentifier.RemoveAll(ai => ai.DescendantNodesAndSelf().Any(dn => SyntaxNodeUtils.AreNodesTheSameVariable(model, dn, childNode, options)));
            else
                info.ListAssignmentIdentifier.RemoveAll(ai => SyntaxNodeUtils.AreNodesTheSameVariable(model, ai, childNode, options));
        }

        /// <summary>
        /// Example: "arr[i] = 1; i++; arr[i] = 2;" — the increment mentions i, so the pending
        /// "arr[i]" is removed and the second write is not paired with the first, since it may
        /// target a different element.
        /// </summary>
        private void ExcludeIdentifiersMentioningIdentifierAsArgument(SemanticModelAdapter model, V3008CSharpRuleInfo info, SyntaxNode Identifier)
        {
            info.ListAssignmentIdentifier.RemoveAll(ai => ai is ElementAccessExpressionSyntax elementAccess &&
                                                                   elementAccess.ArgumentList.Arguments.Any(arg => arg.Expression.DescendantNodesAndSelf().OfType<IdentifierNameSyntax>().Any(localIdentifier => SyntaxNodeUtils.AreNodesTheSameVariable(model, localIdentifier, Identifier, options))));
        }

        /// <summary>
        /// After a loop, everything mentioned anywhere in it is cleared from the enclosing state,
        /// except inside indexers and assignment right sides.
        /// </summary>
        private void AfterVisitBlockCycle(object sender, AfterBlockVisitEventArgs e)
        {
            RemoveDeclarationAndAssignmentNodes(e.Model, GetLastTag(e.VisitInfo), e.Node, false, defaultFuncdescendIntoChildren);
        }

        /// <summary>
        /// Gives the function its own empty state, also clears the enclosing scope's pending lists,
        /// and turns the rule off for bodies containing #if directives, whose inactive branches
        /// could hide reads.
        /// </summary>
        private void CommonProcessingForMethod(VisitInfo visitInfo, SyntaxNode node)
        {
            visitInfo.AfterBlockVisit += VisitMethodDeclaration_AfterBlockVisit;

            visitInfo.Tag.Set(this, new V3008CSharpRuleInfo());
            ClearListIdentifiers(GetLastTag(visitInfo));

            Disable = node.DescendantTrivia().Any(dt => dt.IsKind(SyntaxKind.IfDirectiveTrivia));
        }

        /// <summary>
        /// Only earlier writes paired with exactly one later write are reported; a Val1 appearing
        /// in two or more pairs, for example after merging section or try errors, is suppressed.
        /// Line numbers are passed as later, then earlier, and a single number is printed when both
        /// writes share a line.
        /// </summary>
        private void VisitMethodDeclaration_AfterBlockVisit(object sender, AfterBlockVisitEventArgs e)
        {
            Disable = false;
            var errors = (sender as VisitInfo).Tag.Get<V3008CSharpRuleInfo>(this).ErrorList.GroupBy(err => err.Val1).Where(errGroup => errGroup.Count() == 1).SelectMany(err => err);

            foreach (var error in errors)
            {
                var assignmentLineID = error.Val1.GetLineNumber();
                var identifierLineID = error.Val2.GetLineNumber();
                var strLineIDList = string.Join(", ", new List<int>() { identifierLineID, assignmentLineID });

                e.Results.AppendError(this, new List<int>() { identifierLineID, assignmentLineID }, string.Format(AnalyzerResources.V3008Message, assignmentLineID == identifierLineID ? assignmentLineID.ToString() : strLineIDList), string.Format(AnalyzerResources.V3008VerboseMessage, error.Val2, assignmentLineID == identifierLineID ? assignmentLineID.ToString() : strLineIDList), error.Level);
            }
        }

        private void ClearListAfterRetrun(object sender, AfterBlockVisitEventArgs e)
        {
            ClearListIdentifiers(GetLastTag(e.VisitInfo));
        }

        /// <summary>
        /// When there are no invocations, All is true and nothing is removed.
        /// </summary>
        private void ExcludeGlobalIdentifier(SemanticModelAdapter model, V3008CSharpRuleInfo info, IEnumerable<InvocationExpressionSyntax> InvocationExpressionSyntax)
        {
            if (InvocationExpressionSyntax.All(ies => SyntaxNodeUtils.IsReentrantMethod(model, ies) == true))
                return;

            RemoveAssignmentGlobalIdentifier(model, info);
        }

        /// <summary>
        /// Drops pending writes whose owner symbol exists and is not a local, such as fields,
        /// properties and parameters; entries with no owner symbol stay.
        /// </summary>
        private static void RemoveAssignmentGlobalIdentifier(SemanticModelAdapter model, V3008CSharpRuleInfo info)
        {
            info.ListAssignmentIdentifier.RemoveAll(ai => { var symbol = model.GetSymbolOwnerNode(ai); return symbol != null && symbol.Kind != SymbolKind.Local; });
        }

        /// <summary>
        /// Reads the tag from the parent container, so a node that sets its own tag still sees its
        /// enclosing scope's state here.
        /// </summary>
        private V3008CSharpRuleInfo GetLastTag(VisitInfo visitInfo)
        {
            return visitInfo.ParentContainer.GetLastTag<V3008CSharpRuleInfo>(this);
        }
    }
}

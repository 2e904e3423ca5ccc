/*
 * Walks one C# syntax tree and, at each node it reaches, runs every registered rule whose
 * interface matches the kind of visit, and those rules append diagnostics to a shared
 * AnalysisResults. Each visit override goes through CommonVisit. CommonVisit pushes a VisitInfo
 * for the node onto VisitInfoContainer, runs the rules, descends into the children through the
 * base walker and then pops the entry, so the container mirrors the current path from the root.
 * WalkFullTree starts the walk at the root, then removes overridden diagnostics that share a line,
 * and turns any escaping exception into a V052 analyzer failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.CSharp;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    public partial class CSharpRulesWalker : CSharpSyntaxWalker
    {
        /// <summary>
        /// Tree being walked; its root starts the walk, and its FilePath goes into the message when
        /// a rule throws.
        /// </summary>
        private SyntaxTree FullTree { get; }

        private AnalyzerOptions AnalyzerOptions { get; }

        /// <summary>
        /// Rules receive this adapter, not the raw SemanticModel; the constructor builds it around
        /// the caller's model and the same results object.
        /// </summary>
        private SemanticModelAdapter Model { get; }

        private RulesContainer Rules { get; }

        /// <summary>
        /// Shared sink for diagnostics: rules append to it during the walk and
        /// FilterDuplicateResults removes from it afterwards. Failures and benchmark timers are
        /// also recorded here.
        /// </summary>
        private AnalysisResults Result { get; }

        /// <summary>
        /// Only DefaultVisit checks this token, so a cancellation stops descent at the next
        /// DefaultVisit and never interrupts a rule that is already running.
        /// </summary>
        private CancellationToken CancellationToken { get; }

        /// <summary>
        /// Stack of VisitInfo entries, one for each visit call still in progress; CommonVisit
        /// pushes before running rules and pops after the children are done.
        /// </summary>
        private VisitInfoContainer VisitInfoContainer { get; }

        public CSharpRulesWalker(
            SemanticModel model,
            SyntaxTree fullTree,
            AnalyzerOptions analyzerOptions,
            RulesContainer rulesContainer,
            AnalysisResults analysisResult,
            CancellationToken cancellationToken)
        {
            this.AnalyzerOptions = analyzerOptions;
            FullTree = fullTree;
            Model = new SemanticModelAdapter(model, analysisResult);
            Rules = rulesContainer;
            Result = analysisResult;
            CancellationToken = cancellationToken;
            VisitInfoContainer = new VisitInfoContainer();
        }

        /// <summary>
        /// Returns true when the walk finished, including a walk cut short by cancellation, and
        /// false when anything threw. In the false case, results from rules that already ran stay
        /// in Result, a V052 failure is appended, and FilterDuplicateResults is skipped.
        /// </summary>
        public bool WalkFullTree()
        {
            try
            {
                // The walk enters through Visit rather than DefaultVisit, so the root gets its
                // IVisitRule rules first and then its node-kind override.
                this.Visit(FullTree.GetRoot());

                // Runs only after the whole tree is visited, because a later rule may add the
                // error that hides an earlier one on the same line.
                FilterDuplicateResults();

                return true;
            }
            catch (AnalyzerRuleException e)
            {
                // A rule threw inside CommonVisit; the wrapped exception carries the node being
                // visited, so the failure points at that node.
                Result.AppendAnalyzerFail(0, "V052", AnalyzerResources.V052Message, e.Node);
                // The inner exception is the rule's own, and the message already holds the file
                // path and line number built in CommonVisit.
                EVBENORLogger.LogError(e.InnerException, e.Message);
            }
            catch (Exception e)
            {
                // Anything CommonVisit did not wrap ends up here with no node to attach, for
                // example an exception raised while descending into children outside the rule
                // loop.
                Result.AppendAnalyzerFail(0, "V052", AnalyzerResources.V052Message, null);
                EVBENORLogger.LogError(e, "");
            }

            return false;
        }

        private void FilterDuplicateResults()
        {
            // In error groups, filter out errors with error codes <value>, if there is error with error code <key> on the same line in the same file
            var iLRelatedErrors = new Dictionary<string, List<string>>
            {
                { "V3001", new List<string> { "V3022" } },
                { "V3022", new List<string> { "V3029" } },
                { "V3021", new List<string> { "V3029" } }
            };

            Func<ErrorInfo, ErrorInfo, bool> isSameLocation = (errorInfo1, errorInfo2) => errorInfo1.FileName == errorInfo2.FileName &&
                                                                                          errorInfo1.LineNumber == errorInfo2.LineNumber;

            // The loop scans this sorted copy, so removals from Result.ListErrorInfo inside the
            // loop do not shift its indices.
            var listErrorInfo = Result.ListErrorInfo.OrderBy(error => error.FileName).ThenBy(error => error.LineNumber).ToList();

            List<ErrorInfo> errorGroup = new List<ErrorInfo>();
            for (var i = 0; i < listErrorInfo.Count; i++)
            {
                // Each i starts a new group at itself. For later entries on the same line, the
                // group is a suffix of one already checked, so it can only match the same removals
                // or fewer.
                errorGroup.Clear();

                for (var j = i; j < listErrorInfo.Count; j++)
                {
                    if (!isSameLocation(listErrorInfo[i], listErrorInfo[j]) || j == i && (j + 1 >= listErrorInfo.Count || !isSameLocation(listErrorInfo[i], listErrorInfo[j + 1])))
                    {
                        break;
                    }

                    errorGroup.Add(listErrorInfo[j]);
                }

                // An empty group means the location had a single diagnostic, and there is nothing
                // to filter.
                if (errorGroup.Count > 0)
                {
                    foreach (var iLRelatedError in iLRelatedErrors)
                    {
                        // Each key is checked independently against the full group, so chained
                        // pairs are all applied in one pass, whatever order the dictionary yields.
                        if (errorGroup.Select(error => error.ErrorCode).Contains(iLRelatedError.Key))
                        {
                            foreach (var error in errorGroup)
                            {
                                if (iLRelatedError.Value.Contains(error.ErrorCode))
                                {
                                    // Removes from the live results, not from the group or the
                                    // sorted copy, so the foreach over errorGroup keeps running
                                    // without a collection-modified error.
                                    Result.ListErrorInfo.Remove(error);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared body of every visit override. It pushes a VisitInfo for node, runs each rule
        /// registered under typeRuleBase through actionVisitRule, then calls callBaseVisit to
        /// continue the walk and pops the entry. The children visited by callBaseVisit come back
        /// through CommonVisit, so the push and pop pairs nest, and while a rule runs the container
        /// holds the entries of all enclosing visits.
        /// </summary>
        private void CommonVisit(Type typeRuleBase, SyntaxNode node, Action<IRuleBase, VisitInfo> actionVisitRule, Action callBaseVisit)
        {
            // Built from the container as it stands before this node's entry is added.
            var visitInfo = VisitInfoFactory.Manufacture(VisitInfoContainer, Model, node, Result);
            VisitInfoContainer.Add(visitInfo);
            Stopwatch stopwatch = null;

            try
            {
                foreach (var rule in Rules[typeRuleBase])
                {
                    // With DisplayBenchmarks on, one Stopwatch per error code is kept in Result
                    // and reused on every later visit, so Start and Stop add up a rule's total
                    // time across the tree. With it off, stopwatch stays null and the ?. calls do
                    // nothing.
                    if (AnalyzerOptions.DisplayBenchmarks && !Result.DiagnosticsElapsedTime.TryGetValue(rule.ErrorCode, out stopwatch))
                    {
                        stopwatch = new Stopwatch();
                        Result.DiagnosticsElapsedTime.Add(rule.ErrorCode, stopwatch);
                    }

                    // Rules that do not implement IDisableableRule always run; rules that do are
                    // skipped while Disable is true.
                    var enableableRule = rule as IDisableableRule;
                    if (enableableRule == null || !enableableRule.Disable)
                    {
                        stopwatch?.Start();
                        actionVisitRule(rule, visitInfo);
                        stopwatch?.Stop();
                    }
                }
            }
            catch (Exception e)
            {
                // Stops the running timer, since the throw skipped the Stop after actionVisitRule.
                stopwatch?.Stop();
                // Wraps the rule's exception with the file path and the line of node; WalkFullTree
                // reads the node back from it to place the V052 failure.
                throw new AnalyzerRuleException(
                    string.Format(
                        AnalyzerResources.ErrorMessageForExeptionAnalysisAdditionalInfo,
                        FullTree.FilePath, 
                        node.GetLineNumber()),
                    node,
                    e);
            }

            // This call is outside the try. An AnalyzerRuleException thrown by a child's rules
            // therefore passes up unchanged and keeps the innermost node, instead of being
            // rewrapped at each ancestor.
            callBaseVisit();
            // Pops this node's entry once its subtree is done, restoring the stack the parent saw.
            VisitInfoContainer.RemoveLast();
        }

        /// <summary>
        /// Reached from the base node-kind Visit methods. base.DefaultVisit is what visits the
        /// node's children, so IDefaultVisitRule rules run after the node-kind rules and before any
        /// child.
        /// </summary>
        public override void DefaultVisit(SyntaxNode node)
        {
            // Returning here skips both the rules and the children. A cancelled walk therefore
            // stops adding results but still ends normally, and WalkFullTree returns true.
            if (CancellationToken.IsCancellationRequested)
            {
                return;
            }

            CommonVisit(
                typeof(IDefaultVisitRule), 
                node, 
                (rule, visitInfo) => ((IDefaultVisitRule)rule).DefaultVisit(Model, visitInfo, node, Result), 
                () => base.DefaultVisit(node));
        }

        /// <summary>
        /// Entry point for every node: IVisitRule rules run first, then base.Visit dispatches to
        /// the node-kind override, which pushes a further VisitInfo on top of this one.
        /// </summary>
        public override void Visit(SyntaxNode node)
        {
            CommonVisit(
                typeof(IVisitRule), 
                node, 
                (rule, visitInfo) => ((IVisitRule)rule).Visit(Model, visitInfo, node, Result), 
                () => base.Visit(node));
        }

        /// <summary>
        /// All the overrides from here on share one shape: the rule interface named for the node
        /// kind selects the rules, the lambda casts each rule and passes it the typed node, and the
        /// base method leads on to DefaultVisit and the children.
        /// </summary>
        public override void VisitAccessorDeclaration(AccessorDeclarationSyntax node)
        {
            CommonVisit(
                typeof(IVisitAccessorDeclarationRule), 
                node, 
                (rule, visitInfo) => ((IVisitAccessorDeclarationRule)rule).VisitAccessorDeclaration(Model, visitInfo, node, Result), 
                () => base.VisitAccessorDeclaration(node));
        }

        public override void VisitAccessorList(AccessorListSyntax node)
        {
            CommonVisit(
                typeof(IVisitAccessorListRule), 
                node, 
                (rule, visitInfo) => ((IVisitAccessorListRule)rule).VisitAccessorList(Model, visitInfo, node, Result), 
                () => base.VisitAccessorList(node));
        }

        public override void VisitAliasQualifiedName(AliasQualifiedNameSyntax node)
        {
            CommonVisit(
                typeof(IVisitAliasQualifiedNameRule), 
                node, 
                (rule, visitInfo) => ((IVisitAliasQualifiedNameRule)rule).VisitAliasQualifiedName(Model, visitInfo, node, Result), 
                () => base.VisitAliasQualifiedName(node));
        }

        public override void VisitAnonymousMethodExpression(AnonymousMethodExpressionSyntax node)
        {
            CommonVisit(
                typeof(IVisitAnonymousMethodExpressionRule), 
                node, 
                (rule, visitInfo) => ((IVisitAnonymousMethodExpressionRule)rule).VisitAnonymousMethodExpression(Model, visitInfo, node, Result), 
                () => base.VisitAnonymousMethodExpression(node));
        }

        public override void VisitAnonymousObjectCreationExpression(AnonymousObjectCreationExpressionSyntax node)
        {
            CommonVisit(
                typeof(IVisitAnonymousObjectCreationExpressionRule), 
                node, 
                (rule, visitInfo) => ((IVisitAnonymousObjectCreationExpressionRule)rule).VisitAnonymousObjectCreationExpression(Model, visitInfo, node, Result), 
                () => base.VisitAnonymousObjectCreationExpression(node));
        }

        public override void VisitAnonymousObjectMemberDeclarator(AnonymousObjectMemberDeclaratorSyntax node)
        {
            CommonVisit(
                typeof(IVisitAnonymousObjectMemberDeclaratorRule), 
                node, 
                (rule, visitInfo) => ((IVisitAnonymousObjectMemberDeclaratorRule)rule).VisitAnonymousObjectMemberDeclarator(Model, visitInfo, node, Result), 
                () => base.VisitAnonymousObjectMemberDeclarator(node));
        }

        public override void VisitArgument(ArgumentSyntax node)
        {
            CommonVisit(
                typeof(IVisitArgumentRule), 
                node, 
                (rule, visitInfo) => ((IVisitArgumentRule)rule).VisitArgument(Model, visitInfo, node, Result), 
                () => base.VisitArgument(node));
        }

        public override void VisitArgumentList(ArgumentListSyntax node)
        {
            CommonVisit(
                typeof(IVisitArgumentListRule), 
                node, 
                (rule, visitInfo) => ((IVisitArgumentListRule)rule).VisitArgumentList(Model, visitInfo, node, Result), 
                () => base.VisitArgumentList(node));
        }

        public override void VisitArrayCreationExpression(ArrayCreationExpressionSyntax node)
        {
            CommonVisit(
                typeof(IVisitArrayCreationExpressionRule), 
                node, 
                (rule, visitInfo) => ((IVisitArrayCreationExpressionRule)rule).VisitArrayCreationExpression(Model, visitInfo, node, Result), 
                () => base.VisitArrayCreationExpression(node));
        }

        public override void VisitArrayRankSpecifier(ArrayRankSpecifierSyntax node)
        {
            CommonVisit(
                typeof(IVisitArrayRankSpecifierRule), 
                node, 
                (rule, visitInfo) => ((IVisitArrayRankSpecifierRule)rule).VisitArrayRankSpecifier(Model, visitInfo, node, Result), 
                () => base.VisitArrayRankSpecifier(node));
        }

        public override void VisitArrayType(ArrayTypeSyntax node)
        {
            CommonVisit(
                typeof(IVisitArrayTypeRule), 
                node, 
                (rule, visitInfo) => ((IVisitArrayTypeRule)rule).VisitArrayType(Model, visitInfo, node, Result), 
                () => base.VisitArrayType(node));
        }

        public override void VisitArrowExpressionClause(ArrowExpressionClauseSyntax node)
        {
            CommonVisit(
                typeof(IVisitArrowExpressionClauseRule), 
                node, 
                (rule, visitInfo) => ((IVisitArrowExpressionClauseRule)rule).VisitArrowExpressionClause(Model, visitInfo, node, Result), 
                () => base.VisitArrowExpressionClause(node));
        }

        /// <summary>
        /// Assignment rules see the node before its left and right sides are walked, because
        /// children are visited only in callBaseVisit.
        /// </summary>
        public override void VisitAssignmentExpression(AssignmentExpressionSyntax node)
        {
            CommonVisit(
                typeof(IVisitAssignmentExpressionRule), 
                node, 
                (rule, visitInfo) => ((IVisitAssignmentExpressionRule)rule).VisitAssignmentExpression(Model, visitInfo, node, Result), 
                () => base.VisitAssignmentExpression(node));
        }

        public override void VisitAttribute(AttributeSyntax node)
        {
            CommonVisit(
                typeof(IVisitAttributeRule), 
                node, 
                (rule, visitInfo) => ((IVisitAttributeRule)rule).VisitAttribute(Model, visitInfo, node, Result), 
                () => base.VisitAttribute(node));
        }

        public override void VisitAttributeArgument(AttributeArgumentSyntax node)
        {
            CommonVisit(
                typeof(IVisitAttributeArgumentRule), 
                node, 
                (rule, visitInfo) => ((IVisitAttributeArgumentRule)rule).VisitAttributeArgument(Model, visitInfo, node, Result), 
                () => base.VisitAttributeArgument(node));
        }

        public override void VisitAttributeArgumentList(AttributeArgumentListSyntax node)
        {
            CommonVisit(
                typeof(IVisitAttributeArgumentListRule), 
                node, 
                (rule, visitInfo) => ((IVisitAttributeArgumentListRule)rule).VisitAttributeArgumentList(Model, visitInfo, node, Result), 
                () => base.VisitAttributeArgumentList(node));
        }

        public override void VisitAttributeList(AttributeListSyntax node)
        {
            CommonVisit(
                typeof(IVisitAttributeListRule), 
                node, 
                (rule, visitInfo) => ((IVisitAttributeListRule)rule).VisitAttributeList(Model, visitInfo, node, Result), 
                () => base.VisitAttributeList(node));
        }

        public override void VisitAttributeTargetSpecifier(AttributeTargetSpecifierSyntax node)
        {
            CommonVisit(
                typeof(IVisitAttributeTargetSpecifierRule), 
                node, 
                (rule, visitInfo) => ((IVisitAttributeTargetSpecifierRule)rule).VisitAttributeTargetSpecifier(Model, visitInfo, node, Result), 
                () => base.VisitAttributeTargetSpecifier(node));
        }

        public override void VisitAwaitExpression(AwaitExpressionSyntax node)
        {
            CommonVisit(
                typeof(IVisitAwaitExpressionRule), 
                node, 
                (rule, visitInfo) => ((IVisitAwaitExpressionRule)rule).VisitAwaitExpression(Model, visitInfo, node, Result), 
                () => base.VisitAwaitExpression(node));
        }

        public override void VisitBadDirectiveTrivia(BadDirectiveTriviaSyntax node)
        {
            CommonVisit(
                typeof(IVisitBadDirectiveTriviaRule), 
                node, 
                (rule, visitInfo) => ((IVisitBadDirectiveTriviaRule)rule).VisitBadDirectiveTrivia(Model, visitInfo, node, Result), 
                () => base.VisitBadDirectiveTrivia(node));
        }

        public override void VisitBaseExpression(BaseExpressionSyntax node)
        {
            CommonVisit(
                typeof(IVisitBaseExpressionRule), 
                node, 
                (rule, visitInfo) => ((IVisitBaseExpressionRule)rule).VisitBaseExpression(Model, visitInfo, node, Result), 
                () => base.VisitBaseExpression(node));
        }

        public override void VisitBaseList(BaseListSyntax node)
        {
            CommonVisit(
                typeof(IVisitBaseListRule), 
                node, 
                (rule, visitInfo) => ((IVisitBaseListRule)rule).VisitBaseList(Model, visitInfo, node, Result), 
                () => base.VisitBaseList(node));
        }

        /// <summary>
        /// For a nested expression such as a + b + c, the rules for the outer node run first, then
        /// those for the inner a + b, which is visited as a child.
        /// </summary>
        public override void VisitBinaryExpression(BinaryExpressionSyntax node)
        {
            CommonVisit(
                typeof(IVisitBinaryExpressionRule), 
                node, 
                (rule, visitInfo) => ((IVisitBinaryExpressionRule)rule).VisitBinaryExpression(Model, visitInfo, node, Result), 
                () => base.VisitBinaryExpression(node));
        }

        public override void VisitBlock(BlockSyntax node)
        {
            CommonVisit(
                typeof(IVisitBlockRule), 
                node, 
                (rule, visitInfo) => ((IVisitBlockRule)rule).VisitBlock(Model, visitInfo, node, Result), 
                () => base.VisitBlock(node));
        }

        public override void VisitBracketedArgumentList(BracketedArgumentListSyntax node)
        {
            CommonVisit(
                typeof(IVisitBracketedArgumentListRule), 
                node, 
                (rule, visitInfo) => ((IVisitBracketedArgumentListRule)rule).VisitBracketedArgumentList(Model, visitInfo, node, Result), 
                () => base.VisitBracketedArgumentList(node));
        }

        public override void VisitBracketedParameterList(BracketedParameterListSyntax node)
        {
            CommonVisit(
                typeof(IVisitBracketedParameterListRule), 
                node, 
                (rule, visitInfo) => ((IVisitBracketedParameterListRule)rule).VisitBracketedParameterList(Model, visitInfo, node, Result), 
                () => base.VisitBracketedParameterList(node));
        }

        /// <summary>
        /// The VisitInfo pushed for a break statement sits above the entries of its enclosing
        /// statements, such as the loop or switch section around it.
        /// </summary>
        public override void VisitBreakStatement(BreakStatementSyntax node)
        {
            CommonVisit(
                typeof(IVisitBreakStatementRule), 
                node, 
                (rule, visitInfo) => ((IVisitBreakStatementRule)rule).VisitBreakStatement(Model, visitInfo, node, Result), 
                () => base.VisitBreakStatement(node));
        }
    }
}

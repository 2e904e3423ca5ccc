/*
 * Reports a pair of sibling if statements whose second test repeats or is covered by the first.
 * VisitBlock hands the block to ApplyRule, which runs SameIfWalkingHelper. The helper walks down
 * the tree and, at each node, applies DefaultSameIfCriteria to that node's direct children. The
 * criteria collect the index-tagged if statements among those children and let HaveSimilarIf pick
 * one candidate pair. They then drop the pair when the first if's body can fall through, or when
 * the statements between the two ifs may lock, wait, jump, or change or pass on the values the
 * condition reads. A surviving pair is reported with both if statements as its locations.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public sealed class V3021CSharpRule : IVisitBlockRule
    {
        public const string ErrorCodeLabel = "V3021";
        public string ErrorCode => ErrorCodeLabel;

        public AnalyzerType AnalyzerType { get; } = AnalyzerType.General;
        public uint Level { get; } = 1;

        /// <summary>
        /// Adds at most one error per call, located at the earlier and then the later if of the
        /// pair. Nothing is reported when ApplyRule's flag is false, so the null members of
        /// SimilarIf.Empty are never read here.
        /// </summary>
        public void VisitBlock(SemanticModelAdapter model, VisitInfo visitInfo, BlockSyntax node, AnalysisResults results)
        {
            var applyRule = ApplyRule(model, node);
            if (applyRule.Item1)
            {
                results.AppendError(this, new[] { applyRule.Item2.Primary.Item2, applyRule.Item2.Secondary.Item2 },
                    AnalyzerResources.V3021Message);
            }
        }

        /// <summary>
        /// Returns (true, pair) only when the walk stored a matching result. A null block, or a
        /// walk that never matched, yields (false, SimilarIf.Empty). The helper is disposed right
        /// after its single walk.
        /// </summary>
        private static Tuple<bool, SimilarIf> ApplyRule(SemanticModelAdapter model, SyntaxNode block)
        {
            if (block?.DescendantNodes() == null) 
                return Tuple.Create(false, SimilarIf.Empty);
            using (SameIfWalkingHelper sameIfWalkingHelper = new SameIfWalkingHelper(model, block))
            {
                // No criteria delegate is passed, so Walk falls back to DefaultSameIfCriteria.
                sameIfWalkingHelper.Walk();
                Tuple<bool, SimilarIf> sameIfResult = sameIfWalkingHelper.SameIfResult;
                // SameIfResult stays null when no node's children matched, because InternalWalk
                // assigns it only on a match.
                if (sameIfResult == null || !sameIfResult.Item1)
                    return Tuple.Create(false, SimilarIf.Empty);
                return sameIfResult;
            }
        }

        /// <summary>
        /// Scans the range's top-level expression statements plus expression statements directly in
        /// the body of a top-level try; catch and finally bodies sit under their clause nodes, so
        /// they are not reached. Each identifier that is a direct child of a member access and
        /// resolves to a method is lowercased and tested against SpecialFlowControlMethodNames. For
        /// Monitor.Enter(gate), Monitor is skipped as not a method and "enter" matches, so the
        /// result is true. An empty range gives false.
        /// </summary>
        private static bool FoundSyncLikeMethodNames(IList<SyntaxNode> ifRange, SemanticModelAdapter model)
        {
            return ifRange.OfType<ExpressionStatementSyntax>().
                Concat(ifRange.OfType<TryStatementSyntax>().
                    SelectMany(syntax => syntax.ChildNodes()).
                    OfType<BlockSyntax>().
                    SelectMany(syntax => syntax.ChildNodes()).
                    OfType<ExpressionStatementSyntax>()).
                SelectMany(expressionStatementSyntax => expressionStatementSyntax.DescendantNodes()).
                OfType<MemberAccessExpressionSyntax>().
                SelectMany(memberAccessExpressionSyntax => memberAccessExpressionSyntax.ChildNodes()).
                OfType<IdentifierNameSyntax>().
                Select(model.GetSymbol).
                Where(symbol => symbol?.Kind == SymbolKind.Method).
                Select(symbol => symbol.Name.ToLower()).
                Any(methodName => SpecialFlowControlMethodNames.Any(methodName.StartsWith));
        }

        /// <summary>
        /// The symbol check runs first and short-circuits the member-access check, so either kind
        /// of write to a condition value makes the result true.
        /// </summary>
        private static bool IsModifiedConditionVariable(SemanticModelAdapter model, SyntaxNode condition, IList<SyntaxNode> nodeRange)
        {
            return IsTerminalSymbolModified(model, condition, nodeRange) ||
                        IsPropertyModificationFound(model, condition, nodeRange);
        }

        /// <summary>
        /// Collects the symbols of every identifier in the condition and compares them with the
        /// symbols written anywhere in the range. A symbol counts as written when its identifier is
        /// the left side of an assignment (compound forms such as += included) or the operand of a
        /// ++ or -- accepted by IsPrefixOperation or IsPostfixOperation. For example, condition
        /// count &gt; 0 with count++ between the ifs gives true. A target such as obj.Flag is a
        /// member access, not a bare identifier, so it is left to IsPropertyModificationFound.
        /// </summary>
        private static bool IsTerminalSymbolModified(SemanticModelAdapter model, SyntaxNode condition,
            IEnumerable<SyntaxNode> nodeRange)
        {
            var comparer = EqualityComparer<ISymbol>.Default;

            var terminalConditionSymbols = new HashSet<ISymbol>(
                condition.DescendantNodes().OfType<IdentifierNameSyntax>().Select(model.GetSymbol),
                comparer
            );

            var listBodySyntaxNodes = nodeRange.SelectMany(node => node.DescendantNodes()).ToArray();
            var modificationNodes = new HashSet<ISymbol>(
                listBodySyntaxNodes.OfType<AssignmentExpressionSyntax>().Select(syntax => syntax.Left).OfType<IdentifierNameSyntax>().Select(model.GetSymbol),
                comparer
            );

            modificationNodes.UnionWith(
                listBodySyntaxNodes.OfType<PrefixUnaryExpressionSyntax>().
                    Where(prefix => prefix.IsPrefixOperation()).
                    Select(prefix => prefix.Operand).
                    OfType<IdentifierNameSyntax>().
                    Select(model.GetSymbol)
            );
            modificationNodes.UnionWith(
                listBodySyntaxNodes.OfType<PostfixUnaryExpressionSyntax>().
                    Where(postfix => postfix.IsPostfixOperation()).
                    Select(postfix => postfix.Operand).
                    OfType<IdentifierNameSyntax>().
                    Select(model.GetSymbol)
            );

            // The loop stops at the first condition symbol found in the written set, so matched is
            // true exactly when the two sets share a symbol; an empty condition set leaves it
            // false.
            var matched = false;
            foreach (var terminalSymbol in terminalConditionSymbols)
            {
                matched = modificationNodes.Contains(terminalSymbol);
                if (matched)
                {
                    break;
                }
            }

            return matched;
        }

        /// <summary>
        /// Works like IsTerminalSymbolModified but on member-access expressions matched through
        /// ExpressionEqualityComparerImpl rather than by symbol. Every member access in the
        /// condition takes part, inner ones included, so a.b.c also contributes a.b. Each is looked
        /// up among member-access assignment targets and ++/-- operands in the range. Example:
        /// condition this.state == 1 and this.state = 2; between the ifs gives true.
        /// </summary>
        private static bool IsPropertyModificationFound(SemanticModelAdapter model, SyntaxNode condition,
            IEnumerable<SyntaxNode> nodeRange)
        {
            // Lookups hash by source text and then confirm with CompareExpressions, so only
            // expressions whose text hashes alike are ever compared.
            var comparer = new ExpressionEqualityComparerImpl(model);

            var propertyConditionExpressions = new HashSet<ExpressionSyntax>(
                condition.DescendantNodes().OfType<MemberAccessExpressionSyntax>(), 
                comparer
            );
            
            var listBodySyntaxNodes = nodeRange.SelectMany(node => node.DescendantNodes()).ToArray();
            var modificationNodes = new HashSet<ExpressionSyntax>(
                listBodySyntaxNodes.OfType<AssignmentExpressionSyntax>().Select(syntax => syntax.Left).OfType<MemberAccessExpressionSyntax>(), 
                comparer
            );
            modificationNodes.UnionWith(
                listBodySyntaxNodes.OfType<PrefixUnaryExpressionSyntax>().
                    Where(prefix => prefix.IsPrefixOperation()).
                    Select(prefix => prefix.Operand).
                    OfType<MemberAccessExpressionSyntax>());
            modificationNodes.UnionWith(
                listBodySyntaxNodes.OfType<PostfixUnaryExpressionSyntax>().
                    Where(postfix => postfix.IsPostfixOperation()).
                    Select(postfix => postfix.Operand).
                    OfType<MemberAccessExpressionSyntax>());
            var matched = false;
            foreach (var condExpr in propertyConditionExpressions)
            {
                matched = modificationNodes.Contains(condExpr);
                if (matched)
                {
                    break;
                }
            }

            return matched;
        }

        /// <summary>
        /// Rejects a pair when a member access from the condition also appears inside a call made
        /// by a top-level expression statement of the range, whether in the arguments or in the
        /// call target. For list.Count in the condition, list.Clear(); does not match because its
        /// only member access is list.Clear. Reset(list.Count); and list.Count.ToString(); do
        /// match. Calls nested inside if or using bodies in the range are not inspected.
        /// </summary>
        private static bool IsPropertyPassToMethod(SemanticModelAdapter model, SyntaxNode condition,
            IEnumerable<SyntaxNode> nodeRange)
        {
            var comparer = new ExpressionEqualityComparerImpl(model);

            var propertyConditionExpressions = new HashSet<ExpressionSyntax>(
                condition.DescendantNodes().OfType<MemberAccessExpressionSyntax>(), 
                comparer
            );

            var listLikeMethodExpressions = new HashSet<ExpressionSyntax>(
                nodeRange.OfType<ExpressionStatementSyntax>().
                    SelectMany(syntax => syntax.DescendantNodes()).
                    OfType<InvocationExpressionSyntax>().
                    SelectMany(syntax => syntax.DescendantNodesAndSelf()).
                    OfType<MemberAccessExpressionSyntax>(),
                comparer
            );

            var matched = false;
            foreach (var condExpr in propertyConditionExpressions)
            {
                matched = listLikeMethodExpressions.Contains(condExpr);
                if (matched)
                {
                    break;
                }
            }

            return matched;
        }

        /// <summary>
        /// Symbol counterpart of IsPropertyPassToMethod: every identifier in the condition is
        /// resolved, including the parts of member accesses. These are compared with the
        /// identifiers inside calls made by top-level expression statements of the range, call
        /// targets included. For condition list.Count &gt; 0, list.Clear(); shares the symbol of
        /// list and returns true, which IsPropertyPassToMethod alone would not.
        /// </summary>
        private static bool IsTerminalSymbolPassToMethod(SemanticModelAdapter model, SyntaxNode condition, IEnumerable<SyntaxNode> nodeRange)
        {
            var comparer = EqualityComparer<ISymbol>.Default;

            var terminalConditionSymbols = new HashSet<ISymbol>(
                condition.DescendantNodes().OfType<IdentifierNameSyntax>().Select(model.GetSymbol),
                comparer
            );
            var listLikeMethodSymbols = new HashSet<ISymbol>(
                nodeRange.OfType<ExpressionStatementSyntax>().
                    SelectMany(syntax => syntax.DescendantNodes()).
                    OfType<InvocationExpressionSyntax>().
                    SelectMany(syntax => syntax.DescendantNodesAndSelf()).
                    OfType<IdentifierNameSyntax>().
                    Select(model.GetSymbol),
                comparer
            );

            var matched = false;
            foreach (var terminalSymbol in terminalConditionSymbols)
            {
                matched = listLikeMethodSymbols.Contains(terminalSymbol);
                if (matched)
                {
                    break;
                }
            }

            return matched;
        }

        /// <summary>
        /// Wraps the sibling array without copying. The third argument is an element count, not an
        /// end index, so the caller passes end minus begin, which must be zero or more and stay
        /// inside the array.
        /// </summary>
        private static IList<SyntaxNode> GetRangeSegment(SyntaxNode[] syntaxNodes, int first, int offset)
        {
            return new ArraySegment<SyntaxNode>(syntaxNodes, first, offset);
        }

        /// <summary>
        /// Analyzes the body of the first if and is true only when its end point cannot be reached
        /// and every exit point is a return statement. In effect the body must leave by return or
        /// throw rather than fall through or leave by break, continue or goto. A body { Log();
        /// return; } passes; { Log(); } fails because its end is reachable.
        /// </summary>
        private static bool IsReachableControlFlow(SimilarIf similarIf, SemanticModelAdapter model)
        {
            var first = similarIf.Primary.Item2.Statement;

            var controlFlow = model.AnalyzeControlFlow(first);

            return !controlFlow.EndPointIsReachable && controlFlow.ExitPoints.Length == controlFlow.ReturnStatements.Length;
        }

        /// <summary>
        /// Inspects only the nodes directly in the range, not their nested bodies. Any top-level
        /// goto, break, continue, throw, return, switch, case label or default expression makes the
        /// result true, as does an await that is a direct child of a top-level node, as in await
        /// task;. An if (x) return; between the ifs is not seen here because its return is nested.
        /// </summary>
        private static bool HaveJumpControlFlowStatements(IEnumerable<SyntaxNode> rangeSiblingNodes)
        {
            var listSyntaxNodes = rangeSiblingNodes as SyntaxNode[] ?? rangeSiblingNodes.ToArray();

            var nodeControlFlows = listSyntaxNodes.OfType<GotoStatementSyntax>().Any() ||
                                    listSyntaxNodes.OfType<BreakStatementSyntax>().Any() ||
                                    listSyntaxNodes.OfType<ContinueStatementSyntax>().Any();

            var rangeValatileControlFlows = listSyntaxNodes.SelectMany(node => node.ChildNodes()).OfType<AwaitExpressionSyntax>().Any() ||
                                    (listSyntaxNodes.OfType<DefaultExpressionSyntax>().Any()) ||
                                    (listSyntaxNodes.OfType<ThrowStatementSyntax>().Any()) ||
                                    (listSyntaxNodes.OfType<CaseSwitchLabelSyntax>().Any()) ||
                                    (listSyntaxNodes.OfType<SwitchStatementSyntax>().Any());

            var sibligsValatileControlFlows = listSyntaxNodes.OfType<ReturnStatementSyntax>().Any();

            return nodeControlFlows || rangeValatileControlFlows || sibligsValatileControlFlows;
        }

        /// <summary>
        /// Returns the first pair, in index order, whose conditions satisfy compareExprPredicate.
        /// The outer loop fixes the earlier if and the inner loop scans later ones, so for ifs A,
        /// B, C where A matches only C and B matches C, the result is (A, C). A null array, fewer
        /// than two ifs, or any if without a condition gives SimilarIf.Empty.
        /// </summary>
        private static SimilarIf FindSameIf(SemanticModelAdapter model,
            Func<SemanticModelAdapter, ExpressionSyntax, ExpressionSyntax, bool> compareExprPredicate,
            params Tuple<int, IfStatementSyntax>[] indexIfTuples)
        {
            if (indexIfTuples == null || indexIfTuples.Length <= 1 || indexIfTuples.Any(ifTuple => ifTuple.Item2?.Condition == null))
            {
                return SimilarIf.Empty;
            }

            // With exactly two ifs there is one possible pair, so it is compared directly.
            if (indexIfTuples.Length == 2)
            {
                var firstIf = indexIfTuples[0].Item2;
                var secondIf = indexIfTuples[1].Item2;

                if (!compareExprPredicate(model, firstIf.Condition, secondIf.Condition))
                {
                    return SimilarIf.Empty;
                }

                return new SimilarIf(indexIfTuples[0], indexIfTuples[1]);
            }

            for (var firstIfIndex = 0; firstIfIndex < indexIfTuples.Length - 1; firstIfIndex++)
            {
                for (var secondIfIndex = firstIfIndex + 1; secondIfIndex < indexIfTuples.Length; secondIfIndex++)
                {
                    var secondIfStatement = indexIfTuples[secondIfIndex].Item2;
                    if (compareExprPredicate(model, indexIfTuples[firstIfIndex].Item2.Condition, secondIfStatement.Condition))
                    {
                        return new SimilarIf(indexIfTuples[firstIfIndex], indexIfTuples[secondIfIndex]);
                    }
                }
            }

            return SimilarIf.Empty;
        }

        /// <summary>
        /// Looks for an earlier if whose condition is an || chain starting with all of a later if's
        /// alternatives. The earlier condition needs strictly more || tokens and strictly more
        /// alternatives, and each later alternative must equal the one at the same position under
        /// CompareByValueAlways. Example: if (a || b) followed by if (a) has tokens 1 &gt; 0,
        /// alternatives [a, b] against [a], a equals a, so hasTrapped is true. The reverse order,
        /// or if (b) after if (a || b), is not matched. Indexes are positions in ifNodes, and (-1,
        /// -1) means no match.
        /// </summary>
        private static Tuple<int, int> FindSimilarIf(SemanticModelAdapter model, out bool hasTrapped, params Tuple<int, IfStatementSyntax>[] ifNodes)
        {
            // Builds one ConditionEntity per if, at the same position as in ifNodes.
            var conditionEntities = new ConditionEntity[ifNodes.Length];
            for (var index = 0; index < ifNodes.Length; index++)
            {
                conditionEntities[index] = new ConditionEntity(ifNodes[index].Item2.Condition);
            }

            int firstIfIndex = -1;
            int secondIfIndex = -1;
            var captured = false;

            // captured stops the outer loop once a pair is recorded, so the earliest first if
            // wins, and then its earliest partner.
            for (var firstIf = 0; firstIf < conditionEntities.Length - 1 && !captured; firstIf++)
            {
                var most = conditionEntities[firstIf];
                var firstIfCondition = most.ConditionElements;
                var firstIfCondTokens = most.LogicalTokens;

                for (var secondIf = firstIf + 1; secondIf < conditionEntities.Length; secondIf++)
                {
                    var similar = conditionEntities[secondIf];
                    var secondIfCondition = similar.ConditionElements;
                    var secondIfCondTokens = similar.LogicalTokens;

                    if (firstIfCondTokens.Length <= secondIfCondTokens.Length)
                        continue;

                    var equalCondTokenType = true;
                    // Compares token kinds position by position over the later condition's shorter
                    // token list.
                    for (var condTokenIndex = 0; condTokenIndex < secondIfCondTokens.Length; condTokenIndex++)
                    {
                        if (firstIfCondTokens[condTokenIndex].Kind() == secondIfCondTokens[condTokenIndex].Kind())
                            continue;

                        equalCondTokenType = false;
                        break;
                    }

                    if (!equalCondTokenType || firstIfCondition.Length <= secondIfCondition.Length) 
                        continue;

                    var equalCondElement = true;
                    for (var condElemIndex = 0; condElemIndex < secondIfCondition.Length; condElemIndex++)
                    {
                        // Alternatives are plain syntax nodes; one that is not an ExpressionSyntax
                        // fails the pair.
                        var firstCondElem = firstIfCondition[condElemIndex] as ExpressionSyntax;
                        var secondCondElem = secondIfCondition[condElemIndex] as ExpressionSyntax;

                        if (firstCondElem == null || secondCondElem == null)
                        {
                            equalCondElement = false;
                            break;
                        }

                        if (SyntaxNodeUtils.CompareExpressions(model, firstCondElem, secondCondElem,
                            SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways)) continue;

                        equalCondElement = false;
                        break;
                    }

                    if (!equalCondElement) continue;

                    firstIfIndex = firstIf;
                    secondIfIndex = secondIf;
                    captured = true;
                    break;
                }
            }

            hasTrapped = captured;
            return Tuple.Create(firstIfIndex, secondIfIndex);

        }

        /// <summary>
        /// Pairs the first if whose condition is directly a call through a member access named
        /// IsNullOrWhiteSpace with the first later if whose condition is such a call named
        /// IsNullOrEmpty. Both conditions must then mention the same set of identifier names once
        /// those method names are removed. Example: string.IsNullOrWhiteSpace(name) then
        /// string.IsNullOrEmpty(name); string is a predefined type, not an identifier, so both sets
        /// are {name} and captured is true. A negated call such as !string.IsNullOrEmpty(name) is
        /// not a top-level invocation and is not matched.
        /// </summary>
        private static Tuple<int, int> FindSpecialCase(out bool captured, params Tuple<int, IfStatementSyntax>[] ifNodes)
        {
            var firstIfIndex = -1;
            var secondIfIndex = -1;

            // Stops at the first IsNullOrWhiteSpace if; later ones are never tried as the first
            // member of the pair.
            for (var ifIndex = 0; ifIndex < ifNodes.Length; ifIndex++)
            {
                var condInvokeExpr = ifNodes[ifIndex].Item2.Condition as InvocationExpressionSyntax;
                var condMemberExpr = condInvokeExpr?.Expression as MemberAccessExpressionSyntax;
                if (string.Equals(condMemberExpr?.Name?.Identifier.ValueText, "IsNullOrWhiteSpace"))
                {
                    firstIfIndex = ifIndex;
                    break;
                }
            }

            // When that if is missing or is the last one, no partner can follow, and captured is
            // false.
            if (firstIfIndex != -1 && firstIfIndex < ifNodes.Length - 1)
            {
                for (var ifIndex = firstIfIndex + 1; ifIndex < ifNodes.Length; ifIndex++)
                {
                    var condInvokeExpr = ifNodes[ifIndex].Item2.Condition as InvocationExpressionSyntax;
                    var condMemberExpr = condInvokeExpr?.Expression as MemberAccessExpressionSyntax;
                    if (string.Equals(condMemberExpr?.Name?.Identifier.ValueText, "IsNullOrEmpty"))
                    {
                        secondIfIndex = ifIndex;
                        break;
                    }
                }

                // Without an IsNullOrEmpty partner, secondIfIndex stays -1 and captured is false
                // even though firstIfIndex is returned.
                var instanceIfs = firstIfIndex != -1 && secondIfIndex != -1;
                if (instanceIfs)
                {
                    var firstIf = ifNodes[firstIfIndex];
                    var secondIf = ifNodes[secondIfIndex];
                    // Identifiers are compared as text, so two different variables with the same
                    // name count as the same.
                    var leftDescendents = firstIf.Item2.Condition.DescendantNodes().OfType<IdentifierNameSyntax>()
                        .Select(syntax => syntax.Identifier.ToString()).Where(identName => identName != "IsNullOrWhiteSpace");
                    var rightDescendents = secondIf.Item2.Condition.DescendantNodes().OfType<IdentifierNameSyntax>()
                        .Select(syntax => syntax.Identifier.ToString()).Where(identName => identName != "IsNullOrEmpty");

                    var conditionIdentifiers =
                        new HashSet<string>(leftDescendents, EqualityComparer<string>.Default);
                    var leftConditionIdentifiers =
                        new HashSet<string>(rightDescendents, EqualityComparer<string>.Default);

                    instanceIfs = conditionIdentifiers.SetEquals(leftConditionIdentifiers);
                }
                
                captured = instanceIfs;
                return Tuple.Create(firstIfIndex, secondIfIndex);
            }

            captured = false;
            return Tuple.Create(firstIfIndex, secondIfIndex);
        }

        /// <summary>
        /// Tags each node with its position among all siblings before filtering, so each tuple's
        /// integer indexes the original array. Children [decl, if, call, if] give (1, if) and (3,
        /// if).
        /// </summary>
        private static Tuple<int, IfStatementSyntax>[] GetIfs(IEnumerable<SyntaxNode> sourceNodes) =>
            sourceNodes.Select((nodeValue, nodeIndex) => Tuple.Create(nodeIndex, nodeValue))
                .Select(nodeTuple => new
                {
                    nodeTuple, 
                    ifStatementSyntax = nodeTuple.Item2 as IfStatementSyntax
                })
                .Where(a => a.ifStatementSyntax != null)
                .Select(a => Tuple.Create(a.nodeTuple.Item1, a.ifStatementSyntax)).ToArray();

        /// <summary>
        /// Tries three strategies in a fixed order, and similarResult records which one produced
        /// the pair. First come identical conditions via FindSameIf with the listed comparison
        /// options, then an absorbed || prefix via FindSimilarIf, then the
        /// IsNullOrWhiteSpace/IsNullOrEmpty pairing. Only one pair comes out per sibling list, so
        /// if later checks reject it, no other pair in that list is tried.
        /// </summary>
        private static SimilarIf HaveSimilarIf(SemanticModelAdapter model, out SimilarResult similarResult,
            params Tuple<int, IfStatementSyntax>[] ifNodes)
        {
            var sameIf = FindSameIf(model, (modelAdapter, firstExpr, secondExpr) =>
                SyntaxNodeUtils.CompareExpressions(modelAdapter, firstExpr, secondExpr,
                    SyntaxNodeUtils.NodesComparrisonOptions.CompareByExpressionValue |
                    SyntaxNodeUtils.NodesComparrisonOptions.CompareEnumsByValue |
                    SyntaxNodeUtils.NodesComparrisonOptions.CompareConstByValue |
                    SyntaxNodeUtils.NodesComparrisonOptions.CompareLiteralByValue |
                    SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueRest |
                    SyntaxNodeUtils.NodesComparrisonOptions.IgnoreVolatile), ifNodes);
            // SimilarIf has no equality override, so this is a reference comparison with the
            // shared Empty instance.
            if (sameIf != SimilarIf.Empty)
            {
                similarResult = SimilarResult.SameCondition;
                return sameIf;
            }

            var similarIndexes = FindSimilarIf(model, out var hasTrapped, ifNodes);
            if (hasTrapped)
            {
                similarResult = SimilarResult.AbsorbingCondition;
                return new SimilarIf(ifNodes[similarIndexes.Item1], ifNodes[similarIndexes.Item2]);
            }

            var specialIndexes = FindSpecialCase(out var captured, ifNodes);
            similarResult = captured ? SimilarResult.SpecialInvocationCondition : SimilarResult.None;
            if (!captured)
                return SimilarIf.Empty;

            return new SimilarIf(ifNodes[specialIndexes.Item1], ifNodes[specialIndexes.Item2]);
        }

        /// <summary>
        /// Carries the model and root node for a walk and keeps the outcome in SameIfResult.
        /// Dispose only sets a flag, after which Walk throws ObjectDisposedException.
        /// </summary>
        private sealed class SameIfWalkingHelper : IDisposable
        {
            private readonly SemanticModelAdapter _model;

            private bool _isDisposed;
            private readonly SyntaxNode _topSyntaxNode;

            internal SameIfWalkingHelper(SemanticModelAdapter model, SyntaxNode topSyntaxNode)
            {
                _model = model;
                _topSyntaxNode = topSyntaxNode;
            }

            public Tuple<bool, SimilarIf> SameIfResult { get; private set; }

            public void Dispose()
            {
                _isDisposed = true;
            }

            internal void Walk(Func<SemanticModelAdapter, SyntaxNode[], Tuple<bool, SimilarIf>> sameIfCriteria = null)
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(nameof(SameIfWalkingHelper));
                }

                if (sameIfCriteria == null)
                {
                    sameIfCriteria = DefaultSameIfCriteria;
                }

                InternalWalk(_model, _topSyntaxNode, sameIfCriteria);
            }

            /// <summary>
            /// Applies the criteria to the current node's direct children. On a match it records
            /// the result and goes no deeper below that node; otherwise it recurses into every
            /// child. A match inside one child does not stop its siblings from being walked, so
            /// when several sibling lists match, SameIfResult holds the last one reached
            /// depth-first.
            /// </summary>
            private void InternalWalk(SemanticModelAdapter model, SyntaxNode blockSyntaxNode, Func<SemanticModelAdapter, SyntaxNode[], Tuple<bool, SimilarIf>> sameIfCriteria)
            {
                var descendantChildNodes = blockSyntaxNode.ChildNodes().ToArray();
                var sameIfCriteriaMatch = sameIfCriteria(model, descendantChildNodes);

                if (sameIfCriteriaMatch.Item1)
                {
                    SameIfResult = sameIfCriteriaMatch;
                    return;
                }

                foreach (var nodeSyntax in descendantChildNodes)
                {
                    InternalWalk(model, nodeSyntax, sameIfCriteria);
                }
            }

            /// <summary>
            /// Judges one list of sibling nodes, keeping the chosen pair only if every guard
            /// passes. The first if's body must not fall through, and a call condition must not be
            /// reported false by IsImmutableStateMethod. No volatile field may take part, and the
            /// statements strictly between the ifs must avoid lock statements, writes to or calls
            /// on the condition's values, synchronization-like method names and top-level jumps.
            /// </summary>
            private static readonly Func<SemanticModelAdapter, SyntaxNode[], Tuple<bool, SimilarIf>> DefaultSameIfCriteria = (model, 
                sourceNodes) =>
            {
                var ifArray = GetIfs(sourceNodes);
                var notFound = Tuple.Create(false, SimilarIf.Empty);
                if (ifArray.Length < 2)
                    return notFound;

                var similarResult = HaveSimilarIf(model, out var similarResultEnum, ifArray);
                // The IsNullOrWhiteSpace/IsNullOrEmpty pairing is accepted at once, skipping the
                // reachability and between-statement checks applied to the other two kinds.
                if (similarResultEnum == SimilarResult.SpecialInvocationCondition)
                {
                    return Tuple.Create(true, similarResult);
                }

                if (similarResult == SimilarIf.Empty)
                    return notFound;

                if (!IsReachableControlFlow(similarResult, model))
                    return notFound;

                // Selects the sibling indexes strictly between the ifs: with the first if at 1 and
                // the second at 4, the segment starts at 2 with length 4 - 2 = 2. Adjacent ifs at
                // 1 and 2 give an empty segment.
                var beginSegment = similarResult.Primary.Item1 + 1;
                var endSegment = similarResult.Secondary.Item1;
                const int minimumSegmentMembersCount = 0;
                if (endSegment < beginSegment)
                    return notFound;

                var condExpr = similarResult.Primary.Item2.Condition;
                // A condition that is a call, or ! applied to a call, is dropped when
                // IsImmutableStateMethod reports false for that call.
                if (IsInvocationCondition(condExpr, out var invokeExpr))
                {
                    var isSafeMethodCall = SyntaxNodeUtils.IsImmutableStateMethod(model, invokeExpr);
                    if (isSafeMethodCall == false)
                        return notFound;
                }

                if (HasVolatileParticipant(condExpr, model))
                    return notFound;

                var betweenIfsIfNodes = GetRangeSegment(sourceNodes, beginSegment, endSegment - beginSegment);
                // The data-flow analysis inside IsConditionSymbolsModificated needs a first and
                // last statement, so it runs only when the segment has at least one node.
                if (betweenIfsIfNodes != null && betweenIfsIfNodes.Count > minimumSegmentMembersCount)
                {
                    if (betweenIfsIfNodes.OfType<LockStatementSyntax>().Any() || 
                        IsConditionSymbolsModificated(betweenIfsIfNodes, model, condExpr, EqualityComparer<ISymbol>.Default))
                        return notFound;
                }

                // This and the following checks also run on an empty segment, where each finds
                // nothing and lets the pair through.
                if (FoundSyncLikeMethodNames(betweenIfsIfNodes, model))
                    return notFound;

                if (IsPropertyPassToMethod(model, condExpr, betweenIfsIfNodes) ||
                    IsTerminalSymbolPassToMethod(model, condExpr, betweenIfsIfNodes))
                {
                    return notFound;
                }

                if (HaveJumpControlFlowStatements(betweenIfsIfNodes))
                    return notFound;

                if (IsModifiedConditionVariable(model, condExpr, betweenIfsIfNodes))
                    return notFound;

                return Tuple.Create(true, similarResult);
            };
        }

        /// <summary>
        /// Equality is CompareExpressions with CompareByValueAlways, while the hash is taken from
        /// the expression's source text.
        /// </summary>
        private sealed class ExpressionEqualityComparerImpl : IEqualityComparer<ExpressionSyntax>
        {
            private readonly SemanticModelAdapter _model;

            public ExpressionEqualityComparerImpl(SemanticModelAdapter model)
            {
                _model = model;
            }

            public bool Equals(ExpressionSyntax expr1, ExpressionSyntax expr2)
            {
                return SyntaxNodeUtils.CompareExpressions(_model, expr1, expr2, 
                    SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
            }

            public int GetHashCode(ExpressionSyntax exprObj)
            {
                return exprObj.ToString().GetHashCode();
            }
        }

        /// <summary>
        /// Splits a condition into its || alternatives. Descent continues only through
        /// LogicalOrExpression nodes, which are then dropped, so (a || b) || c gives [a, b, c] in
        /// source order. a &amp;&amp; (b || c) stays a single element because the walk never enters
        /// the &amp;&amp; node. LogicalTokens, by contrast, gathers every || token anywhere in the
        /// condition, nested ones included, so that example has one token.
        /// </summary>
        private sealed class ConditionEntity
        {
            private static readonly Func<SyntaxNode, bool> StopNodeFunction = 
                node => node.IsKind(SyntaxKind.LogicalOrExpression);
            private static readonly Func<SyntaxToken, bool> StopTokenFunction =
                token => token.IsKind(SyntaxKind.BarBarToken);

            public ConditionEntity(SyntaxNode condition)
            {
                ConditionElements = condition.DescendantNodesAndSelf(node => StopNodeFunction(node))
                    .Where(node => !StopNodeFunction(node)).ToArray();
                LogicalTokens = condition.DescendantTokens().Where(token => StopTokenFunction(token)).ToArray();
            }


            public SyntaxNode[] ConditionElements { get; }
            public SyntaxToken[] LogicalTokens { get; }
        }

        /// <summary>
        /// Names the HaveSimilarIf strategy that produced a pair; DefaultSameIfCriteria branches
        /// only on SpecialInvocationCondition.
        /// </summary>
        private enum SimilarResult
        {
            None,
            SameCondition,
            AbsorbingCondition,
            SpecialInvocationCondition
        }

        /// <summary>
        /// Holds the two ifs as (sibling index, statement) tuples, the earlier one as Primary.
        /// Empty has null members and is only ever compared by reference, never read.
        /// </summary>
        private sealed class SimilarIf
        {
            internal SimilarIf(Tuple<int, IfStatementSyntax> primary, Tuple<int, IfStatementSyntax> secondary)
            {
                Primary = primary;
                Secondary = secondary;
            }

            internal Tuple<int, IfStatementSyntax> Primary { get; }
            internal Tuple<int, IfStatementSyntax> Secondary { get; }

            internal static SimilarIf Empty { get; } = new SimilarIf(null, null);
        }

        /// <summary>
        /// Returns the call for conditions of the form M(...) or !M(...), mapping the operand of !
        /// through SkipParenthesize first. Anything else, including !!M() or M() == 1, returns
        /// false with a null call.
        /// </summary>
        private static bool IsInvocationCondition(ExpressionSyntax anExpression, out InvocationExpressionSyntax invokeExpr)
        {
            var reflectExpr = anExpression as InvocationExpressionSyntax;
            if (reflectExpr != null)
            {
                invokeExpr = reflectExpr;
                return true;
            }


            var prefixExpr = anExpression as PrefixUnaryExpressionSyntax;
            if (prefixExpr?.Kind() != SyntaxKind.LogicalNotExpression)
            {
                invokeExpr = null;
                return false;
            }


            var prefixExprChildren = prefixExpr.ChildNodes().Select(node => node.SkipParenthesize()).ToArray();
            if (prefixExprChildren.Length == 1)
            {
                var invokeExprV1 = prefixExprChildren[0] as InvocationExpressionSyntax;
                if (invokeExprV1 != null)
                {
                    invokeExpr = invokeExprV1;
                    return true;
                }

                invokeExpr = null;
                return false;
            }

            invokeExpr = null;
            return false;
        }

        /// <summary>
        /// Resolves every descendant node of the condition, not just identifiers, and is true when
        /// any of them is a field declared volatile.
        /// </summary>
        private static bool HasVolatileParticipant(SyntaxNode anExpression, SemanticModelAdapter model)
        {
            return anExpression.DescendantNodes().
                Select(model.GetSymbol).
                OfType<IFieldSymbol>().
                Any(fieldSymbol => fieldSymbol.IsVolatile);
        }

        /// <summary>
        /// Takes the symbols the condition reads and the data flow of the range from its first to
        /// its last node, so the range must not be empty. A condition symbol written in the range,
        /// or named by any identifier inside a call anywhere in it (as flag in Check(flag)), gives
        /// true. Failing that, reads in the range join the set. A condition symbol named this that
        /// also appears there then gives true, as with condition this.ready and Update(this); in
        /// between.
        /// </summary>
        private static bool IsConditionSymbolsModificated(IList<SyntaxNode> ifRange, SemanticModelAdapter model, 
            SyntaxNode sameIfExpr, IEqualityComparer<ISymbol> comparer)
        {
            var invokeCondtionSymbols = ifRange.SelectMany(node => node.DescendantNodes()).OfType<InvocationExpressionSyntax>().
                SelectMany(syntax => syntax.DescendantNodes().OfType<IdentifierNameSyntax>()).Select(model.GetSymbol).Where(symbol => symbol != null);
            var allRangeExprsSymbols = model.AnalyzeDataFlow(sameIfExpr).ReadInside;
            var ifStructDataFlow = model.AnalyzeDataFlow(ifRange[0], ifRange[ifRange.Count - 1]);

            var modificationSet = new HashSet<ISymbol>(ifStructDataFlow.WrittenInside.Union(invokeCondtionSymbols, comparer), comparer);
            if (allRangeExprsSymbols.Any(conditionSymbol => modificationSet.Contains(conditionSymbol)))
                return true;
            modificationSet.UnionWith(ifStructDataFlow.ReadInside);
            return allRangeExprsSymbols.Any(conditionSymbol => modificationSet.Contains(conditionSymbol) && conditionSymbol.Name == "this");
        }

        /// <summary>
        /// Lowercase prefixes that FoundSyncLikeMethodNames tests with StartsWith, so "wait" also
        /// covers names such as WaitOne and WaitAll.
        /// </summary>
        private static readonly string[] SpecialFlowControlMethodNames = new[] { "enter", "tryenter", "wait", "abort", "exit", "failfast" };
    }
}

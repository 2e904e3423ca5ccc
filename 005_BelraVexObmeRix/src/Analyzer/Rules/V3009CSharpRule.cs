/*
 * Flags methods that have loops or conditions yet return the same value from every return
 * statement. VisitMethodDeclaration calls ApplyRule, which runs early-exit filters over the method
 * body's descendant nodes and then compares the return expressions by syntax kind.
 * SuspiciousMethodUtils supplies both the filters and the comparisons, and it delegates node
 * equality to SyntaxNodeUtils.CheckNodesSimilarity. The warning level lives in an instance field
 * that is reset on every visit and may then be lowered, so Level reflects the most recent method
 * visited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public sealed class V3009CSharpRule : IVisitMethodDeclarationRule
    {
        private const string ErrorCodeLabel = "V3009";

        public string ErrorCode => ErrorCodeLabel;

        public uint Level => _level;

        public AnalyzerType AnalyzerType => AnalyzerType.General;

        /// <summary>
        /// Starts at 2 and is passed by reference to SyntaxNodeUtils.DecreaseWarningLevel, which is
        /// the only place it changes besides the reset in VisitMethodDeclaration.
        /// </summary>
        private uint _level = 2;

        public void VisitMethodDeclaration(SemanticModelAdapter model, VisitInfo visitInfo, MethodDeclarationSyntax node, AnalysisResults results)
        {
            // Without this reset, lowerings from earlier methods would carry over to every later
            // method this instance visits.
            _level = 2;
            string sameReturnValue;
            if (!ApplyRule(model, node, out sameReturnValue))
            {
                return;
            }

            // The report is anchored at the method name's line, and the shared return value's text
            // is formatted into the message.
            results.AppendError(
                this,
                new[] { node.Identifier.GetLineNumber() },
                string.Format(AnalyzerResources.V3009Message, sameReturnValue));
        }

        private bool ApplyRule(SemanticModelAdapter model, MethodDeclarationSyntax method, out string returnValue)
        {
            // Expression-bodied, abstract and extern methods have no Body, so descendantsNodes is
            // null and the method is skipped.
            var block = method.Body;
            var descendantsNodes = block?.DescendantNodes();
            if (descendantsNodes == null)
            {
                returnValue = string.Empty;
                return false;
            }

            var trivias = block.DescendantTrivia();
            // Preprocessor directives are structured trivia rather than syntax nodes, so they must
            // be found through DescendantTrivia; any #if inside the body stops the analysis.
            if (trivias.HaveSyntaxTrivia(trivia => trivia.IsKind(Microsoft.CodeAnalysis.CSharp.SyntaxKind.IfDirectiveTrivia)))
            {
                returnValue = string.Empty;
                return false;
            }

            // Materialized once because several helpers enumerate these nodes again; the as-cast
            // reuses an existing array instead of copying it.
            var descendantsNodesArray = descendantsNodes as SyntaxNode[] ?? descendantsNodes.ToArray();
            // IsReentrant is false when the body calls a member that IsMemberThisClass matches, or
            // writes a field or property through a bare identifier; either case skips the method.
            if (!SuspiciousMethodUtils.IsReentrant(model, descendantsNodesArray))
            {
                returnValue = string.Empty;
                return false;
            }

            // A body with neither a loop nor a branch has only one path, so equal returns are not
            // reported there.
            if (!descendantsNodesArray.HaveCycles() && !descendantsNodesArray.HaveConditions())
            {
                returnValue = string.Empty;
                return false;
            }

            // Only if and while conditions are gathered here; for, do and switch conditions are
            // not inspected. Union also drops duplicate condition nodes.
            var conditions = descendantsNodesArray
                .OfType<IfStatementSyntax>()
                .Select(syntax => syntax.Condition)
                .Union(descendantsNodesArray.OfType<WhileStatementSyntax>().Select(syntax => syntax.Condition));
            // For example, a loop on while (!_stop), where _stop is a volatile field, ends the
            // analysis, because every symbol inside the condition is resolved and checked.
            if (conditions
                .SelectMany(syntax => syntax.DescendantNodes())
                .Select(conditionNode => model.GetSymbol(conditionNode))
                .OfType<IFieldSymbol>()
                .Any(fieldSymbol => fieldSymbol.IsVolatile))
            {
                returnValue = string.Empty;
                return false;
            }

            // DescendantNodes also walks into lambdas and local functions, so their return
            // statements are counted together with the method's own.
            var returnStatements = descendantsNodesArray.OfType<ReturnStatementSyntax>().ToArray();
            if (returnStatements.Length < 2)
            {
                returnValue = string.Empty;
                return false;
            }

            bool valuesAreIdentical;
            // For an enum return type, each return must be a member access such as Color.Red,
            // compared by CheckNodesSimilarity.
            if (method.ReturnType.IsEnum(model))
            {
                valuesAreIdentical = SuspiciousMethodUtils.AreSameReturnValues<MemberAccessExpressionSyntax>(model, out returnValue, returnStatements);
            }
            else if (SuspiciousMethodUtils.AreAllOfTheSameTypeSyntax<IdentifierNameSyntax>(returnStatements))
            {
                var identifierNames = returnStatements
                   .Select(syntax => syntax.Expression).Cast<IdentifierNameSyntax>();
                // Constant identifiers are compared by value text, not by name. For example, const
                // A = 1 and const B = 1 give ["1", "1"], and the reported value is "1".
                var identifierValues = returnStatements
                    .Select(statement => statement.Expression)
                    .Select(expression => model.GetConstantValue(expression))
                    .Where(optional => optional.HasValue && optional.Value != null)
                    .Select(optional => optional.Value.ToString())
                    .ToArray();
                // The counts match only when every return yields a non-null constant; otherwise
                // the readonly-field check below is tried.
                if (returnStatements.Length == identifierValues.Length)
                {
                    var res = SuspiciousMethodUtils.AreSameValues(identifierValues, EqualityComparer<string>.Default);
                    returnValue = res ? identifierValues[0] : string.Empty;
                    valuesAreIdentical = res;
                }
                else if (identifierNames
                    .Select(model.GetSymbol)
                    .Select(symbol => symbol as IFieldSymbol)
                    .All(fieldSymbol => fieldSymbol != null && fieldSymbol.IsReadOnly))
                {
                    // Reached only when each returned identifier resolves to a readonly field,
                    // which is then compared syntactically.
                    valuesAreIdentical = SuspiciousMethodUtils.AreSameReturnValues<IdentifierNameSyntax>(model, out returnValue, returnStatements);
                }
                else
                {
                    // Locals, parameters and mutable fields can change between returns, so no
                    // report is made.
                    returnValue = string.Empty;
                    valuesAreIdentical = false;
                }
            }
            else if (SuspiciousMethodUtils.AreAllOfTheSameTypeSyntax<BinaryExpressionSyntax>(returnStatements))
            {
                // Each return must be a binary expression, such as a + 1, and all must be similar
                // to the first.
                valuesAreIdentical = SuspiciousMethodUtils.AreSameReturnValues<BinaryExpressionSyntax>(model, out returnValue, returnStatements);
            }
            else
            {
                // Fallback path: any return that is not a literal makes AreSameReturnValues fail.
                valuesAreIdentical = SuspiciousMethodUtils.AreSameReturnValues<LiteralExpressionSyntax>(model, out returnValue, returnStatements);
            }

            if (!valuesAreIdentical)
            {
                return false;
            }

            var haveThrows = descendantsNodesArray.OfType<ThrowStatementSyntax>().ToArray();
            if (haveThrows.Length != 0)
            {
                // _level is an instance field and is reset at the start of each visit, so each
                // lowering applies only to the method being reported.
                SyntaxNodeUtils.DecreaseWarningLevel(ref _level);
            }

            // Virtual and override methods lower the level once more, and this adds to any
            // lowering from throw statements.
            if (method.IsPolymorphic(model))
            {
                SyntaxNodeUtils.DecreaseWarningLevel(ref _level);
            }

            return true;
        }
    }

    public static class SuspiciousMethodUtils
    {
        /// <summary>
        /// Compares the resolved type's direct base type with System.Enum by name. A nullable
        /// enum's base type is ValueType, so it yields false.
        /// </summary>
        public static bool IsEnum(this SyntaxNode node, SemanticModelAdapter model)
        {
            if (node == null)
            {
                return false;
            }

            var typeInfo = model.GetTypeInfo(node);

            return typeInfo.Type?.BaseType?.ToString() == typeof(Enum).FullName;
        }

        public static bool IsPolymorphic(this MethodDeclarationSyntax method, SemanticModelAdapter model)
        {
            var methodWithModifiers = method.WithModifiers(method.Modifiers);
            var symbol = model.GetSymbol(methodWithModifiers);
            // Abstract methods do not count here, and they never reach this point anyway because
            // they have no body.
            return symbol.IsOverride || symbol.IsVirtual;
        }

        /// <summary>
        /// Stops at the second distinct value. For example, ["1", "1", "2"] becomes false at the
        /// third item. Empty input returns true.
        /// </summary>
        public static bool AreSameValues<T>(IEnumerable<T> returnList, IEqualityComparer<T> equalityComparer)
        {
            var isSame = true;
            var values = new HashSet<T>(equalityComparer);
            foreach (var returnValue in returnList)
            {
                values.Add(returnValue);
                if (values.Count <= 1)
                {
                    continue;
                }

                isSame = false;
                break;
            }

            return isSame;
        }

        /// <summary>
        /// Needs at least two returns. It strips parentheses, requires every expression to be a
        /// TNode, and on success outputs the first expression's source text.
        /// </summary>
        public static bool AreSameReturnValues<TNode>(SemanticModelAdapter model, out string sameReturnValue, params ReturnStatementSyntax[] returnStatements)
            where TNode : SyntaxNode
        {
            if (returnStatements == null || returnStatements.Length <= 1)
            {
                sameReturnValue = string.Empty;
                return false;
            }

            var expressionsInReturn =
                returnStatements.Select(returnStatement => returnStatement.Expression.SkipParenthesize()).ToList();

            // The two-return case gives the same result as the loop below; it just compares the
            // pair directly.
            if (expressionsInReturn.Count == 2)
            {
                var left = expressionsInReturn[0] as TNode;
                var right = expressionsInReturn[1] as TNode;
                var res = left != null && right != null && SyntaxNodeUtils.CheckNodesSimilarity(model, left, right, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
                sameReturnValue = res ? left.ToString() : string.Empty;
                return res;
            }
            var expressionInReturnBase = expressionsInReturn[0] as TNode;
            if (expressionInReturnBase == null)
            {
                sameReturnValue = string.Empty;
                return false;
            }

            // Each later expression is compared with the first, so a single mismatch or a node of
            // a different kind returns false at once.
            for (var i = 1; i < expressionsInReturn.Count; i++)
            {
                var currentNode = expressionsInReturn[i] as TNode;
                if (currentNode == null)
                {
                    sameReturnValue = string.Empty;
                    return false;
                }

                if (!SyntaxNodeUtils.CheckNodesSimilarity(model, expressionInReturnBase, currentNode, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
                {
                    sameReturnValue = string.Empty;
                    return false;
                }
            }

            sameReturnValue = expressionInReturnBase.ToString();
            return true;
        }

        /// <summary>
        /// Counts while, foreach and for statements; do-while loops are not among the kinds
        /// checked.
        /// </summary>
        public static bool HaveCycles(this IEnumerable<SyntaxNode> syntaxNodes)
        {
            var nodes = syntaxNodes as SyntaxNode[] ?? syntaxNodes.ToArray();
            var whileStatements = nodes.OfType<WhileStatementSyntax>().ToArray();
            var foreachStatements = nodes.OfType<ForEachStatementSyntax>().ToArray();
            var forStatements = nodes.OfType<ForStatementSyntax>().ToArray();
            return whileStatements.Length != 0 || foreachStatements.Length != 0 || forStatements.Length != 0;
        }

        /// <summary>
        /// Counts if, switch statements, ?. accesses and ?: expressions; switch expressions and
        /// &amp;&amp; or || operators are not among them.
        /// </summary>
        public static bool HaveConditions(this IEnumerable<SyntaxNode> syntaxNodes)
        {
            var nodes = syntaxNodes as SyntaxNode[] ?? syntaxNodes.ToArray();
            var ifStatements = nodes.OfType<IfStatementSyntax>().ToArray();
            var switchStatements = nodes.OfType<SwitchStatementSyntax>().ToArray();
            var conditionalAccessExpressions = nodes.OfType<ConditionalAccessExpressionSyntax>().ToArray();
            var conditionalExpressions = nodes.OfType<ConditionalExpressionSyntax>().ToArray();
            return ifStatements.Length != 0 ||
                   switchStatements.Length != 0 ||
                   conditionalAccessExpressions.Length != 0 ||
                   conditionalExpressions.Length != 0;
        }

        public static bool HaveSyntaxTrivia(this IEnumerable<SyntaxTrivia> syntaxTrivias,
            Func<SyntaxTrivia, bool> syntaxTriviaFilter) =>
            syntaxTrivias.Any(syntaxTriviaFilter);

        /// <summary>
        /// A null or empty collection is false. A bare return; has a null Expression, which fails
        /// the is T test.
        /// </summary>
        public static bool AreAllOfTheSameTypeSyntax<T>(IReadOnlyCollection<ReturnStatementSyntax> returnStatements)
        {
            return returnStatements != null && returnStatements.Count != 0 &&
                   returnStatements.All(returnStatement => returnStatement.Expression is T);
        }

        /// <summary>
        /// Writes are detected only through bare identifiers, so a member access such as this._x =
        /// 1 is not matched. Compound assignments count because they are AssignmentExpressionSyntax
        /// too.
        /// </summary>
        public static bool IsReentrant(SemanticModelAdapter model, IEnumerable<SyntaxNode> syntaxNodes)
        {
            var nodes = syntaxNodes as SyntaxNode[] ?? syntaxNodes.ToArray();
            var invocations = nodes.OfType<InvocationExpressionSyntax>();
            if (invocations.Any(sn => sn.IsMemberThisClass(model)))
            {
                return false;
            }

            var assignments = nodes.OfType<AssignmentExpressionSyntax>().Select(syntax => syntax.Left);
            if (IsFieldOrPropertyModified(model, assignments))
            {
                return false;
            }

            var prefixes = nodes
                .OfType<PrefixUnaryExpressionSyntax>()
                .Where(prefix => prefix.IsPrefixOperation())
                .Select(prefix => prefix.Operand);
            if (IsFieldOrPropertyModified(model, prefixes))
            {
                return false;
            }

            var postfixes = nodes
                .OfType<PostfixUnaryExpressionSyntax>()
                .Where(postfix => postfix.IsPostfixOperation())
                .Select(postfix => postfix.Operand);
            return !IsFieldOrPropertyModified(model, postfixes);
        }

        private static bool IsFieldOrPropertyModified(
            SemanticModelAdapter model,
            IEnumerable<SyntaxNode> expressions)
        {
            // Identifiers whose symbol does not resolve (null) are ignored; any that resolve to a
            // field or property mark the method as modifying state.
            return expressions.OfType<IdentifierNameSyntax>()
                .Select(model.GetSymbol)
                .Any(symbol => symbol != null &&
                    (symbol.Kind == Microsoft.CodeAnalysis.SymbolKind.Field || symbol.Kind == Microsoft.CodeAnalysis.SymbolKind.Property));
        }
    }
}

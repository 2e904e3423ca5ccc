/*
 * Reports pairs of statements in one block where a later assignment copies a value straight back
 * to where it came from, as in "a = b; ... b = a;" or "var t = a; ... a = t;". VisitBlock calls
 * ApplyRuleV3037, which checks every ordered pair of statements in the block with
 * AreMutalAssignments and AreMutalDeclarationAndAssignment. It then drops a pair when the
 * statements between the two could change state or skip the second one. Each surviving pair is
 * stored with its own warning level in errList and errLevels, which share indexes, and VisitBlock
 * then reports the pairs.
 */
using Microsoft.CodeAnalysis.CSharp;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.CommonTypes;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;

namespace BelraVex.ObmeRix.Analyzer.Rules {
    public class V3037CSharpRule : Base.IVisitBlockRule {
        public const string errorCode = "V3037";
        private const uint defaultLevel = 2;

        /// <summary>
        /// Shared between the two passes: ApplyRuleV3037 resets and may lower it for each candidate
        /// pair, and VisitBlock sets it again from errLevels before each report, so Level gives the
        /// level of the pair being reported.
        /// </summary>
        private uint level = defaultLevel;

        /// <summary>
        /// Kept in step with errList: errLevels[k] is the level for errList[k]. It is cleared at
        /// the start of each block.
        /// </summary>
        private readonly List<uint> errLevels = new List<uint>();

        public AnalyzerType AnalyzerType {
            get {
                return AnalyzerType.General;
            }
        }

        public string ErrorCode {
            get {
                return errorCode;
            }
        }

        public uint Level {
            get {
                return level;
            }
        }

        public void VisitBlock(SemanticModelAdapter model, VisitInfo visitInfo, BlockSyntax node, AnalysisResults results) {
            List<KeyValuePair<SyntaxNode, SyntaxNode>> errList;

            if (ApplyRuleV3037(model, node, out errList)) {
                for (int k = 0; k < errList.Count; k++) {
                    var errNodePair = errList[k];
                    // Setting level before AppendError makes the Level property return this pair's
                    // value at the moment the pair is reported.
                    level = errLevels[k];
                    // The pair is passed as the second statement first, then the first statement;
                    // the verbose message takes the line numbers in the same order.
                    results.AppendError(this, new List<SyntaxNode>() { errNodePair.Value, errNodePair.Key },
                        AnalyzerResources.V3037Message,
                        string.Format(AnalyzerResources.V3037VerboseMessage,
                                      errNodePair.Value.GetLineNumber(),
                                      errNodePair.Key.GetLineNumber())
                    );
                }
            }
        }

        private bool ApplyRuleV3037(SemanticModelAdapter model, BlockSyntax node, out List<KeyValuePair<SyntaxNode, SyntaxNode>> errList) {
            errList = new List<KeyValuePair<SyntaxNode, SyntaxNode>>();
            // Clearing here keeps errLevels the same length as the new errList, so index k matches
            // in VisitBlock.
            errLevels.Clear();
            var statements = node.Statements.ToList();

            // Each statement is paired with every later statement in the block, so one first
            // statement can produce several reports.
            for (int i = 0; i < statements.Count; i++) {
                AssignmentExpressionSyntax firstAssignment = GetAssignmentExpression(statements[i]);
                LocalDeclarationStatementSyntax localDeclarationStatement = statements[i] as LocalDeclarationStatementSyntax;
                // Only an assignment statement (possibly labeled) or a local declaration can start
                // a pair.
                if (firstAssignment == null && localDeclarationStatement == null)
                    continue;

                for (int j = i + 1; j < statements.Count; j++) {
                    AssignmentExpressionSyntax secondAssignment = GetAssignmentExpression(statements[j]);
                    bool areAssignments = AreMutalAssignments(model, firstAssignment, secondAssignment),
                         areAssignAndDec = AreMutalDeclarationAndAssignment(model, localDeclarationStatement, secondAssignment);

                    if (!areAssignments && !areAssignAndDec)
                        continue;

                    // Reset for each candidate, because an earlier pair may have lowered the
                    // level.
                    level = defaultLevel;
                    // Holds only the statements strictly between the pair, with all their
                    // descendants. It is empty when the two statements are adjacent.
                    var nodesInDiapasone = GetAllNodesInDiapasone(statements, statements[i], statements[j]);
                    var invocationExpressions = nodesInDiapasone.OfType<InvocationExpressionSyntax>().ToList();

                    // Besides the syntactic match, both crossed sides must compare equal by value.
                    // A null result from EqualValues counts as not equal and skips the pair.
                    if (areAssignments && (SyntaxNodeUtils.EqualValues(model, firstAssignment.Left, secondAssignment.Right, SyntaxNodeUtils.EqualValuesOptions.ReadWriteValue, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways) != true
                                           || SyntaxNodeUtils.EqualValues(model, firstAssignment.Right, secondAssignment.Left, SyntaxNodeUtils.EqualValuesOptions.ReadWriteValue, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways) != true))
                        continue;

                    if (areAssignAndDec) {
                        // The first declarator is compared here, the same one
                        // AreMutalDeclarationAndAssignment tested.
                        var firstVar = localDeclarationStatement.Declaration.Variables.First();
                        // For "var t = x = y;" this is y, for "var t = a.b.c;" it is a, and for a
                        // plain name or indexer it is that expression itself. Any other
                        // initializer gives null and skips the pair.
                        var advAssIn = GetSimpleInitializer(firstVar.Initializer);

                        if (advAssIn == null)
                            continue;

                        if (SyntaxNodeUtils.EqualValues(model, firstVar, secondAssignment.Right, SyntaxNodeUtils.EqualValuesOptions.ReadWriteValue, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways) != true
                            || SyntaxNodeUtils.EqualValues(model, advAssIn, secondAssignment.Left, SyntaxNodeUtils.EqualValuesOptions.ReadWriteValue, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways) != true)
                            continue;
                    }

                    // Only a call that IsReentrantMethod reports as false blocks the pair. A null
                    // result still lets it through.
                    if (invocationExpressions.Any(p => SyntaxNodeUtils.IsReentrantMethod(model, p) == false))
                        continue;

                    // A throw, goto or label between the statements means control may not pass
                    // straight from the first to the second.
                    if (nodesInDiapasone.Any(p => p.IsKind(SyntaxKind.ThrowStatement) || p.IsKind(SyntaxKind.GotoStatement) || p.IsKind(SyntaxKind.LabeledStatement)))
                        continue;

                    // Only the block's direct parent is checked. Inside a loop or switch, a break
                    // or continue between the two could keep the second statement from running.
                    if (IsInCileOrSwitch(node))
                        if (nodesInDiapasone.Any(p => p.IsKind(SyntaxKind.BreakStatement) || p.IsKind(SyntaxKind.ContinueStatement)))
                            continue;

                    // A call that receives "this" as an argument might change this object's state
                    // between the two statements.
                    if (invocationExpressions.Any(p => IsThisExprInInvocation(p)))
                        continue;

                    // For an indexer such as "arr[i]", the symbol of "arr" is resolved instead of
                    // the element.
                    var firstExpr = model.GetSymbol(secondAssignment.Left.IsKind(SyntaxKind.ElementAccessExpression) ? (secondAssignment.Left as ElementAccessExpressionSyntax).Expression : secondAssignment.Left);
                    var secondExpr = model.GetSymbol(secondAssignment.Right.IsKind(SyntaxKind.ElementAccessExpression) ? (secondAssignment.Right as ElementAccessExpressionSyntax).Expression : secondAssignment.Right);

                    // Like the other filters, an unresolved symbol skips only this candidate
                    // pair.
                    if (firstExpr == null || secondExpr == null)
                        continue;
                    // A non-trivial property (false) drops the pair. When triviality cannot be
                    // decided (null), the pair is kept but level goes to DecreaseWarningLevel by
                    // reference.
                    if (firstExpr.Kind == SymbolKind.Property || secondExpr.Kind == SymbolKind.Property) {
                        var firstPropFlag = SyntaxNodeUtils.IsTrivialProperty(model, secondAssignment.Left);
                        var secondPropFlag = SyntaxNodeUtils.IsTrivialProperty(model, secondAssignment.Right);

                        if (firstPropFlag == false || secondPropFlag == false)
                            continue;
                        if (firstPropFlag == null || secondPropFlag == null){
                            SyntaxNodeUtils.DecreaseWarningLevel(ref level);
                        }
                    }

                    // In an iterator, a pair is kept only when neither side is a property or field
                    // and both sides resolve. Values such as locals cannot change while the
                    // iterator is suspended at a yield.
                    if (nodesInDiapasone.Any(p => p.IsKind(SyntaxKind.YieldBreakStatement) || p.IsKind(SyntaxKind.YieldReturnStatement))) {
                        var firstPropOrFieldFlag = IsPropertyOrField(model, secondAssignment.Left);
                        var secondPropOrFieldFlag = IsPropertyOrField(model, secondAssignment.Right);

                        if (firstPropOrFieldFlag == null || secondPropOrFieldFlag == null || firstPropOrFieldFlag == true || secondPropOrFieldFlag == true)
                            continue;
                    }

                    // When the target is a property or field, a single call to a member of this
                    // class placed exactly between the two statements skips the pair. For example,
                    // statements at indexes 3 and 5 with a call at index 4.
                    if (firstExpr.Kind == SymbolKind.Property || firstExpr.Kind == SymbolKind.Field) {
                        int firstAssIndex = node.Statements.IndexOf((firstAssignment == null ? localDeclarationStatement : firstAssignment.Parent) as StatementSyntax);
                        int secondAssIndex = node.Statements.IndexOf(secondAssignment.Parent as StatementSyntax);
                        if (firstAssIndex == secondAssIndex - 2) { 
                            var nextInv = (node.Statements.ElementAt(secondAssIndex - 1) as ExpressionStatementSyntax)?.Expression as InvocationExpressionSyntax;
                            if (nextInv != null && nextInv.IsMemberThisClass(model))
                                continue;
                        }    
                    }
                        
                    // The whole statements are recorded, not the assignment expressions.
                    errList.Add(new KeyValuePair<SyntaxNode, SyntaxNode>(statements[i], statements[j]));
                    errLevels.Add(level);
                }
            }

            return errList.Count > 0;
        }

        /// <summary>
        /// Matches "a = b; ... b = a;": both must be plain "=" assignments, the first must not
        /// assign a value to itself, and the left and right sides must cross-match by value.
        /// </summary>
        private bool AreMutalAssignments(SemanticModelAdapter model, AssignmentExpressionSyntax firstAssignment, AssignmentExpressionSyntax secondAssignment) {
            if (firstAssignment == null || secondAssignment == null)
                return false;

            if (!firstAssignment.IsKind(SyntaxKind.SimpleAssignmentExpression) || !secondAssignment.IsKind(SyntaxKind.SimpleAssignmentExpression))
                return false;

            if (SyntaxNodeUtils.CompareExpressions(model, firstAssignment.Left, firstAssignment.Right, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
                return false;

            return SyntaxNodeUtils.CompareExpressions(model, firstAssignment.Left, secondAssignment.Right, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways) &&
                   SyntaxNodeUtils.CompareExpressions(model, firstAssignment.Right, secondAssignment.Left, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
        }

        /// <summary>
        /// Matches "var t = ...; ... x = t;". The right side of the assignment must be the first
        /// declarator's name, compared as text. Its left side must match some expression in the
        /// initializer, including any name in a chain such as "var t = a = b;".
        /// </summary>
        private bool AreMutalDeclarationAndAssignment(SemanticModelAdapter model, LocalDeclarationStatementSyntax declaration, AssignmentExpressionSyntax assignment) {
            if (declaration == null || assignment == null)
                return false;

            if (!assignment.IsKind(SyntaxKind.SimpleAssignmentExpression))
                return false;

            // Only the first declarator is checked, so "var u = 1, t = a;" never matches on t.
            var firstVar = declaration.Declaration.Variables.First();

            if (!firstVar.Initializer.IsKind(SyntaxKind.EqualsValueClause))
                return false;
            if (!string.Equals(firstVar.Identifier.ValueText, assignment.Right.ToString()))
                return false;

            var listOfSeq = new List<ExpressionSyntax>();
            if (firstVar.Initializer.Value.IsKind(SyntaxKind.SimpleAssignmentExpression))
                listOfSeq = ParseAssignmentsSequence(firstVar.Initializer.Value as AssignmentExpressionSyntax);
            else
                listOfSeq.Add(firstVar.Initializer.Value);

            return listOfSeq.Any(p => SyntaxNodeUtils.CompareExpressions(model, p, assignment.Left, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways));
        }

        /// <summary>
        /// Both statements are located by position in the list, and the bounds are exclusive.
        /// </summary>
        private List<SyntaxNode> GetAllNodesInDiapasone(List<StatementSyntax> statements, StatementSyntax firstStatement, StatementSyntax secondStatement) {
            int firstNodeIndex = statements.IndexOf(firstStatement);
            int secondNodeIndex = statements.IndexOf(secondStatement);

            List<SyntaxNode> returner = new List<SyntaxNode>();
            foreach (var item in statements.Where((p, i) => i > firstNodeIndex && i < secondNodeIndex))
                returner.AddRange(item.DescendantNodesAndSelf());

            return returner;
        }

        /// <summary>
        /// Accepts an expression statement, bare or behind one label. The result can be any
        /// assignment kind; callers filter for simple "=".
        /// </summary>
        private AssignmentExpressionSyntax GetAssignmentExpression(StatementSyntax node) {
            if (node == null || (!node.IsKind(SyntaxKind.ExpressionStatement) && !node.IsKind(SyntaxKind.LabeledStatement)))
                return null;

            var exprStat = (node.IsKind(SyntaxKind.LabeledStatement) ? (node as LabeledStatementSyntax).Statement : node) as ExpressionStatementSyntax;
            if (exprStat == null)
                return null;

            return exprStat.Expression as AssignmentExpressionSyntax;
        }

        /// <summary>
        /// For "a.b.c" this returns [a.b.c, a.b, a], from outermost to innermost, so Last() is the
        /// root expression. Any other node gives a one-item list.
        /// </summary>
        private List<ExpressionSyntax> GetAllExprsInMemberAccessSequence(ExpressionSyntax node) {
            List<ExpressionSyntax> returner = new List<ExpressionSyntax>();

            if (node.IsKind(SyntaxKind.SimpleMemberAccessExpression)) {
                MemberAccessExpressionSyntax accessExprNode = node as MemberAccessExpressionSyntax;
                returner.Add(accessExprNode);
                do {
                    returner.Add(accessExprNode.Expression);
                    accessExprNode = accessExprNode.Expression as MemberAccessExpressionSyntax;
                } while (accessExprNode != null);
            } else
                returner.Add(node);

            return returner;
        }

        private bool IsThisExprInInvocation(InvocationExpressionSyntax node) {
            // Only a bare "this" passed as an argument counts. Expressions such as "this.x" do
            // not.
            return node.ArgumentList.Arguments.Any(p => p.Expression.IsKind(SyntaxKind.ThisExpression) && p.IsKind(SyntaxKind.Argument));
        }

        /// <summary>
        /// Returns null when the symbol cannot be resolved. An indexer is judged by the collection
        /// it indexes.
        /// </summary>
        private bool? IsPropertyOrField(SemanticModelAdapter model, ExpressionSyntax expr) {
            if (expr.IsKind(SyntaxKind.ElementAccessExpression))
                expr = (expr as ElementAccessExpressionSyntax).Expression;

            var symb = model.GetSymbol(expr);
            if (symb == null)
                return null;

            return symb.Kind == SymbolKind.Property || symb.Kind == SymbolKind.Field;
        }

        /// <summary>
        /// Flattens a right-nested chain into its targets followed by the final value. For "a = b =
        /// c" the loop adds a, moves to "b = c", then adds b and c, giving [a, b, c]. For "a = b"
        /// the result is [a, b].
        /// </summary>
        private List<ExpressionSyntax> ParseAssignmentsSequence(AssignmentExpressionSyntax assignment) {
            List<ExpressionSyntax> returner = new List<ExpressionSyntax>();

            if (!assignment.Right.IsKind(SyntaxKind.SimpleAssignmentExpression)) {
                returner.Add(assignment.Left);
                returner.Add(assignment.Right);
            } else {
                while (assignment.Right.IsKind(SyntaxKind.SimpleAssignmentExpression)) {
                    returner.Add(assignment.Left);
                    assignment = assignment.Right as AssignmentExpressionSyntax;
                }
                returner.Add(assignment.Left);
                returner.Add(assignment.Right);
            }

            return returner;
        }

        /// <summary>
        /// Looks at the block's immediate parent only, so a block nested more deeply inside a loop
        /// or switch returns false.
        /// </summary>
        private bool IsInCileOrSwitch(BlockSyntax node) {
            return node.Parent.IsKind(SyntaxKind.SwitchStatement)
                || node.Parent.IsKind(SyntaxKind.SwitchSection)
                || node.Parent.IsKind(SyntaxKind.ForStatement)
                || node.Parent.IsKind(SyntaxKind.ForEachStatement)
                || node.Parent.IsKind(SyntaxKind.WhileStatement)
                || node.Parent.IsKind(SyntaxKind.DoStatement);
        }

        /// <summary>
        /// Returns null for a missing initializer or for any value kind not listed here, such as a
        /// call or a literal.
        /// </summary>
        private ExpressionSyntax GetSimpleInitializer(EqualsValueClauseSyntax node) {
            if (node == null)
                return null;

            if (node.Value.IsKind(SyntaxKind.SimpleAssignmentExpression))
                return ParseAssignmentsSequence(node.Value as AssignmentExpressionSyntax).Last();
            else if (node.Value.IsKind(SyntaxKind.IdentifierName) || node.Value.IsKind(SyntaxKind.ElementAccessExpression))
                return node.Value;
            else if (node.Value.IsKind(SyntaxKind.SimpleMemberAccessExpression))
                return GetAllExprsInMemberAccessSequence(node.Value).Last();

            return null;
        }
    }
}

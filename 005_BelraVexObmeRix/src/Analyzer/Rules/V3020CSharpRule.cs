/*
 * Flags a loop whose braced body has a direct-child return, throw, break, continue or goto, which
 * the checks treat as a loop that leaves or restarts on its first pass. Each of the four visit
 * methods passes its loop to ApplyRuleV3020. That method resets the warning level, runs
 * ApplyRuleV3020Impl and, if the checks pass, appends an error built from the errNode field the
 * checks filled. Many cases are not reported: a jump to a label or case inside the body, a
 * continue before the stopper, a stopper as the last statement of an infinite or do-while(false)
 * loop, certain phrases in nearby comments, and a foreach body with no branching statement. The
 * level and errNode fields carry state between calls, so each call overwrites them before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using Microsoft.CodeAnalysis;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3020CSharpRule :
         IVisitForEachStatementRule, IVisitWhileStatementRule, IVisitDoStatementRule, IVisitForStatementRule
    {
        public const string errorCode = "V3020";
        private const uint defaultLevel = 1;
        /// <summary>
        /// Reset to defaultLevel at the start of every ApplyRuleV3020 call, then lowered through
        /// SyntaxNodeUtils.DecreaseWarningLevel for a foreach body with branching statements and
        /// for an infinite for loop; Level exposes the value left by the loop analyzed last.
        /// </summary>
        private uint level = defaultLevel;

        /// <summary>
        /// Selector for IsInComments only; AllComments serves as a distinct switch value, and
        /// trivia are matched by explicit SyntaxKind checks, not by masking with this OR of the two
        /// kinds.
        /// </summary>
        private enum CommentType : ushort
        {
            SingleLineComment = (ushort)SyntaxKind.SingleLineCommentTrivia,
            MultiLineComment = (ushort)SyntaxKind.MultiLineCommentTrivia,
            AllComments = (ushort)(SyntaxKind.MultiLineCommentTrivia | SyntaxKind.SingleLineCommentTrivia)
        };

        /// <summary>
        /// A comment holding one of these phrases after the semicolon of the first direct-child
        /// break suppresses the report; matching ignores case and whitespace.
        /// </summary>
        private string[] excCommentsAfterBreak =
        {
            "assume only one match",
            "this isn't really a loop",
            "Assume there can be only one match"
        };

        /// <summary>
        /// A while loop is not reported when the last single-line comment in the leading trivia of
        /// its while keyword holds one of these phrases, compared without case or whitespace.
        /// </summary>
        private string[] excCommentsBeforeWhile =
        {
            "artificial while",
            "kuenstliches while"
        };

        /// <summary>
        /// Written by GetErrNodePair just before ApplyRuleV3020Impl returns true and read right
        /// after by ApplyRuleV3020; the key is the reported statement, the value its keyword text.
        /// </summary>
        private KeyValuePair<SyntaxNode, string> errNode;

        public AnalyzerType AnalyzerType => AnalyzerType.General;

        public string ErrorCode => errorCode;

        public uint Level => level;

        public void VisitForEachStatement(SemanticModelAdapter model, VisitInfo visitInfo,
                                          ForEachStatementSyntax node, AnalysisResults results)
        {
            ApplyRuleV3020(model, node, results);
        }

        public void VisitWhileStatement(SemanticModelAdapter model, VisitInfo visitInfo,
                                        WhileStatementSyntax node, AnalysisResults results)
        {
            ApplyRuleV3020(model, node, results);
        }

        public void VisitDoStatement(SemanticModelAdapter model, VisitInfo visitInfo,
                                     DoStatementSyntax node, AnalysisResults results)
        {
            ApplyRuleV3020(model, node, results);
        }

        public void VisitForStatement(SemanticModelAdapter model, VisitInfo visitInfo,
                                      ForStatementSyntax node, AnalysisResults results)
        {
            ApplyRuleV3020(model, node, results);
        }

        private void ApplyRuleV3020(SemanticModelAdapter model, StatementSyntax node, AnalysisResults results)
        {
            level = defaultLevel;
            // The message is formatted with the keyword of the reported statement, such as
            // "break".
            if (ApplyRuleV3020Impl(model, node))
                results.AppendError(this, errNode.Key, String.Format(AnalyzerResources.V3020Message, errNode.Value));
        }

        private bool ApplyRuleV3020Impl(SemanticModelAdapter model, StatementSyntax statement)
        {
            statement.GetLineNumber();

            // Only a braced body is examined; a single-statement body such as `while (x) break;`
            // leaves block null and nothing is reported.
            BlockSyntax block;
            if (statement is ForStatementSyntax)
            {
                block = (statement as ForStatementSyntax).Statement as BlockSyntax;
            }
            else if (statement is WhileStatementSyntax)
            {
                block = (statement as WhileStatementSyntax).Statement as BlockSyntax; 
            }
            else if (statement is DoStatementSyntax)
            {
                block = (statement as DoStatementSyntax).Statement as BlockSyntax;
            }
            else if (statement is ForEachStatementSyntax)
            {
                block = (statement as ForEachStatementSyntax).Statement as BlockSyntax;
            }
            else
            {
                return false;
            }

            if (block == null) return false;

            // Each index is the position of the first direct child of that kind, with -1 for none;
            // a stopper nested inside an if or another block is not counted here.
            int  
                returnStmIndex = block.Statements.IndexOf(p => p.IsKind(SyntaxKind.ReturnStatement)),
                throwStmIndex = block.Statements.IndexOf(p => p.IsKind(SyntaxKind.ThrowStatement)),
                continueStmIndex = block.Statements.IndexOf(p => p.IsKind(SyntaxKind.ContinueStatement)),
                breakStmIndex = block.Statements.IndexOf(p => p.IsKind(SyntaxKind.BreakStatement)),
                gotoStmIndex = block.Statements.IndexOf(p => p.IsKind(SyntaxKind.GotoStatement)),
                labelStmIndex = block.Statements.IndexOf(p => p.IsKind(SyntaxKind.LabeledStatement));

            bool hasReturn = returnStmIndex != -1,
                hasThrow = throwStmIndex != -1,
                hasBreak = breakStmIndex != -1,
                hasContinue = continueStmIndex != -1,
                hasGoto = gotoStmIndex != -1,
                hasLabel = labelStmIndex != -1;

            if (!(hasReturn || hasThrow || hasContinue || hasBreak || hasGoto)) return false; // if hasn't Stopper => return from function

            if (continueStmIndex == block.Statements.Count - 1) return false; // if it's last we shouldn't issue error
            else
            {
                // A goto that jumps to a label or case label anywhere inside the body lets control
                // stay in the loop, so nothing is reported; nested gotos count here, though the
                // check only runs when a goto or labeled statement is a direct child.
                if (hasGoto || hasLabel)
                {
                    // to check statement which is gotoStm
                    var gotoOperators = block.DescendantNodes().OfType<GotoStatementSyntax>();
                    var labelOperators = block.DescendantNodes().OfType<LabeledStatementSyntax>();
                    var caseLables = block.DescendantNodes().OfType<CaseSwitchLabelSyntax>();

                    foreach (var gotoOp in gotoOperators)
                        if (labelOperators.Any(p => IsGotoWithLabel(gotoOp, p))
                            || caseLables.Any(p => IsGotoWithCase(gotoOp, p)))
                            return false;
                }

                if (block.DescendantNodes().OfType<ContinueStatementSyntax>().Count() > 0)
                {
                    var firstContinueNode = block.DescendantNodes().OfType<ContinueStatementSyntax>().First();
                    // The first continue is searched among all descendants and then mapped to the
                    // direct child whose span contains it; for `if (c) continue; return x;`
                    // firstContinue is 0 and returnStmIndex is 1, so 0 < 1 and the loop is not
                    // reported.
                    int firstContinue = block.Statements.IndexOf(p => p.Span.Contains(firstContinueNode.Span));
                    // A continue before the stopper can start the next pass, so the loop is not reported.
                    if (hasGoto && firstContinue < gotoStmIndex || hasBreak && firstContinue < breakStmIndex ||
                        hasThrow && firstContinue < throwStmIndex || hasReturn && firstContinue < returnStmIndex)
                        return false;
                }

                // is loop

                bool isLooped = IsLoop(model, statement);

                // check whether immediatly after break should be something else
                if (isLooped)
                {
                    // In a loop that can only end through its stoppers, a stopper in last position
                    // is the ordinary exit; `while (true) { Work(); break; }` has breakStmIndex 1
                    // equal to Count-1 and is not reported.
                    if (hasContinue && continueStmIndex == block.Statements.Count - 1 || // if after break stuff exist
                        hasGoto && gotoStmIndex == block.Statements.Count - 1 ||
                        hasBreak && breakStmIndex == block.Statements.Count - 1 ||
                        hasReturn && returnStmIndex == block.Statements.Count - 1 ||
                        hasThrow && throwStmIndex == block.Statements.Count - 1)
                        return false; // don't issue something in the end of loop
                }

                // check whether last operator in do-while has stopper
                if (statement is DoStatementSyntax &&
                    (statement as DoStatementSyntax).Condition
                                                    .Kind() == SyntaxKind.FalseLiteralExpression
                   )
                {

                    // Same rule for do { } while (false), but here the condition is not unwrapped,
                    // so `while ((false))` does not take this path.
                    if (hasContinue && continueStmIndex == block.Statements.Count - 1 || // if after break stuff exist
                        hasGoto && gotoStmIndex == block.Statements.Count - 1 ||
                        hasBreak && breakStmIndex == block.Statements.Count - 1 ||
                        hasReturn && returnStmIndex == block.Statements.Count - 1 ||
                        hasThrow && throwStmIndex == block.Statements.Count - 1)
                        return false; // don't issue something in the end of loop
                }

                // addition check for break-operator

                if (hasBreak)
                {
                    // breakStmIndex points at a direct child of kind BreakStatement, so the cast
                    // yields that break.
                    var breakNode = block.Statements.ElementAt(breakStmIndex) as BreakStatementSyntax;

                    // `break; // Assume only one match` becomes "//assumeonlyonematch" after
                    // lowercasing and whitespace removal, which contains the processed phrase
                    // "assumeonlyonematch", so the loop is skipped.
                    if (excCommentsAfterBreak.Any(
                            str => IsInComments(str, breakNode.SemicolonToken, CommentType.AllComments, false, false, false, false))
                       ) return false;
                }

                if (statement is WhileStatementSyntax) // no else need here
                {
                    SyntaxToken whileKeyWord = (statement as WhileStatementSyntax).WhileKeyword;

                    if (excCommentsBeforeWhile.Any(
                            str => IsInComments(str, whileKeyWord, CommentType.SingleLineComment, true, false, false, true))
                       ) return false;
                }

                if (statement is ForEachStatementSyntax)
                {
                    // A foreach with no direct-child if, loop, goto or switch is not reported;
                    // when one is present the report stays but at a lowered level.
                    if (!block.Statements.Any(p => p is IfStatementSyntax) && !block.Statements.Any(p => p is WhileStatementSyntax)
                        && !block.Statements.Any(p => p is DoStatementSyntax) && !block.Statements.Any(p => p is ForStatementSyntax)
                        && !block.Statements.Any(p => p is ForEachStatementSyntax) && !block.Statements.Any(p => p is GotoStatementSyntax)
                        && !block.Statements.Any(p => p is SwitchStatementSyntax))
                    {
                        return false;
                    }

                    // level is a field, reset to the default before each loop is analyzed.
                    SyntaxNodeUtils.DecreaseWarningLevel(ref level);
                }

                if (isLooped && statement is ForStatementSyntax)
                   SyntaxNodeUtils.DecreaseWarningLevel(ref level);

                // get error node

                if (hasReturn)
                    GetErrNodePair(block, returnStmIndex, out errNode);
                else if (hasThrow)
                    GetErrNodePair(block, throwStmIndex, out errNode);
                else if (hasBreak)
                    GetErrNodePair(block, breakStmIndex, out errNode);
                else if (hasContinue)
                    GetErrNodePair(block, continueStmIndex, out errNode);
                else if (hasGoto)
                    GetErrNodePair(block, gotoStmIndex, out errNode);
                else return false;

            }

            return true;
        }

        /// <summary>
        /// Takes the keyword ValueText of the statement at index; the name stays empty if that
        /// statement is none of the five kinds.
        /// </summary>
        private void GetErrNodePair(BlockSyntax statementsBlock, int index, out KeyValuePair<SyntaxNode, string> errNodePair)
        {
            string errStmName = String.Empty;
            var errNode = statementsBlock.Statements.ElementAt(index);

            if (errNode is ReturnStatementSyntax) errStmName = (errNode as ReturnStatementSyntax).ReturnKeyword.ValueText;
            else if (errNode is ThrowStatementSyntax) errStmName = (errNode as ThrowStatementSyntax).ThrowKeyword.ValueText;
            else if (errNode is BreakStatementSyntax) errStmName = (errNode as BreakStatementSyntax).BreakKeyword.ValueText;
            else if (errNode is ContinueStatementSyntax) errStmName = (errNode as ContinueStatementSyntax).ContinueKeyword.ValueText;
            else if (errNode is GotoStatementSyntax) errStmName = (errNode as GotoStatementSyntax).GotoKeyword.ValueText;

            errNodePair = new KeyValuePair<SyntaxNode, string>(errNode, errStmName);
        }

        /// <summary>
        /// True only for a syntactic literal true, or a missing for condition: `for (;;)` and
        /// `while ((true))` qualify, while a variable or constant equal to true does not; for
        /// conditions are not unwrapped from parentheses.
        /// </summary>
        private bool IsLoop(SemanticModelAdapter model, StatementSyntax node)
        {
            if (node is ForStatementSyntax)
            {
                var forCondition = (node as ForStatementSyntax).Condition;
                return forCondition == null || forCondition.Kind() == SyntaxKind.TrueLiteralExpression;
            }
            else if (node is WhileStatementSyntax)
            {
                return (node as WhileStatementSyntax).Condition.SkipParenthesize().Kind() == SyntaxKind.TrueLiteralExpression;
            }
            else if (node is DoStatementSyntax)
            {
                return  (node as DoStatementSyntax).Condition.SkipParenthesize().Kind() == SyntaxKind.TrueLiteralExpression;                
            }

            return false;
        }

        private bool IsInComments(string str, SyntaxToken token, CommentType commentType, bool isLookBefore, bool isCaseSensitive = true, bool isWhiteSpaceSensative = true, bool isOnlyLastComment = false)
        {
            // Returns false at once when the side of the token being searched has no trivia, and
            // when only the last multi-line comment is requested.
            if (isLookBefore && !token.HasLeadingTrivia || !isLookBefore && !token.HasTrailingTrivia)
                return false;
            if (commentType == CommentType.MultiLineComment && isOnlyLastComment)
                return false;

            var procStr = TransformString(str, !isWhiteSpaceSensative, !isCaseSensitive); // white space sensative flag : isDeleteWhiteSpaces <=> !isWhiteSpaceSensative

            var trivia = isLookBefore ? token.LeadingTrivia : token.TrailingTrivia;

            IEnumerable<SyntaxTrivia> choosenComments = null;
            switch (commentType)
            {
                case CommentType.SingleLineComment: choosenComments = trivia.Where(p => p.Kind() == SyntaxKind.SingleLineCommentTrivia); break;
                case CommentType.MultiLineComment: choosenComments = trivia.Where(p => p.Kind() == SyntaxKind.MultiLineCommentTrivia); break;
                case CommentType.AllComments: choosenComments = trivia.Where(p => p.Kind() == SyntaxKind.MultiLineCommentTrivia || p.Kind() == SyntaxKind.SingleLineCommentTrivia); break;
            }

            if (choosenComments.Count() == 0)
                return false; // there are no needed triviae

            // Comment text includes its markers such as "//", so the phrase is found as a
            // substring of the whole processed trivia text.
            var comments = choosenComments.Select(p =>
              TransformString(p.ToString(), !isWhiteSpaceSensative, !isCaseSensitive)
            ).ToArray();

            // With isOnlyLastComment, only the last matching trivia in order counts, which for
            // leading trivia is the comment closest to the token.
            if (!isOnlyLastComment)
                return comments.Any(comment => comment.Contains(procStr));
            else
                return comments.Last().Contains(procStr);
        }

        /// <summary>
        /// Whitespace is removed by Char.IsWhiteSpace, and lowercasing uses Char.ToLower, which
        /// follows the current culture.
        /// </summary>
        string TransformString(string str, bool isDeleteWhiteSpaces, bool isMakeUnsensetive)
        {
            return new string(str.Where(smb => !isDeleteWhiteSpaces || !Char.IsWhiteSpace(smb))
                .Select(smb => isMakeUnsensetive ? Char.ToLower(smb) : smb).ToArray());
        }

        private bool IsGotoWithLabel(GotoStatementSyntax gotoNode, LabeledStatementSyntax lblNode)
        {
            // Only `goto name;` forms are matched, by comparing the identifier text with the label
            // text.
            if (!gotoNode.Expression.IsKind(SyntaxKind.IdentifierName)) return false;
            return String.Equals(lblNode.Identifier.ValueText, (gotoNode.Expression as IdentifierNameSyntax).Identifier.ValueText);
        }

        private bool IsGotoWithCase(GotoStatementSyntax gotoNode, CaseSwitchLabelSyntax caseNode)
        {
            // `goto case 1;` matches `case 1:` by source text, so `goto case 0x1` does not; goto
            // default returns false here, and a non-literal case expression gives null, which
            // never equals the label text.
            if (!gotoNode.CaseOrDefaultKeyword.IsKind(SyntaxKind.CaseKeyword)) return false;
            return String.Equals((gotoNode.Expression as LiteralExpressionSyntax)?.ToString(), caseNode.Value.ToString());
        }
    }
}

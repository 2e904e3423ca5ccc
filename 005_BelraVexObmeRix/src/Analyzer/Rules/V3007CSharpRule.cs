/*
 * Reports for, foreach, while and if statements whose body is a lone semicolon (for an if,
 * alternatively an empty else body) when the statement that follows looks, by its layout, like the
 * intended body. Each visitor calls ApplyRuleV3007, which takes the node's keyword, body and
 * closing parenthesis and passes them to ApplyRuleV3007Impl for the empty-body and layout checks.
 * While statements also go through CheckEmptyWhileAfterBlock, which catches an empty while that
 * starts on the line where a preceding brace-ended node ends. The instance fields operatorForMsg
 * and errStatement carry the keyword and reported statement from the check to the AppendError call
 * right after it, so one instance cannot check two statements at once.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3007CSharpRule
        : IVisitForStatementRule,
        IVisitForEachStatementRule,
        IVisitWhileStatementRule,
        IVisitIfStatementRule
    {
        public const string errorCode = "V3007";
        private const uint defaultLevel = 1;
        /// <summary>
        /// Keyword text of the last checked statement, such as "while", formatted into the message;
        /// reset to empty at each check.
        /// </summary>
        private string operatorForMsg;
        /// <summary>
        /// Statement the error is attached to: the empty body, or for an if with a non-empty body,
        /// its else body; set during ApplyRuleV3007 and read by the visitor right after.
        /// </summary>
        private StatementSyntax errStatement;

        public AnalyzerType AnalyzerType
        {
            get
            {
                return AnalyzerType.General;
            }
        }

        public string ErrorCode
        {
            get
            {
                return V3007CSharpRule.errorCode;
            }
        }

        public uint Level
        {
            get
            {
                return V3007CSharpRule.defaultLevel;
            }
        }

        public void VisitForStatement(SemanticModelAdapter model, VisitInfo visitInfo, ForStatementSyntax node, AnalysisResults results)
        {
            if (ApplyRuleV3007(model, node))
            {
                results.AppendError(this, errStatement,
                    string.Format(AnalyzerResources.V3007Message, operatorForMsg), "");
            }
        }

        public void VisitForEachStatement(SemanticModelAdapter model, VisitInfo visitInfo, ForEachStatementSyntax node, AnalysisResults results)
        {
            if (ApplyRuleV3007(model, node))
            {
                results.AppendError(this, errStatement,
                    string.Format(AnalyzerResources.V3007Message, operatorForMsg), "");
            }
        }

        public void VisitWhileStatement(SemanticModelAdapter model, VisitInfo visitInfo, WhileStatementSyntax node, AnalysisResults results)
        {
            // The order matters: ApplyRuleV3007 runs first and sets errStatement and
            // operatorForMsg for this while; CheckEmptyWhileAfterBlock sets neither, so its report
            // reuses them.
            if (ApplyRuleV3007(model, node) || CheckEmptyWhileAfterBlock(model, node))
            {
                results.AppendError(this, errStatement,
                    string.Format(AnalyzerResources.V3007Message, operatorForMsg), "");
            }
        }

        public void VisitIfStatement(SemanticModelAdapter model, VisitInfo visitInfo, IfStatementSyntax node, AnalysisResults results)
        {
            if (ApplyRuleV3007(model, node))
            {
                results.AppendError(this, errStatement,
                    string.Format(AnalyzerResources.V3007Message, operatorForMsg), "");
            }
        }

        private bool ApplyRuleV3007(SemanticModelAdapter model, StatementSyntax node)
        {
            operatorForMsg = string.Empty;

            SyntaxToken closeToken;

            if (node.IsKind(SyntaxKind.ForStatement))
            {
                ForStatementSyntax forNode = node as ForStatementSyntax;
                operatorForMsg = forNode.ForKeyword.Text;
                errStatement = forNode.Statement;
                closeToken = forNode.CloseParenToken;
            } 
            else if (node.IsKind(SyntaxKind.ForEachStatement))
            {
                ForEachStatementSyntax forEachNode = node as ForEachStatementSyntax;
                operatorForMsg = forEachNode.ForEachKeyword.Text;
                errStatement = forEachNode.Statement;
                closeToken = forEachNode.CloseParenToken;
            }
            else if (node.IsKind(SyntaxKind.IfStatement))
            {
                IfStatementSyntax ifNode = node as IfStatementSyntax;
                operatorForMsg = ifNode.IfKeyword.Text;
                errStatement = ifNode.Statement;
                closeToken = ifNode.CloseParenToken;
            }
            else if (node.IsKind(SyntaxKind.WhileStatement))
            {
                WhileStatementSyntax whileNode = node as WhileStatementSyntax;
                operatorForMsg = whileNode.WhileKeyword.Text;
                errStatement = whileNode.Statement;
                closeToken = whileNode.CloseParenToken;
            }
            else
            {
                return false;
            }

            return ApplyRuleV3007Impl(model, node, errStatement, closeToken);
        }
        
        private bool ApplyRuleV3007Impl(SemanticModelAdapter model, StatementSyntax node, StatementSyntax statement, SyntaxToken closeToken)
        {
            // A non-empty body ends the check except for an if, where the else body is tested
            // instead; with no else, statement becomes null, the is test fails and false is
            // returned.
            if (!(statement is EmptyStatementSyntax))
            {
                if (node.IsKind(SyntaxKind.IfStatement))
                {
                    ElseClauseSyntax elseClause = (node as IfStatementSyntax).Else;
                    // errStatement is updated too, so the report points at the empty else body
                    // rather than at the if body.
                    errStatement = statement = elseClause == null ? null : elseClause.Statement;

                    if (!(statement is EmptyStatementSyntax))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // Siblings are the statements directly under the node's parent; when the parent is not
            // a block, such as an else clause, the list holds only the node and there is no next
            // statement.
            List<StatementSyntax> body = node.Parent.ChildNodes().OfType<StatementSyntax>().ToList();
            var index = body.IndexOf(node);
            // next exists only when the node is not last: with 3 statements and index 1, 3 < 3 is
            // false and next is body[1 + 1]; with index 2, 3 < 4 and next is null.
            SyntaxNode next = body.Count < index + 2 ? null : body.ElementAt(index + 1);
            if (next == null)
            {
                return false;
            }

            bool nextBlock = next.IsKind(SyntaxKind.Block);
            var line = next.GetLineNumber();
            var underLine = statement.GetLineNumber();
            var closeParenLine = closeToken.GetLineNumber();

            //HACK: if/else if/else blocks and comment lines
            var nodeWhitespacesCount = GetLeadingWhitespaces(node);
            var nextWhitespacesCount = GetLeadingWhitespaces(next);
            // Equal indentation on the two statements' own lines puts next at the same level as
            // the loop or if, so it is not taken as a misplaced body unless it is a block.
            if (nodeWhitespacesCount == nextWhitespacesCount && !next.IsKind(SyntaxKind.Block))
            {
                return false;
            }

            // A semicolon on the line right below the closing parenthesis is not reported.
            if (closeParenLine == underLine - 1)
            {
                return false;
            }

            // Exactly one line between the semicolon and the next statement means no report.
            if (underLine == line - 2)
            {
                return false;
            }

            // A non-block statement on the same line as the semicolon, as in while (x); i++;
            // written on one line, is not reported; a block on that line still is.
            if (!nextBlock && underLine == line)
            {
                return false;
            }

            // A following return is never treated as the intended body.
            if (next is ReturnStatementSyntax)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts whitespace characters in whitespace trivia on the node's own line, leaving out
        /// indentation before earlier comment lines; a tab counts as one, so four spaces or four
        /// tabs both give 4, and no leading trivia gives 0.
        /// </summary>
        private int GetLeadingWhitespaces(SyntaxNode node)
        {
            if (!node.HasLeadingTrivia)
            {
                return 0;
            }

            return node
                .GetLeadingTrivia()
                .Where(tr => tr.IsKind(SyntaxKind.WhitespaceTrivia))
                .Where(ws => ws.GetLineNumber() == node.GetLineNumber())
                .Sum(ws => ws.ToFullString().Count(smb => Char.IsWhiteSpace(smb)));
        }

        /// <summary>
        /// True for a while with an empty body whose preceding sibling ends on the line where the
        /// while starts and whose text ends with a closing brace, as in a block followed by } while
        /// (x); on one line, the layout of a do-while tail.
        /// </summary>
        private bool CheckEmptyWhileAfterBlock(SemanticModelAdapter model, WhileStatementSyntax node)
        {
            if (node.Statement is EmptyStatementSyntax)
            {
                SyntaxNode commonParent = node.Parent;
                SyntaxNode priorNode = null;
                // The loop keeps the last child before the while; children of any kind count, not
                // only statements, and a while that is the first child leaves priorNode null.
                foreach (var subNode in commonParent.ChildNodes())
                {
                    if (subNode == node)
                    {
                        break;
                    }

                    priorNode = subNode;
                }

                if (priorNode == null)
                {
                    return false;
                }

                var prLine = priorNode.GetLocation().GetLineSpan();
                var whLine = node.GetLocation().GetLineSpan();
                // Both spans must be valid before their lines are compared.
                if (prLine.IsValid && whLine.IsValid)
                {
                    if (prLine.EndLinePosition.Line == whLine.StartLinePosition.Line)
                    {
                        if (priorNode.ToString().TrimEnd().EndsWith("}"))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            return false;
        }
    }
}

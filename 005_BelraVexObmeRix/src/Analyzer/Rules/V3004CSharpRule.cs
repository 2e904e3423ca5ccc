/*
 * Reports an if statement whose then and else branches are syntactically equivalent, marking both
 * the if and its else clause. ApplyRuleV3004 filters cases and may change the level, which
 * VisitIfStatement resets to defaultLevel beforehand.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using System.Collections.Generic;
using System.Linq;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3004CSharpRule : IVisitIfStatementRule
    {
        public const string errorCode = "V3004";

        private const uint defaultLevel = 1;

        private uint level = defaultLevel;

        #region IRuleBase Members

        public AnalyzerType AnalyzerType { get { return AnalyzerType.General; } }

        public string ErrorCode { get { return errorCode; } }

        public uint Level { get { return level; } }

        #endregion

        #region IVisitIfStatementRule Members

        public void VisitIfStatement(
            SemanticModelAdapter model,
            VisitInfo visitInfo,
            IfStatementSyntax node, AnalysisResults results)
        {
            level = defaultLevel;

            if(ApplyRuleV3004(node))
            {
                results.AppendError(this, new List<SyntaxNode>() { node, node.Else },
                    AnalyzerResources.V3004Message,
                    "");
            }
        }

        #endregion

        private bool ApplyRuleV3004(IfStatementSyntax node)
        {
			if(node.Else == null) return false;

			var ifStatements = node.Statement;
			var elseStatements = node.Else.Statement;

			// Pairs where both branches pass IsTerminal are not reported.
			if(ifStatements.IsTerminal() && elseStatements.IsTerminal()) return false;
            if (!SyntaxFactory.AreEquivalent(ifStatements, elseStatements))
                return false;

            // An interpolated string anywhere in the statement, condition included, cancels the
            // report.
            if (node.DescendantNodes().Any(
                     syntaxNode => syntaxNode is InterpolatedStringExpressionSyntax))
                 return false;
            
            // #if or #endif inside the statement can make the branches differ under other build
            // configurations, so such statements are skipped.
            if (node.DescendantTrivia().Any(
                     tr => tr.Kind() == SyntaxKind.IfDirectiveTrivia ||
                           tr.Kind() == SyntaxKind.EndIfDirectiveTrivia))
                return false;

            // When this if is the else-if of a parent and has a plain else, it is skipped if that
            // parent is itself an else-if, and otherwise reported at level 3.
            if(!(elseStatements is IfStatementSyntax) &&
                node.Parent is ElseClauseSyntax &&
                node.Parent.Parent is IfStatementSyntax)
            {
                if((node.Parent.Parent as IfStatementSyntax).Parent is ElseClauseSyntax)
                    return false;
                else
                    level = 3;
            }

			bool hastodo = ContainsCommentInTrivia(ifStatements.DescendantTrivia(), "todo ") ||
							ContainsCommentInTrivia(ifStatements.DescendantTrivia(), "todo:");

			if((ContainsCommentInTrivia(elseStatements.DescendantTrivia(), "todo ") ||
				ContainsCommentInTrivia(elseStatements.DescendantTrivia(), "todo:")) != hastodo)
			{
				SyntaxNodeUtils.DecreaseWarningLevel(ref level);
			}

			return true;
		}

		/// <summary>
		/// Only single-line and multi-line comments are searched, and their text is lowercased, so
		/// matching ignores case.
		/// </summary>
		private bool ContainsCommentInTrivia(IEnumerable<SyntaxTrivia> trivias, string str)
		{
			return trivias
				.Where(tr => tr.Kind() == SyntaxKind.SingleLineCommentTrivia ||
							tr.Kind() == SyntaxKind.MultiLineCommentTrivia)
				.Select(comment => comment.ToString())
				.Any(p => p.ToLower().Contains(str));
		}
	}
}

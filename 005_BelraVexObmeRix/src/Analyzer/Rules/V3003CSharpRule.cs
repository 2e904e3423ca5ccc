/*
 * Reports an if/else-if chain in which a later else-if repeats the condition of the head if,
 * giving the line numbers of both. ApplyRuleV3003 walks the chain and returns the first repeating
 * line or -1, which VisitIfStatement turns into a two-line report.
 */
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using System;
using System.Collections.Generic;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3003CSharpRule : IVisitIfStatementRule
    {
        public const string errorCode = "V3003";

        #region IRuleBase Members

        public AnalyzerType AnalyzerType { get { return AnalyzerType.General; } }

        public string ErrorCode { get { return errorCode; } }

        public uint Level { get { return 1; } }

        #endregion

        #region IVisitIfStatementRule Members

        public void VisitIfStatement(
            SemanticModelAdapter model,
            VisitInfo visitInfo,
            IfStatementSyntax node, AnalysisResults results)
        {
            int line = ApplyRuleV3003(model, node);
			if(line > -1)
            {
                int ifLine = node.GetLineNumber();
                results.AppendError(this, new List<int>() { ifLine, line },
                    AnalyzerResources.V3003Message,
                    String.Format(AnalyzerResources.V3003VerboseMessage, ifLine, line));
            }
		}

		#endregion

		private int ApplyRuleV3003(SemanticModelAdapter model, IfStatementSyntax node)
		{
			const SyntaxNodeUtils.NodesComparrisonOptions options =
				 SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways;

            // Only else branches that are themselves if statements continue the chain; a plain
            // else ends the walk.
            IfStatementSyntax elseNode = node.Else?.Statement as IfStatementSyntax;

			while(elseNode != null)
			{
				// Every link is compared with the head's condition only, not with the other links;
				// CompareByValueAlways is passed to CompareExpressions.
				if(SyntaxNodeUtils.CompareExpressions(model, node.Condition, elseNode.Condition, options))
				{
					return elseNode.GetLineNumber();
				}
				elseNode = elseNode.Else?.Statement as IfStatementSyntax;
			}

			return -1;
		}
	}
}

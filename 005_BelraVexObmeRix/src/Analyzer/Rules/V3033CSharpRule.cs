/*
 * Reports an else clause that starts in the column of an enclosing if which has no else, while the
 * else's own if starts in a different column, so the layout suggests the else belongs to the outer
 * if. Earlier ifs are kept in a list field. Each visit snapshots that list, adds the current if
 * and subscribes a handler that removes a node from the list when a block visit ends.
 */
namespace BelraVex.ObmeRix.Analyzer.Rules
{
    using System.Collections.Generic;
    using BelraVex.ObmeRix.Analyzer.Core;
    using BelraVex.ObmeRix.Analyzer.Rules.Base;
    using BelraVex.ObmeRix.CommonTypes;
    using Microsoft.CodeAnalysis.CSharp.Syntax;
    using Microsoft.CodeAnalysis.CSharp;
    using System.Linq;
    using Microsoft.CodeAnalysis.Text;

    using BelraVex.ObmeRix.Analyzer.Core.Walkers;

    public class V3033CSharpRule : IVisitIfStatementRule
    {
        public const string errorCode = "V3033";
        private const uint defaultLevel = 1;
        public AnalyzerType AnalyzerType => AnalyzerType.General;
        public string ErrorCode => errorCode;
        public uint Level => defaultLevel;
        List<IfStatementSyntax> ifStatements = new List<IfStatementSyntax>();

        public void VisitIfStatement(SemanticModelAdapter model, VisitInfo visitInfo, IfStatementSyntax node, AnalysisResults results)
        {
            visitInfo.AfterBlockVisit += V3033CSharpRule_AfterBlockVisit;

            // The snapshot is taken before the Add, so the current if is never compared with
            // itself.
            var oldIfStatements = ifStatements.ToList();
            ifStatements.Add(node);

            ElseClauseSyntax @else = node.Else;

            if (@else == null) return;
            
            var bodyLocationSpan = node.GetLocation().GetLineSpan();
            var elseLocationSpan = @else.GetLocation().GetLineSpan();

            // An else that starts in the same column as its own if is aligned correctly, and
            // invalid spans give no columns to compare.
            if (!bodyLocationSpan.IsValid || !elseLocationSpan.IsValid || 
                bodyLocationSpan.StartLinePosition.Character == elseLocationSpan.StartLinePosition.Character)
            {
                return;
            }

            // If an earlier else on a line above sits in this else's column, the alignment follows
            // that outer else, as in stacked else-if chains, so nothing is reported.
            foreach (var outerIf in oldIfStatements)
            {
                if (outerIf.Else != null)
                {
                    var outerElseLocationSpan = outerIf.Else.GetLocation().GetLineSpan();
                    if (outerElseLocationSpan.IsValid && outerElseLocationSpan.StartLinePosition.Line < elseLocationSpan.StartLinePosition.Line &&
                        outerElseLocationSpan.StartLinePosition.Character == elseLocationSpan.StartLinePosition.Character)
                    {
                        return;
                    }
                }
            }

            // Example: outer "if (a)" at column 0 with no else, inner "if (b) x();" at column 4,
            // then "else y();" at column 0. The else matches the outer if's column and is reported
            // once.
            foreach (var outerIf in oldIfStatements)
            {
                if (outerIf.Else == null || !outerIf.Else.GetLocation().GetLineSpan().IsValid || 
                    outerIf.Else.GetLocation().GetLineSpan().StartLinePosition.Line >= elseLocationSpan.StartLinePosition.Line)
                {
                    var outerIfLocationSpan = outerIf.GetLocation().GetLineSpan();
                    if (outerIfLocationSpan.IsValid && outerIfLocationSpan.StartLinePosition.Character == elseLocationSpan.StartLinePosition.Character)
                    {
                        results.AppendError(this, @else, AnalyzerResources.V3033Message,  "");
                        return;
                    }
                }
            }
        }

        private void V3033CSharpRule_AfterBlockVisit(object sender, AfterBlockVisitEventArgs e)
        {
            var visitInfo = (VisitInfo)sender;
            // The handler unsubscribes itself, so each subscription removes at most one node.
            visitInfo.AfterBlockVisit -= V3033CSharpRule_AfterBlockVisit;
            var ifStatement = (IfStatementSyntax) (object) e.Node;

            ifStatements.Remove(ifStatement);
        }
    }
}

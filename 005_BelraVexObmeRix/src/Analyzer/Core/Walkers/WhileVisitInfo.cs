using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    public class WhileVisitInfo : VisitInfo
    {
        public WhileVisitInfo(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            WhileStatementSyntax node,
            AnalysisResults results) : base(parentContainer, model, node, results)
        {
            IsLoop = true;
        }
    }
}

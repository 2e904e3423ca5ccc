using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    public class DoWhileVisitInfo : VisitInfo
    {
        public DoWhileVisitInfo(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            DoStatementSyntax node,
            AnalysisResults results) : base(parentContainer, model, node, results)
        {
            IsLoop = true;
        }
    }
}

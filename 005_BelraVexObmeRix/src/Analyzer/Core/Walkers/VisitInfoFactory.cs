/*
 * Picks the VisitInfo subclass for a syntax node by testing its runtime type against if, for,
 * foreach, while and do statements in turn. Any other node falls back to a plain VisitInfo. Each
 * private helper just constructs its subclass from the same four arguments, so callers always get
 * a VisitInfo carrying the given container, model, node and results.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    internal static class VisitInfoFactory
    {
        public static VisitInfo Manufacture(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            SyntaxNode node,
            AnalysisResults results)
        {
            // The tested syntax types are distinct sealed classes, so the order of checks does not
            // change the result; a null node fails every `is` test and yields a plain VisitInfo.
            if (node is IfStatementSyntax) return ManufactureIfStatement(parentContainer, model, node as IfStatementSyntax, results);
            if (node is ForStatementSyntax) return ManufactureForStatement(parentContainer, model, node as ForStatementSyntax, results);
            if (node is ForEachStatementSyntax) return ManufactureForeachStatement(parentContainer, model, node as ForEachStatementSyntax, results);
            if (node is WhileStatementSyntax) return ManufactureWhileStatement(parentContainer, model, node as WhileStatementSyntax, results);
            if (node is DoStatementSyntax) return ManufactureDoWhileStatement(parentContainer, model, node as DoStatementSyntax, results);

            // Any other node, such as a switch statement or a block, gets the base type with
            // IsLoop left false.
            return new VisitInfo(parentContainer, model, node, results);
        }

        private static IfVisitInfo ManufactureIfStatement(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            IfStatementSyntax node,
            AnalysisResults results)
        {
            return new IfVisitInfo(parentContainer, model, node, results);
        }

        private static ForVisitInfo ManufactureForStatement(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            ForStatementSyntax node,
            AnalysisResults results)
        {
            return new ForVisitInfo(parentContainer, model, node, results);
        }

        private static ForeachVisitInfo ManufactureForeachStatement(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            ForEachStatementSyntax node,
            AnalysisResults results)
        {
            return new ForeachVisitInfo(parentContainer, model, node, results);
        }

        /// <summary>
        /// While and do loops get their own subclasses, which Manufacture returns typed as
        /// VisitInfo.
        /// </summary>
        private static WhileVisitInfo ManufactureWhileStatement(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            WhileStatementSyntax node,
            AnalysisResults results)
        {
            return new WhileVisitInfo(parentContainer, model, node, results);
        }

        private static DoWhileVisitInfo ManufactureDoWhileStatement(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            DoStatementSyntax node,
            AnalysisResults results)
        {
            return new DoWhileVisitInfo(parentContainer, model, node, results);
        }
    }
}

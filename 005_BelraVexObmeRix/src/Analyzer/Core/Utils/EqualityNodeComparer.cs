/*
 * Lets hashed collections treat syntax nodes as equal when SyntaxNodeUtils.CheckNodesSimilarity,
 * comparing by value, judges them similar under the held semantic model.
 */
using Microsoft.CodeAnalysis;

namespace BelraVex.ObmeRix.Analyzer.Core.Utils
{
    internal class EqualityNodeComparer : System.Collections.Generic.IEqualityComparer<SyntaxNode>
    {
        private SemanticModelAdapter Model { get; }

        public EqualityNodeComparer(SemanticModelAdapter model)
        {
            this.Model = model;
        }

        public bool Equals(SyntaxNode x, SyntaxNode y)
        {
            return SyntaxNodeUtils.CheckNodesSimilarity(Model, x, y, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
        }

        public int GetHashCode(SyntaxNode obj)
        {
            // A constant hash puts every node in one bucket, so each lookup is decided by Equals.
            return 1;
        }
    }
}

/*
 * Wraps an inner exception together with a message and the syntax node it concerns, exposed as
 * Node.
 */
using System;
using Microsoft.CodeAnalysis;

namespace BelraVex.ObmeRix.Analyzer
{
    public sealed class AnalyzerRuleException : Exception
    {
        public SyntaxNode Node { get; private set; }

        public AnalyzerRuleException(string message, SyntaxNode node, Exception ex) :
            base(message, ex)
        {
            Node = node;
        }
    }
}

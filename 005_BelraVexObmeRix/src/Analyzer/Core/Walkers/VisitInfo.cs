/*
 * Holds per-node state for a syntax walk. A VisitInfo records the node, the semantic model
 * adapter, the results and the parent container, plus a VisitInfoTag in which each rule keeps its
 * own object under its rule instance as key. The if, for and foreach subclasses differ only in
 * node type, and the two loop ones set IsLoop. Calling OnAfterBlock hands subscribers of
 * AfterBlockVisit the same model, node and results together with the VisitInfo itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    public class VisitInfoTag
    {
        private Dictionary<IRuleBase, object> Tags { get; set; }

        public VisitInfoTag()
        {
            Tags = new Dictionary<IRuleBase, object>();
        }

        /// <summary>
        /// Indexes the dictionary directly, so it throws KeyNotFoundException for a rule that never
        /// called Set; HasValue or the generic Get avoid that.
        /// </summary>
        public object Get(IRuleBase rule)
        {
            return Tags[rule];
        }

        /// <summary>
        /// Returns null both when nothing is stored and when the stored value is not a TType, since
        /// `as` yields null on a type mismatch.
        /// </summary>
        public TType Get<TType>(IRuleBase rule)
            where TType : class
        {
            if (HasValue(rule))
                return Tags[rule] as TType;
            return null;
        }


        /// <summary>
        /// Overwrites any earlier value stored for the same rule.
        /// </summary>
        public void Set(IRuleBase rule, object value)
        {
            Tags[rule] = value;
        }

        public bool HasValue(IRuleBase rule)
        {
            return Tags.ContainsKey(rule);
        }
    }

    public class AfterBlockVisitEventArgs : EventArgs
    {
        public SemanticModelAdapter Model { get; }

        public VisitInfo VisitInfo { get; }

        public SyntaxNode Node { get; }

        public AnalysisResults Results { get; }

        public AfterBlockVisitEventArgs(
            SemanticModelAdapter model,
            VisitInfo visitInfo,
            SyntaxNode node,
            AnalysisResults results)
        {
            Model = model;
            VisitInfo = visitInfo;
            Node = node;
            Results = results;
        }
    }

    public class VisitInfo
    {
        public IVisitInfoContainer ParentContainer { get; }

        public VisitInfoTag Tag { get; }

        public SemanticModelAdapter Model { get; }

        public SyntaxNode Node { get; }

        public AnalysisResults Results { get; }

        /// <summary>
        /// False unless a subclass changes it; ForVisitInfo and ForeachVisitInfo below set it to
        /// true.
        /// </summary>
        public bool IsLoop { get; protected set; }

        public event AfterBlockVisitHandler AfterBlockVisit;

        public VisitInfo(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            SyntaxNode node,
            AnalysisResults results)
        {
            IsLoop = false;
            ParentContainer = parentContainer;
            Tag = new VisitInfoTag();
            Model = model;
            Node = node;
            Results = results;
        }

        /// <summary>
        /// Does nothing when no handler is subscribed; otherwise it builds one argument object and
        /// invokes every subscriber with this VisitInfo as sender.
        /// </summary>
        internal void OnAfterBlock()
        {
            if (AfterBlockVisit != null)
            {
                AfterBlockVisitEventArgs args = new AfterBlockVisitEventArgs(Model, this, Node, Results);
                AfterBlockVisit(this, args);
            }
        }
    }

    public class IfVisitInfo : VisitInfo
    {
        public IfVisitInfo(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            IfStatementSyntax node,
            AnalysisResults results) : base(parentContainer, model, node, results) { }
    }

    public class ForVisitInfo : VisitInfo
    {
        public ForVisitInfo(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            ForStatementSyntax node,
            AnalysisResults results) : base(parentContainer, model, node, results)
        {
            IsLoop = true;
        }
    }

    public class ForeachVisitInfo : VisitInfo
    {
        public ForeachVisitInfo(
            IVisitInfoContainer parentContainer,
            SemanticModelAdapter model,
            ForEachStatementSyntax node,
            AnalysisResults results) : base(parentContainer, model, node, results)
        {
            IsLoop = true;
        }
    }
}

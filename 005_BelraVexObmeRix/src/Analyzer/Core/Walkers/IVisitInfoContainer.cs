/*
 * Declares the handler signature for the after-block-visit event, and a container of VisitInfo
 * entries that returns the last tag stored for a given rule.
 */
using System;
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using BelraVex.ObmeRix.Analyzer.Rules.Base;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    public delegate void AfterBlockVisitHandler(Object sender, AfterBlockVisitEventArgs e);

    public interface IVisitInfoContainer : IEnumerable<VisitInfo>
    {
        object GetLastTag(IRuleBase rule);

        /// <summary>
        /// The class constraint lets implementations cast the stored tag with as and return null
        /// when it is absent or of another type.
        /// </summary>
        TType GetLastTag<TType>(IRuleBase rule) where TType : class;
    }
}

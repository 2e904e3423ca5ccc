using System.Collections;
using System.Collections.Generic;
using BelraVex.ObmeRix.Analyzer.Rules.Base;

namespace BelraVex.ObmeRix.Analyzer.Core.Walkers
{
    /// <summary>
    /// The VisitInfo entries of the nodes being walked, outermost first. An entry is removed when
    /// its node and children are done, and then its AfterBlockVisit subscribers are told, so they
    /// see the enclosing entries' tags.
    /// </summary>
    public class VisitInfoContainer : IVisitInfoContainer
    {
        private readonly List<VisitInfo> _visitInfos = new List<VisitInfo>();

        public void Add(VisitInfo visitInfo)
        {
            _visitInfos.Add(visitInfo);
        }

        public void RemoveLast()
        {
            var last = _visitInfos[_visitInfos.Count - 1];
            _visitInfos.RemoveAt(_visitInfos.Count - 1);
            last.OnAfterBlock();
        }

        /// <summary>
        /// The tag the rule set on the innermost entry that has one, or null.
        /// </summary>
        public object GetLastTag(IRuleBase rule)
        {
            for (int i = _visitInfos.Count - 1; i >= 0; i--)
            {
                if (_visitInfos[i].Tag.HasValue(rule))
                    return _visitInfos[i].Tag.Get(rule);
            }
            return null;
        }

        public TType GetLastTag<TType>(IRuleBase rule) where TType : class
        {
            return GetLastTag(rule) as TType;
        }

        public IEnumerator<VisitInfo> GetEnumerator()
        {
            return _visitInfos.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

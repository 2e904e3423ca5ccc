using System;

namespace BelraVex.ObmeRix.Analyzer.Rules.Base
{
    /// <summary>
    /// A rule class carrying this attribute is left out of the RulesContainer unless it is built
    /// with ingnoreDisableRules.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DisableRuleAttribute : Attribute
    {
    }
}

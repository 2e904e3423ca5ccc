using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelraVex.ObmeRix.Analyzer.Rules;
using BelraVex.ObmeRix.Analyzer.Rules.Base;

namespace BelraVex.ObmeRix.Analyzer.Core
{
  // Contains analyzer rules and their constructors in easy-to-access structure
  public class RulesContainer
  {
    // Stores types of rules and appropriate constructors
    private Dictionary<Type, IEnumerable<ConstructorInfo>> SeparatedTypes { get; }

    // Contains lists of analyzing rules
    // Key  - Type of rules (IParsedRuleAnalysis, ITypedRuleAnalysis, IMethodSymbolRuleAnalysis, ITokenDataRuleAnalysis)
    // Each list contains instances of appropriate rules.
    // While adding values in content, container should add instances of distinct rule types to avoid dual and more execution of analysis on different panes.
    private Dictionary<Type, IEnumerable<IRuleBase>> Content { get; }

    /// <summary>
    /// Throws KeyNotFoundException for a rule interface with no entry, for example when Initialize
    /// failed before reaching it or on a container whose Content was never filled.
    /// </summary>
    public IEnumerable<IRuleBase> this[Type index] => Content[index];

    public RulesContainer(IEnumerable<Type> ruleTypesToUse, bool ingnoreDisableRules = false)
    {
      SeparatedTypes = new Dictionary<Type, IEnumerable<ConstructorInfo>>();
      Content = new Dictionary<Type, IEnumerable<IRuleBase>>();

      Initialize(ruleTypesToUse, ingnoreDisableRules);
    }

    private RulesContainer(Dictionary<Type, IEnumerable<ConstructorInfo>> separatedTypes)
    {
      this.SeparatedTypes = separatedTypes;
      Content = new Dictionary<Type, IEnumerable<IRuleBase>>();
    }

    // This method initializes separatedTypes from the given rule types.
    private void Initialize(IEnumerable<Type> ruleTypesToUse, bool ingnoreDisableRules)
    {
      try
      {
        var typeRuleBase = typeof(IRuleBase);
        // Every interface in the IRuleBase assembly that extends IRuleBase becomes a key, even
        // when no supplied rule type implements it, so such keys map to an empty sequence.
        foreach (Type currentRules in typeof(IRuleBase).Assembly.GetTypes().Where(t => t.IsInterface && t != typeRuleBase && typeRuleBase.IsAssignableFrom(t)))
        {
          // The sequence is lazy, so filtering and constructor lookup are re-run on each
          // enumeration. A rule type without a parameterless constructor yields null here.
          var constructors = ruleTypesToUse
            .Where(t => (ingnoreDisableRules || t.GetCustomAttributes<DisableRuleAttribute>().Count() == 0) && currentRules.IsAssignableFrom(t))
            .Select(t => t.GetConstructor(new Type[0]));

          SeparatedTypes.Add(currentRules, constructors);
        }
      }
      catch (Exception ex)
      {
        // An exception is only logged, so the container stays partly filled with whatever
        // interfaces were added before the failure.
        EVBENORLogger.LogError(ex, "");
      }
    }

    public RulesContainer GetOriginalRulesContainer()
    {
      List<IRuleBase> originalRules = new List<IRuleBase>();
      RulesContainer container = new RulesContainer(SeparatedTypes);
      foreach (KeyValuePair<Type, IEnumerable<ConstructorInfo>> ruleDictionaryElement in SeparatedTypes)
      {
        List<IRuleBase> list = new List<IRuleBase>();
        foreach (ConstructorInfo constructor in ruleDictionaryElement.Value)
        {
          // A rule class implementing several rule interfaces is created once and the same
          // instance shared across lists, so it is not constructed twice.
          IRuleBase ruleAnalysis = originalRules.FirstOrDefault(clr => clr.GetType() == constructor.DeclaringType);
          if (ruleAnalysis == null)
          {
            // Each call creates fresh instances, so state from an earlier container is not carried
            // over.
            ruleAnalysis = constructor.Invoke(new object[0]) as IRuleBase;
            originalRules.Add(ruleAnalysis);
          }
          list.Add(ruleAnalysis);
        }
        container.Content.Add(ruleDictionaryElement.Key, list);
      }
      return container;
    }

  }
}

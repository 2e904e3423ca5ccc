namespace BelraVex.ObmeRix.Analyzer.Core
{
    /// <summary>
    /// Language names a rule's export metadata names, as Roslyn's LanguageNames spells them.
    /// </summary>
    public static class LanguageName
    {
        public const string CSharp = Microsoft.CodeAnalysis.LanguageNames.CSharp;
    }
}

namespace BelraVex.ObmeRix.Standalone
{
    /// <summary>
    /// How CodeSearchUtils matches a symbol in a line: as a whole word, anywhere in the untrimmed
    /// line, as a class/macro definition, or as a C++ symbol reference.
    /// </summary>
    public enum SearchMode
    {
        WholeWord,
        LookInWholeString,
        CppDefinition,
        CppSymbol
    }
}

/*
 * Base numbering, 0 to 2, that both preprocessor enums reuse.
 */
namespace BelraVex.ObmeRix
{
    public enum PreprocessorOptions
    {
        VisualCPP,
        Clang,
        VisualCPPAfterClang
    }
}

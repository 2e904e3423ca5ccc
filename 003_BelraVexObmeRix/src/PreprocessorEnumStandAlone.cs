/*
 * Shared members keep the same numbers as PreprocessorEnum, so casts between the two enums agree.
 */
namespace BelraVex.ObmeRix
{
    public enum PreprocessorEnumStandalone
    {
        VisualCPP = PreprocessorOptions.VisualCPP,
        Clang = PreprocessorOptions.Clang,
        BorlandCpp = 3,
        gcc = 5,
    };
}

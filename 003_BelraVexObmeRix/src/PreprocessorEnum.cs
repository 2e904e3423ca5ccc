/*
 * Shared members take their values from PreprocessorOptions (0 to 2). BorlandCpp takes the next
 * value, 3, and gcc is fixed at 5, which leaves 4 unused.
 */
namespace BelraVex.ObmeRix
{
    public enum PreprocessorEnum
    {
        VisualCPP         = PreprocessorOptions.VisualCPP,
        ObmeRix           = VisualCPP,   // the name MSVCParamsGenerator gives the Visual C++ syntax
        Clang             = PreprocessorOptions.Clang,
        VisualCPPAfterClang     = PreprocessorOptions.VisualCPPAfterClang,
        BorlandCpp,
        gcc = 5,
    };
}

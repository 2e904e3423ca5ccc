/*
 * Titles for the groups of diagnostics. The leading digit makes an ordinal string sort place them
 * in order, with "0. Fails" first.
 */
namespace BelraVex.ObmeRix
{
    public static class DetectableErrorsGroupNames
    {
        public const string Fails               = "0. Fails";
        public const string GeneralAnalysis     = "1. General Analysis";
        public const string Optimization        = "2. Optimization";
        public const string _64Bit              = "3. 64-bit";
        public const string CustomerSpecific    = "4. Customer Specific";
    }
}

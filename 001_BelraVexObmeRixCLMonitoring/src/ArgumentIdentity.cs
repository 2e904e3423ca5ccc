namespace BelraVex.ObmeRix.CLMonitoring
{
    /// <summary>
    /// What one argument of a compiler command line is, as CommandLineArguments classifies it.
    /// </summary>
    public enum ArgumentIdentity
    {
        UnknownCompilerFlag,
        OtherCompilerFlagToRemoveForPreprocessingWithoutParameter,
        OtherCompilerFlagToRemoveForPreprocessingWithParameter,
        IncludeFlag,
        DefineFlag,
        OutputFlag,
        PrecompileHeaderCreate,
        PrecompileHeaderUse,
        FlagToSkipAfter,
        PassOptionToPreprocessorFlag,
        SourceFile,
        OtherParameter
    }
}

/*
 * Lists the integer identifiers of the package's menu commands as constants.
 */
namespace BelraVex.ObmeRix
{
  /// <summary>
  /// Identifiers of the package menu commands.
  /// </summary>
  internal static class PkgCmdIDList
  {
    /// <summary>
    /// The numbers are not in listing order, for example cmdidCheckSelectedItems is 310 while its
    /// neighbours are 259 and 260, so a new ID must be checked against every value here to stay
    /// unique.
    /// </summary>
    public const int cmdidCheckCurrentFile = 257;
    public const int cmdidCheckCurrentProject = 258;
    public const int cmdidCheckSolution = 259;
    public const int cmdidCheckSelectedItems = 310;
    public const int cmdidOptions = 260;
    public const int cmdidLoadLog = 261;
    public const int cmdidSaveLog = 262;
    public const int cmdidSaveCurrentLog = 263;
    public const int cmdidIncrementalToggle = 264;
    public const int cmdidRegister = 265;
    public const int cmdidCheckOpenFiles = 266;
    public const int cmdidShowDocumentationPdf = 291;
    public const int cmdidShowDocumentationHtml = 292;
    public const int cmdidAskSupport = 294;
    public const int cmdidTestGUI = 305;
    public const int cmdidCheckForUpdates = 306;
    public const int cmdidDefaults = 307;
    public const int cmdidErrorsDefaults = 297;
    public const int cmdidSaveConfig = 308;
    public const int cmdidLoadConfig = 309;
    /// <summary>
    /// The two wizard commands use a separate range, 4499 and 4500, far from the 257 to 326 span of
    /// the other commands.
    /// </summary>
    public const int cmdidRetiredWizard = 4499;
    public const int cmdidStatWizard = 4500;
    public const int cmdidGoToNextMsg = 295;
    public const int cmdidGoToPrevMsg = 296;
    /// <summary>
    /// The two tool window commands, 304 and 312, sit among the other IDs, so their values cannot
    /// be reused.
    /// </summary>
    public const int cmdidEVBENOROutputWindow = 304;
    public const int cmdidEVBENORSearchWindow = 312;
    public const int cmdidAddMSBuildIntegration = 320;
    public const int cmdidRemoveMSBuildIntegration = 321;
    public const int cmdidOutputListHandling = 322;
    public const int cmdidAnalyzewithObmeRix = 325;
    public const int cmdidAnalyzewithObmeRixSln = 326;
  }
}

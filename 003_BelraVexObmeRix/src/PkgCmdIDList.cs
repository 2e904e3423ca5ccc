/*
 * Integer command IDs for the extension's menu and toolbar commands, so code that defines a
 * command and code that handles it share one value. Each ID must be unique. The list is not in
 * numeric order, so check the values, not their positions, when adding an ID.
 */
namespace BelraVex.ObmeRix
{
    internal static class PkgCmdIDList
    {
        public const int cmdidCheckCurrentFile            = 0x101;
        public const int cmdidCheckCurrentProject         = 0x102;
        public const int cmdidCheckSolution               = 0x103;
        /// <summary>
        /// 0x136 (310) sits among the 0x10x entries but is numerically next after cmdidLoadConfig,
        /// 0x135.
        /// </summary>
        public const int cmdidCheckSelectedItems          = 0x136;
        public const int cmdidOptions                     = 0x104;
        public const int cmdidLoadLog                     = 0x105;
        public const int cmdidSaveLog                     = 0x106;
        public const int cmdidSaveCurrentLog              = 0x107;
        public const int cmdidIncrementalToggle           = 0x108;
        public const int cmdidRegister                    = 0x109;
        /// <summary>
        /// After 0x10A the numbering jumps to 0x123; none of the values in between are used in this
        /// list.
        /// </summary>
        public const int cmdidCheckOpenFiles              = 0x10A;
        public const int cmdidShowDocumentationPdf        = 0x123;
        public const int cmdidShowDocumentationHtml       = 0x124;
        public const int cmdidAskSupport                  = 0x126;
        public const int cmdidTestGUI                     = 0x131;
        public const int cmdidCheckForUpdates             = 0x132;
        public const int cmdidDefaults                    = 0x133;
        /// <summary>
        /// 0x129 is listed here, after 0x133 and before 0x134.
        /// </summary>
        public const int cmdidErrorsDefaults              = 0x129;
        public const int cmdidSaveConfig                  = 0x134;
        public const int cmdidLoadConfig                  = 0x135;
        /// <summary>
        /// These two lie well outside the 0x1xx range that the other IDs use.
        /// </summary>
        public const int cmdidRetiredWizard               = 0x1193;
        public const int cmdidStatWizard                  = 0x1194;
        public const int cmdidGoToNextMsg                 = 0x127;
        public const int cmdidGoToPrevMsg                 = 0x128;
        public const int cmdidEVBENOROutputWindow             = 0x130;
        public const int cmdidEVBENORSearchWindow             = 0x138;

        /// <summary>
        /// The MSBuild integration and related commands form a separate block starting at 0x140.
        /// </summary>
        public const int cmdidAddMSBuildIntegration       = 0x140;
        public const int cmdidRemoveMSBuildIntegration    = 0x141;
        public const int cmdidOutputListHandling          = 0x142;
        public const int cmdidAnalyzewithObmeRix        = 0x145;
        public const int cmdidAnalyzewithObmeRixSln     = 0x146;
    }
}

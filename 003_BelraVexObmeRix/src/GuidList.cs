/*
 * Collects the GUID strings that identify the package, its command set, its option pages and the
 * tool window frames it looks up, plus the parsed command-set Guid.
 */
using System;

namespace BelraVex.ObmeRix
{
    static class GuidList
    {
        public const string guidObmeRixPkgString = "0fae5799-cec7-406e-bf47-b505e6fd695d";
        public const string guidObmeRixCmdSetString = "ced89686-dba6-4df5-abdd-4d333c69040a";

        /// <summary>
        /// These are const strings, which C# allows as attribute arguments, unlike a Guid value.
        /// </summary>
        public const string guidPageRegistrationString        = "8135E83A-75F7-48cc-A6CF-4DCE02FAA9E6";
        public const string guidPageExcludeFromAnalysisString = "F14ADC2F-692C-4d47-81B1-4942F1861484";
        public const string guidPageDontCheckFiles            = "B462E735-D66F-4ab0-9BE6-68F066A7A3E7";
        public const string guidPageMessageSuppressionString  = "3EF67034-F4B4-4cd5-AC1E-20AE4DF4523D";
        public const string guidPageCommonString              = "00EC0C87-B36C-479b-8479-7D570CCAE645";
        public const string guidPageDetectableErrorsString    = "A314244C-5B4A-41c4-B306-12BC15EAD568";
        public const string guidPageDetectableErrorsCsString  = "B2C79415-BBF4-49C6-8032-CC6E7B17DFAC";
        public const string guidPageAdvancedString            = "DC155C46-F46B-4E4C-93FA-0974F8FB8680";

        /// <summary>
        /// Guid cannot be const, so it is parsed once during type initialization; a malformed
        /// string would throw there.
        /// </summary>
        public static readonly Guid guidObmeRixCmdSet = new Guid(guidObmeRixCmdSetString);
        /// <summary>
        /// The braced form is accepted by the Guid(string) constructor, which DynamicWindowPane
        /// uses to find the Output window.
        /// </summary>
        public const string guidOutputWindowFrame = "{34e76e81-ee4a-11d0-ae2e-00a0c90fffc3}";
        public const string guidSearchWindowFrame = "{CF2DDC32-8CAD-11D2-9302-005345000000}";
        public const string guidReportWindowFrame = "{CF2DDC32-8CAD-11D2-9302-005345000000}";
    };
}

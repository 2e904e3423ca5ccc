/*
 * Placeholder tokens for the external tool command line; the default command in
 * ApplicationSettings uses %code, %message, %filename and %line.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BelraVex.ObmeRix
{
    public class ExternalToolFormatingIndexes
    {
        public const string FormatMessage = "%message";
        public const string FormatCode = "%code";
        public const string FormatFile = "%filepath";
        public const string FormatProject = "%project";
        public const string FormatComment = "%comment";
        public const string FormatFilename = "%filename";
        public const string FormatLine = "%line";
    }
}

// Stands in for Visual Studio: the text manager (SVsTextManager, IVsTextManager).
using System;
using Microsoft.VisualStudio.TextManager.Interop;

namespace DevEnv
{
    /// <summary>Moves the caret of an open document to a place given by 0-based line and column.</summary>
    public class TextManager
    {
        public int NavigateToLineAndColumn(IVsTextBuffer pBuffer, ref Guid guidDocViewType, int iStartRow, int iStartIndex, int iEndRow, int iEndIndex)
        {
            Document document = (Document)StandIn.TargetOf(pBuffer);
            document.Activate();
            document.Select(iStartRow, iStartIndex, iEndRow, iEndIndex);
            return 0;
        }
    }
}

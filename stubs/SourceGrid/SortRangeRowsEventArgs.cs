// Stand-in for SourceGrid.SortRangeRowsEventArgs (SourceGrid library): raised before and after a header click sorts
// the rows.
using System;

namespace SourceGrid
{
    public class SortRangeRowsEventArgs : EventArgs
    {
    }
}

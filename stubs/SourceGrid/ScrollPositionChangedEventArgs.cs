// Stand-in for SourceGrid.ScrollPositionChangedEventArgs (SourceGrid library): raised after a scroll bar moved.
using System;

namespace SourceGrid
{
    public class ScrollPositionChangedEventArgs : EventArgs
    {
    }
}

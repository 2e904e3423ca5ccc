// Stand-in for SourceGrid.ClipboardMode (SourceGrid library): whether Ctrl+C in the grid copies the selected rows.
namespace SourceGrid
{
    public enum ClipboardMode
    {
        None,
        Copy
    }
}

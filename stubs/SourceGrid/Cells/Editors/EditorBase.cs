// Stand-in for SourceGrid.Cells.Editors.EditorBase (SourceGrid library). The error list turns editing off on every
// column; this grid has no in-place editor, so the switch is only kept.
namespace SourceGrid.Cells.Editors
{
    public class EditorBase
    {
        public bool EnableEdit { get; set; }
    }
}

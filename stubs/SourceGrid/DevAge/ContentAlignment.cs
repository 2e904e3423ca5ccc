// Stand-in for DevAge.Drawing.ContentAlignment (SourceGrid's DevAge library): where a cell view puts its text and image.
namespace DevAge.Drawing
{
    public enum ContentAlignment
    {
        TopLeft,
        MiddleLeft
    }
}

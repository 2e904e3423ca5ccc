// Stand-in for SourceGrid.Range (SourceGrid library): the cells between two positions.
namespace SourceGrid
{
    public struct Range
    {
        public Range(Position start, Position end)
        {
            Start = start;
            End = end;
        }

        public Position Start { get; }

        public Position End { get; }
    }
}

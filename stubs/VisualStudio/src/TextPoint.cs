// Stands in for Visual Studio: EnvDTE.TextPoint (and VirtualPoint), a place in a document's text.
namespace DevEnv
{
    /// <summary>A line of a document (1-based, as DTE counts).</summary>
    public class TextPoint
    {
        public TextPoint(int line)
        {
            Line = line;
        }

        public int Line { get; private set; }
    }
}

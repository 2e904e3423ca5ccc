// Stands in for Visual Studio: the text of an Output pane as the automation model gives it: the pane's
// TextDocument (StartPoint, EndPoint) and its points, which are also edit points (CreateEditPoint, GetText).
using System;

namespace DevEnv
{
    public class PaneTextPoint
    {
        private readonly OutputPane pane;
        private readonly bool atEnd;

        /// <param name="atEnd">The end of the text, else its start (and, as a TextDocument, the whole text).</param>
        public PaneTextPoint(OutputPane pane, bool atEnd)
        {
            this.pane = pane;
            this.atEnd = atEnd;
        }

        public EnvDTE.TextPoint StartPoint
        {
            get { return StandIn.For<EnvDTE.TextPoint>(new PaneTextPoint(pane, false)); }
        }

        public EnvDTE.TextPoint EndPoint
        {
            get { return StandIn.For<EnvDTE.TextPoint>(new PaneTextPoint(pane, true)); }
        }

        public EnvDTE.EditPoint CreateEditPoint()
        {
            return StandIn.For<EnvDTE.EditPoint>(this);
        }

        /// <summary>The text from this point to another (the start to the end: the whole pane).</summary>
        public string GetText(object PointOrCount)
        {
            PaneTextPoint other = StandIn.TargetOf(PointOrCount) as PaneTextPoint;
            if (other == null)
                throw new NotImplementedException("GetText of a count");
            return atEnd == other.atEnd ? string.Empty : pane.Text;
        }
    }
}

using BelraVex.ObmeRix.UI.DynamicErrorList;
using Xunit;

namespace Core.Tests
{
    /// <summary>CyclicNavigationHistory: stepping through the lines of a message that spans several.</summary>
    public class NavigationHistoryTests
    {
        [Fact]
        public void LineExtensionNeedsTwoNumbers()
        {
            int[] lines;
            Assert.True(CyclicNavigationHistory.TryParseLineExt("0,532,7", out lines));
            Assert.Equal(new[] { 0, 532, 7 }, lines);
            Assert.False(CyclicNavigationHistory.TryParseLineExt("532", out lines));
            Assert.False(CyclicNavigationHistory.TryParseLineExt("1,x", out lines));
        }

        [Fact]
        public void SameRowCyclesFromSourceLineAndNewRowRestarts()
        {
            var history = CyclicNavigationHistory.Single;
            history.Reset();

            Assert.Equal(20, history.GetNextLineNumber(1, 20, new[] { 30, 10, 20 }));
            Assert.Equal(30, history.GetNextLineNumber(1, 20, new[] { 30, 10, 20 }));
            Assert.Equal(10, history.GetNextLineNumber(1, 20, new[] { 30, 10, 20 }));

            // Another row starts at its smallest line when its source line is not among them.
            Assert.Equal(5, history.GetNextLineNumber(2, 99, new[] { 8, 5 }));
            history.Reset();
        }
    }
}

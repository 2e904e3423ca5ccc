using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using Xunit;

namespace Core.Tests
{
    /// <summary>Common.GetErrorInfo: the lines the C++ analyzer prints.</summary>
    public class AnalyzerOutputTests
    {
        private static string Line(string trialField)
        {
            return string.Join("<#~>", Resources.ErrorMessagePattern, trialField, "12", "C:/src/a.cpp", "x", "V501",
                "Identical sub-expressions", "false", "2", "int a;", "if (a == a)", "}", "0,12,14");
        }

        [Fact]
        public void ThirteenFieldLineIsParsedIntoItsFields()
        {
            ErrorInfo ei = Common.GetErrorInfo(Line(string.Empty) + "\r", "ignored.cpp", "Proj");

            Assert.False(ei.TrialMode);
            Assert.Equal(12, ei.LineNumber);
            Assert.Equal(@"C:\src\a.cpp", ei.FileName);
            Assert.Equal("V501", ei.ErrorCode);
            Assert.Equal(2u, ei.Level);
            Assert.Equal(AnalyzerType.General, ei.AnalyzerType);
            Assert.Equal(ErrorInfo.GetHashCodeEVBENOR("if (a == a)"), ei.CodeCurrent);
            Assert.Equal("0,12,14", ei.LineNumberExtension);
            Assert.Equal(new[] { "Proj" }, ei.ProjectNames);
        }

        [Fact]
        public void TrialMarkerInSecondFieldMarksTrialMessage()
        {
            Assert.True(Common.GetErrorInfo(Line(Resources.TrialMessagePattern), "a.cpp", "Proj").TrialMode);
        }

        [Fact]
        public void OtherLinesBecomePlainMessagesOfTheFile()
        {
            ErrorInfo plain = Common.GetErrorInfo("fatal error: cannot open include file", "b.cpp", "Proj");
            Assert.Equal("fatal error: cannot open include file", plain.Message);
            Assert.Equal("b.cpp", plain.FileName);
            Assert.Equal(1, plain.LineNumber);
            Assert.Equal(string.Empty, plain.ErrorCode);
            Assert.Equal(AnalyzerType.Unknown, plain.AnalyzerType);

            // A licence complaint belongs to no file; a short line is plain too.
            Assert.Equal(string.Empty, Common.GetErrorInfo(Resources.IncorrectLicense, "b.cpp", "Proj").FileName);
            Assert.Equal(string.Empty, Common.GetErrorInfo(Resources.ErrorMessagePattern + "<#~><#~>3", "b.cpp", "Proj").ErrorCode);
        }
    }
}
